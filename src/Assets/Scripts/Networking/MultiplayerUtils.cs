/*
 * Static checks for whether the loaded scene is multiplayer, and also whether this client is the
 * Photon master client.
 */
using UnityEngine;
 
 namespace Assets.Scripts.Networking
 {
	public static class MultiplayerUtils
	{
		public static bool IsMultiplayer()
		{
			return Velnotia.LoadingSceneController.IsMultiplayerScene;
		}
		
		public static bool IsMultiplayerMaster()
		{
			return Velnotia.LoadingSceneController.IsMultiplayerScene && PhotonNetwork.isMasterClient;
		}
	}
}
