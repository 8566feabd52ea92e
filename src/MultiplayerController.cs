/*
 * Drives the start-scene matchmaking flow with Photon. Connect records the wish to play and either
 * joins a random room at once or first connects to the master server, whose callback then does the
 * join. A failed random join creates a new room for up to six players, and a joined room loads the
 * multiplayer scene. Each step and failure is reported to the StartSceneMultiplayerUi found in
 * Awake.
 */
using Assets.Scripts.Networking;
using UnityEngine;

public class MultiplayerController : Photon.PunBehaviour
{
    private static readonly UnityLogger.ILog Log = UnityLogger.LogManager.GetLogger("MultiplayerController");
    
    private const string GameVersion = "10";
    
    private const int MaxPlayers = 6;

    private const int MaxJoinRetryAttempts = 5;
    
    /// <summary>
    /// Set only by Connect, so reaching the master server starts a room join only after the player
    /// asked for one.
    /// </summary>
    private bool _wantToJoin;
    private StartSceneMultiplayerUi _ui;
    private int _retryJoinRoomCount;

    private void Awake()
    {
        _ui = FindObjectOfType<StartSceneMultiplayerUi>();

        PhotonNetwork.CrcCheckEnabled = true;
        PhotonNetwork.autoJoinLobby = false;
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.playerName = RpgData.PlayerName;
    }

    private void Start()
    {
        // Once the multiplayer scene is running this object is destroyed, so these matchmaking
        // callbacks only act in the start scene.
        if (Velnotia.LoadingSceneController.IsMultiplayerScene)
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    public void Connect()
    {
        _wantToJoin = true;
        _ui.ShowConnecting();
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(GameVersion);
        }
    }

    public override void OnConnectedToMaster()
    {
        Log.Info("Connected to master");
        if (_wantToJoin)
        {
            Log.Info("Trying to join random room");
            PhotonNetwork.JoinRandomRoom();
            _ui.ShowFindingfRoom();
        }
    }

    public override void OnJoinedRoom()
    {
        Log.Info("Room found");
        _ui.ShowroomFound();
        Velnotia.LoadingSceneController.LoadMultiplayerScene();
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Log.Info("No random room available. Creating one");
        var roomOptions = new RoomOptions {MaxPlayers = MaxPlayers};
        // A null room name lets the server assign one.
        PhotonNetwork.CreateRoom(null, roomOptions, null);
        _ui.ShowCreatingRoom();
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Log.Err("Failed to create a room");
        _ui.ShowCantConnect();
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Log.Err("Failed to join room. Trying again");
        // Retries up to MaxJoinRetryAttempts (5) times. The counter is never reset here, so those
        // five attempts are shared across all Connect calls for this object's lifetime.
        if (_retryJoinRoomCount < MaxJoinRetryAttempts)
        {
            _retryJoinRoomCount++;
            PhotonNetwork.JoinRandomRoom();
            _ui.RetryJoin();
        }
        else
        {
            _ui.ShowCantConnect();
        }
    }

    public override void OnPhotonMaxCccuReached()
    {
        Log.Err("CCU limit reached.");
        _ui.ShowCCULimit();
    }

    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Log.ErrF("Failed to connect: {0}", cause);
        _ui.ShowCantConnect();
    }
}
