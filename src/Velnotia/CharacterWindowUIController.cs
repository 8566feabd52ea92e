// Game's own character window: the player's skins, worn in game as soon as owned, and the
// achievements tab.
using UnityEngine;

namespace Velnotia
{
    public class CharacterWindowUIController : SkinWindowUIController
    {
        public static CharacterWindowUIController Instance;

        public GameObject AchievementsWindow;
        public GameObject AchievementDetails;

        protected override bool WornInGame
        {
            get { return true; }
        }

        private void Awake()
        {
            Instance = this;
        }

        public override void Close()
        {
            base.Close();
            if (GameController.Instance != null)
            {
                GameController.Instance.IsOpenedCharacterScreen = false;
            }
        }
    }
}
