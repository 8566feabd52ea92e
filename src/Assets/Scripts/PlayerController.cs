/*
 * Static map from player id to PlayerLiveSystem; each player adds itself in Awake and removes
 * itself in OnDestroy.
 */
using System.Collections.Generic;

namespace Assets.Scripts
{
    public static class PlayerController {
        private static readonly Dictionary<int, PlayerLiveSystem> _players = new Dictionary<int, PlayerLiveSystem>();

        public static Dictionary<int, PlayerLiveSystem> Players {
            get { return _players; }
        }

        public static void RegisterPlayer(int id, PlayerLiveSystem ls) {
            // Add throws if the id is already present.
            _players.Add(id, ls);
        }

        public static void UnregisterPlayer(int id, PlayerLiveSystem ls) {
            _players.Remove(id);
        }
    }
}
