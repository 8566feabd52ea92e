// Stand-in for Photon PUN classic's PhotonNetwork and room types: an in-process, one-machine game server
// and its client. Operations answer through the PunBehaviour callbacks a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum DisconnectCause { }

public class TypedLobby
{
}

public class RoomOptions
{
    public byte MaxPlayers;
}

public class PhotonPlayer
{
    internal int ID = -1;

    public string NickName { get; set; }
}

public class Room
{
    internal readonly byte MaxPlayers;
    internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
    internal int LastActor, MasterClientId;

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        MaxPlayers = options == null ? (byte)0 : options.MaxPlayers;
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    public string Name { get; private set; }

    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        var changed = new ExitGames.Client.Photon.Hashtable();
        foreach (var pair in propertiesToSet)
        {
            if (pair.Value == null) CustomProperties.Remove(pair.Key);
            else CustomProperties[pair.Key] = pair.Value;
            changed[pair.Key] = pair.Value;
        }
        PhotonNetwork.Later(() => PhotonNetwork.Callback(b => b.OnPhotonCustomRoomPropertiesChanged(changed)));
    }
}

public class ServerSettings : ScriptableObject
{
    public string ChatAppID;
}

public static class PhotonNetwork
{
    private const int MaxViewIds = 1000;

    // Server side: the rooms of the one game server.
    private static readonly List<Room> Rooms = new List<Room>();

    // Client side: incoming answers with the frame they were sent in, and what this client instantiated.
    private static readonly Queue<KeyValuePair<int, Action>> Incoming = new Queue<KeyValuePair<int, Action>>();
    private static readonly List<GameObject> Instantiated = new List<GameObject>();
    private static readonly PhotonPlayer Player = new PhotonPlayer();
    private static GameObject _mono;
    private static ServerSettings _settings;
    private static bool _busy;
    private static int _lastViewSubId, _lastSceneViewSubId;

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    public static bool CrcCheckEnabled;
    public static bool isMessageQueueRunning = true;

    private static bool _connected;
    private static Room _room;

    public static bool connected { get { Fresh(); return _connected; } private set { _connected = value; } }

    public static Room room { get { Fresh(); return _room; } private set { _room = value; } }

    public static bool inRoom { get { return room != null; } }

    public static bool isMasterClient { get { return room != null && room.MasterClientId == Player.ID; } }

    public static string playerName { get { return Player.NickName; } set { Player.NickName = value; } }

    internal static PhotonPlayer LocalPlayer { get { return Player; } }

    public static ServerSettings PhotonServerSettings
    {
        get
        {
            if (_settings == null) _settings = Resources.Load<ServerSettings>("PhotonServerSettings");
            if (_settings == null) _settings = ScriptableObject.CreateInstance<ServerSettings>();
            return _settings;
        }
    }

    /// <summary>The engine was reset when the hidden PhotonMono object is gone: the session starts anew.</summary>
    private static void Fresh()
    {
        if (!ReferenceEquals(_mono, null) && _mono == null) Reset();
    }

    private static void Reset()
    {
        _mono = null;
        _settings = null;
        Rooms.Clear();
        Incoming.Clear();
        Instantiated.Clear();
        Player.ID = -1;
        _connected = _busy = false;
        _room = null;
        _lastViewSubId = _lastSceneViewSubId = 0;
        isMessageQueueRunning = true;
        ExitGames.Client.Photon.Chat.ChatClient.ResetServer();
    }

