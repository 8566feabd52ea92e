/*
 * Connects to Photon on start using the stored player name, then joins a random room, or creates
 * one for up to five players when none is open. Start turns off lobby auto-join and scene sync and
 * calls Connect. If the client is already connected, Connect joins a room at once. Otherwise it
 * connects with the game version, and OnConnectedToMaster then issues the join. The other failure
 * callbacks only write to the log.
 */
using UnityEngine;
using Photon;
using UnityLogger;
using UnityEngine.UI;
using Assets.Scripts;

public class AutoConnectDebug : Photon.PunBehaviour {

    static ILog Log;

    /// <summary>
    /// Passed to ConnectUsingSettings, and Photon only matches clients that use the same version
    /// string.
    /// </summary>
    const string GameVersion = "1";
    const int MaxPlayers = 5;

    static AutoConnectDebug()
    {
        Log = LogManager.GetLogger("AutoConnectDebug");
    }


    void Start() {
        PhotonNetwork.autoJoinLobby = false;
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.playerName = RpgData.PlayerName;
        Connect();
    }

    /// <summary>
    /// Can be called again later: when the client is already connected, it goes straight to joining
    /// instead of reconnecting.
    /// </summary>
    public void Connect() {
        if (PhotonNetwork.connected) {
            PhotonNetwork.JoinRandomRoom();
        } else {
            PhotonNetwork.ConnectUsingSettings(GameVersion);
        }
    }

    #region Photon.PunBehaviour callbacks
    
    public override void OnConnectedToMaster()
    {
        Log.Info("Connected to master");
        Log.Info("Trying to join random room");
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnJoinedRoom() {
        Log.Info("Room joined!");
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Log.Info("No random room available. Creating one");
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = MaxPlayers;
        // A null room name lets the Photon server generate one, and MaxPlayers caps the room at
        // the MaxPlayers constant.
        PhotonNetwork.CreateRoom(null, roomOptions, null);
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Log.Err("Failed to create a room");
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Log.Err("Failed to join room. Trying again");
    }

    public override void OnPhotonMaxCccuReached()
    {
        Log.Err("CCU limit reached.");
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Log.ErrF("Failed to connect: {0}", cause);
    }
    #endregion
}