    /// <summary>
    /// gameVersion and the AppId in PhotonServerSettings are ignored, and a connection, once
    /// started, cannot fail, so OnFailedToConnectToPhoton is never raised here, unlike in PUN.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected || _busy)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'.");
            return false;
        }
        _busy = true;
        Later(() =>
        {
            _busy = false;
            connected = true;
            // autoJoinLobby is ignored here, and OnConnectedToMaster follows every connect; PUN
            // classic with autoJoinLobby set joins the lobby and calls OnJoinedLobby instead.
            Callback(b => b.OnConnectedToMaster());
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!ReadyOnMaster("JoinRandomRoom")) return false;
        _busy = true;
        Later(() =>
        {
            _busy = false;
            var found = Rooms.Find(r => r.MaxPlayers == 0 || r.Players.Count < r.MaxPlayers);
            if (found == null) Callback(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
            else Enter(found);
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyOnMaster("CreateRoom")) return false;
        _busy = true;
        Later(() =>
        {
            _busy = false;
            var name = roomName ?? Guid.NewGuid().ToString();
            if (Rooms.Exists(r => r.Name == name))
            {
                Callback(b => b.OnPhotonCreateRoomFailed(new object[] { (short)32766, "A game with the specified id already exist." }));
                return;
            }
            var created = new Room(name, roomOptions);
            Rooms.Add(created);
            Enter(created);
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (room == null || _busy)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one.");
            return false;
        }
        _busy = true;
        Later(() =>
        {
            room.Players.Remove(Player);
            if (room.Players.Count == 0) Rooms.Remove(room);
            room = null;
            Player.ID = -1;
            foreach (var go in Instantiated) if (go != null) UnityEngine.Object.Destroy(go);
            Instantiated.Clear();
            Callback(b => b.OnLeftRoom());
            // Back on the master server.
            Later(() =>
            {
                _busy = false;
                Callback(b => b.OnConnectedToMaster());
            });
        });
        return true;
    }

    /// <summary>
    /// group is ignored here; PUN uses it as the interest group of the new view.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (room == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        return Spawn(prefabName, position, rotation, Player.ID * MaxViewIds + ++_lastViewSubId, data);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        return Spawn(prefabName, position, rotation, ++_lastSceneViewSubId, data);
    }

    public static void Destroy(GameObject targetGo)
    {
        var view = targetGo.GetComponent<PhotonView>();
        if (view == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
            return;
        }
        if (room != null && !view.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient: " + targetGo);
            return;
        }
        Instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int viewId, object[] data)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        var go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        var view = go.GetComponent<PhotonView>();
        if (view == null) view = go.AddComponent<PhotonView>();
        view.viewID = viewId;
        view.instantiationData = data;
        Instantiated.Add(go);
        var info = new PhotonMessageInfo(Player, view);
        foreach (var mb in go.GetComponents<UnityEngine.MonoBehaviour>())
        {
            var m = mb.GetType().GetMethod("OnPhotonInstantiate", PhotonView.MethodFlags, null, new[] { typeof(PhotonMessageInfo) }, null);
            if (m != null) PhotonView.Invoke(m, mb, new object[] { info });
        }
        return go;
    }

    /// <summary>
    /// This machine is the only player in any room, so no one else ever joins, and
    /// OnPhotonPlayerConnected and OnPhotonPlayerDisconnected are never raised.
    /// </summary>
    private static void Enter(Room target)
    {
        Player.ID = ++target.LastActor;
        target.Players.Add(Player);
        if (target.MasterClientId == 0) target.MasterClientId = Player.ID;
        room = target;
        Callback(b => b.OnJoinedRoom());
    }

    private static bool ReadyOnMaster(string operation)
    {
        if (connected && !_busy && room == null) return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster.");
        return false;
    }

    /// <summary>Queues an answer of the server; the hidden PhotonMono object dispatches it from the next frame on.</summary>
    internal static void Later(Action answer)
    {
        Fresh();
        if (_mono == null)
        {
            _mono = new GameObject("PhotonMono");
            _mono.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(_mono);
        }
        Incoming.Enqueue(new KeyValuePair<int, Action>(Time.frameCount, answer));
    }

    internal static void Dispatch()
    {
        while (isMessageQueueRunning && Incoming.Count > 0 && Incoming.Peek().Key < Time.frameCount)
        {
            Incoming.Dequeue().Value();
        }
    }

    /// <summary>
    /// This reaches only active PunBehaviour instances; PUN classic sends these callbacks to every
    /// MonoBehaviour that defines the method.
    /// </summary>
    internal static void Callback(Action<Photon.PunBehaviour> callback)
    {
        foreach (var b in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>()) callback(b);
    }
}

internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    private void Update()
    {
        PhotonNetwork.Dispatch();
    }
}
