using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Input;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>The host's part shared by this area's tests: UI objects, prefab parts, the player's prefab and a game scene's hubs.</summary>
    internal static class Host
    {
        public static T Ui<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        // A child object of a prefab (an asset too, so nothing of it runs until the prefab is instantiated).
        public static T Part<T>(GameObject prefab, string name) where T : Component
        {
            var go = Resources.Load<GameObject>("Test/" + prefab.name + "/" + name);
            go.transform.SetParent(prefab.transform);
            return go.AddComponent<T>();
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        // The "AnimalPlayer" prefab, which serves offline and online.
        public static GameObject Player()
        {
            var go = Resources.Load<GameObject>("Prefabs/AnimalPlayer");
            go.AddComponent<PhotonView>();
            go.AddComponent<PhotonTransformView>();
            go.AddComponent<NetworkPlayerAnimator>();
            go.AddComponent<MalbersPlayerInput>();
            go.AddComponent<MalbersAnimations.Animal>();
            go.AddComponent<Stats>();
            go.AddComponent<ObjectId>().Id = RpgData.ModelId;
            go.AddComponent<RpgSystem>().xpPerLevel = new[] { 100, 200, 300 };
            go.AddComponent<PlayerLiveSystem>();
            go.AddComponent<PlayerSkinChanger>().MeshRenderer = go.AddComponent<SkinnedMeshRenderer>();
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<RpgPlayerController>();
            go.AddComponent<MultiplayerConfigurator>();
            Part<Camera>(go, "Camera");
            return go;
        }

        // What a game scene holds around the player: hubs, spawn point, follow camera, map, player bar.
        public static void Hubs()
        {
            new GameObject("GameController").AddComponent<GameController>();
            Ui<GeneralActions>("GeneralActions").Joystick = Ui<CnControls.SimpleJoystick>("Joystick");
            GeneralActions.Instance.Camera2Animals = Ui<OverlayStoreButtonsController>("Camera2Animals");
            GeneralActions.Instance.Camera2Animals.overlays = new GameObject[0];
            Ui<PlayerPosMarker>("PlayerPos");
            var camera = Ui<Camera>("Camera");
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<SmoothFollow>();
            Ui<MapCanvasController>("Map");
            var bar = new GameObject("PlayerBar");
            bar.SetActive(false);
            var barUi = bar.AddComponent<PlayerBarUIController>();
            barUi.Root = bar;
            barUi.playerLevelLabel = Ui<Text>("Level", bar.transform);
            barUi.playerHpLabel = Ui<Text>("Hp", bar.transform);
            barUi.playerHpBar = Ui<ProgressBar>("HpBar", bar.transform);
            barUi.playerManaLabel = Ui<Text>("Mana", bar.transform);
            barUi.playerManaBar = Ui<ProgressBar>("ManaBar", bar.transform);
            barUi.Paw = new GameObject("Paw");
            barUi.OuterGlow = new GameObject("Glow");
            bar.SetActive(true);
        }
    }

    /// <summary>Jobs 23 and 24: online play and chat through the Photon stand-ins.</summary>
    public class OnlineTests : GameTest, System.IDisposable
    {
        private const string Island = "GameSceneIsland-Multiplayer";
        private readonly LocalCdn _cdn;
        private readonly List<string> _errors = new List<string>();
        private I2.Loc.Localize _status;
        private ChatController _chat;
        private Transform _mobs;
        private GameObject _counter;

        public OnlineTests()
        {
            // The loading scene's bundle manager asks the CDN for its list: the stand-in serves an empty one.
            string list = Path.Combine(DataPath, "cdn/primary-cdn.example/games/com.velnotia.game/bundles/linuxplayer/v6/list");
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            File.WriteAllText(list, "{\"bundles\":[],\"version\":1}");
            _cdn = new LocalCdn(Path.Combine(DataPath, "cdn"));
            Application.logMessageReceived += OnLog;
        }

        void System.IDisposable.Dispose()
        {
            Application.logMessageReceived -= OnLog;
            _cdn.Dispose();
            Dispose();
        }

        private void OnLog(string message, string trace, LogType type)
        {
            if (type != LogType.Log && type != LogType.Warning) _errors.Add(message + " " + trace);
        }

        private static T Ui<T>(string name, Transform parent = null) where T : Component { return Host.Ui<T>(name, parent); }

        private static void Set(object target, string field, object value) { Host.Set(target, field, value); }

        // The "MultiplayerUi" prefab (name, level and chat bubble over another player) and the "wolf" mob prefab.
        private static void BuildPrefabs()
        {
            var worldUi = Resources.Load<GameObject>("Prefabs/MultiplayerUi");
            var labels = worldUi.AddComponent<NetworkPlayerWorldUi>();
            Set(labels, "_playerNameLabel", Host.Part<Text>(worldUi, "Name"));
            Set(labels, "_levelLabel", Host.Part<Text>(worldUi, "Level"));
            Host.Part<PositionMarker>(worldUi, "HealthBar").gameObject.AddComponent<Image>();
            var bubble = Host.Part<Text>(worldUi, "Bubble").gameObject;
            bubble.AddComponent<CanvasRendererFadeOut>();
            bubble.AddComponent<TextSizeLimit>();
            Host.Part<Image>(bubble, "Arrow").gameObject.AddComponent<CanvasRendererFadeOut>();
            bubble.AddComponent<ChatMessageOverPlayer>();

            var mob = Resources.Load<GameObject>("wolf");
            mob.AddComponent<PhotonView>();
            mob.AddComponent<Stats>().name = "wolf";
            mob.AddComponent<CharacterController>();
            mob.AddComponent<AnimalBehaviorTest>();
            mob.AddComponent<AnimalMotor>();
            mob.AddComponent<LiveSystem>();
            mob.AddComponent<MapMarker>();
            mob.AddComponent<SkinnedMeshRenderer>().bones = new[] { mob.transform };
            mob.AddComponent<MobAi>();
        }

        // The host's part of the scenes: loading scene, start island with the online button's window, the online island and its logic scene.
        private void BuildScenes()
        {
            EngineLoop.SceneBuilder = scene =>
            {
                if (scene == "LoadScene")
                {
                    new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
                    Ui<LoadingSceneController>("Loader").progressBar = Ui<ProgressBar>("Bar");
                }
                else if (scene == "StartSceneIsland")
                {
                    var ui = new GameObject("MultiplayerUi");
                    ui.SetActive(false);
                    var window = ui.AddComponent<StartSceneMultiplayerUi>();
                    Set(window, "_window", new GameObject("Window"));
                    Set(window, "_msgLabel", _status = Ui<I2.Loc.Localize>("Status"));
                    Set(window, "_closeBtn", Ui<Button>("Close"));
                    ui.SetActive(true);
                    new GameObject("Multiplayer").AddComponent<MultiplayerController>();
                }
                else if (scene == Island)
                {
                    Ui<LogicSceneLoader>("Loader");
                    Ui<MultiplayerGameController>("MultiplayerGame");
                    Ui<Terrain>("Terrain");
                    _mobs = new GameObject("NetworkAnimals").transform;
                    _mobs.gameObject.tag = "NetworkAnimals";
                    var spawner = new GameObject("WolfSpawner");
                    spawner.SetActive(false);
                    spawner.AddComponent<PhotonView>().viewID = 1;
                    var mobs = spawner.AddComponent<NetworkAnimalSpawner>();
                    Set(mobs, "_count", 2);
                    Set(mobs, "_mobName", "wolf");
                    spawner.SetActive(true);
                    Ui<AnimalDatabase>("Animals").AnimalPrefs = new GameObject[0];
                    var spawners = new GameObject("Spawners");
                    spawners.SetActive(false);
                    spawners.AddComponent<SpawnerManager>().Spawners = new GameObject[0];
                    spawners.SetActive(true);
                    BuildChat();
                }
                else if (scene == "LogicScene")
                {
                    Host.Hubs();
                }
            };
        }

        private void BuildChat()
        {
            var row = Resources.Load<GameObject>("Test/ChatRow");
            row.AddComponent<RectTransform>();
            var msg = row.AddComponent<ChatMsg>();
            msg.authorName = Host.Part<Text>(row, "Author");
            msg.msgText = Host.Part<Text>(row, "Text");
            msg.icon = Host.Part<Image>(row, "Icon");
            var preview = Resources.Load<GameObject>("Test/ChatPreviewRow");
            preview.AddComponent<Text>();
            preview.AddComponent<CanvasRendererFadeOut>();

            var go = new GameObject("Chat");
            go.SetActive(false);
            go.AddComponent<Animator>();
            _chat = go.AddComponent<ChatController>();
            _chat.chatWindowContent = Ui<RectTransform>("ChatContent");
            _chat.previewContent = Ui<RectTransform>("PreviewContent");
            _chat.msgPrefab = row;
            _chat.previewMsgPrefab = preview;
            _chat.input = Ui<InputField>("Input");
            _chat.previewWindow = new GameObject("Preview");
            _counter = new GameObject("Counter");
            Ui<TMPro.TextMeshProUGUI>("Count", _counter.transform);
            Set(_chat, "_msgCounter", _counter);
            Set(_chat, "_scroll", Ui<Scrollbar>("Scroll"));
            go.SetActive(true);
        }

        // From a fresh start to the start island, then the online button: connected, matched and on the online island.
        private GameObject GoOnline()
        {
            RpgData.IsGameTutorialEnded = true;
            RpgData.PlayerName = "Lynx";
            Host.Player();
            BuildPrefabs();
            BuildScenes();
            SceneManager.LoadScene("LoadScene");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "StartSceneIsland"));

            Object.FindObjectOfType<MultiplayerController>().Connect();
            Assert.Equal("MultConnectingKey", _status.mTerm);
            Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom));
            Assert.Equal("MultJoinedRoomKey", _status.mTerm);
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == Island && GameObject.Find("MyPlayer") != null));
            EngineLoop.Run(0.5f);
            return GameObject.Find("MyPlayer");
        }

        [Fact]
        public void OnlineButtonCreatesARoomAndTheOnlineIslandSpawnsThePlayerAndTheMobs()
        {
            var player = GoOnline();
            Assert.True(PhotonNetwork.isMasterClient && PhotonNetwork.isMessageQueueRunning);
            var view = player.GetComponent<PhotonView>();
            Assert.True(view.isMine);
            Assert.Equal(new object[] { "Lynx", 0, 1 }, view.instantiationData);
            Assert.Same(RpgPlayerController.Instance, player.GetComponent<RpgPlayerController>());
            Assert.NotNull(player.GetComponent<NetworkPlayerController>());
            Assert.Null(player.GetComponent<MultiplayerConfigurator>());
            Assert.Equal(1, PhotonNetwork.room.CustomProperties[view.viewID + "_lvl"]);

            // The master client keeps the spawner's count of wolves, spawning only the missing ones.
            Assert.Equal(2, _mobs.childCount);
            PhotonNetwork.Destroy(_mobs.GetChild(0).gameObject);
            EngineLoop.Run(1f);
            Assert.Equal(1, _mobs.childCount);
            EngineLoop.Run(3f);
            Assert.Equal(2, _mobs.childCount);
            Assert.False(MultiplayerGameController.RetardDetected);
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));

            Velnotia.LoadingSceneController.LoadScene("StartSceneIsland");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "StartSceneIsland"));
            Assert.False(PhotonNetwork.inRoom);
        }
    
        private sealed class Dispatch : MonoBehaviour
        {
            public System.Action Message;
            private void Update() { if (Message != null) Message(); Message = null; }
        }

        private sealed class OtherClient : ExitGames.Client.Photon.Chat.IChatClientListener
        {
            public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message) { }
            public void OnDisconnected() { }
            public void OnConnected() { }
            public void OnChatStateChange(ExitGames.Client.Photon.Chat.ChatState state) { }
            public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
            public void OnPrivateMessage(string sender, object message, string channelName) { }
            public void OnSubscribed(string[] channels, bool[] results) { }
            public void OnUnsubscribed(string[] channels) { }
            public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
        }

        private ChatMsg LastRow() { return _chat.chatWindowContent.GetChild(_chat.chatWindowContent.childCount - 1).GetComponent<ChatMsg>(); }

        private string Unread() { return _counter.activeSelf ? _counter.GetComponentInChildren<TMPro.TextMeshProUGUI>().text : null; }

        [Fact]
        public void TypedMessageComesBackStarredCountsAsUnreadAndAnotherPlayersShowsOverThem()
        {
            GoOnline();
            Assert.Equal("ChatConnectedKey", LastRow().msgText.text);
            Assert.Equal("1", Unread());

            _chat.input.text = "  you shithead ";
            _chat.SendMessageBtn();
            Assert.Equal(string.Empty, _chat.input.text);
            EngineLoop.Frame();
            Assert.Equal("you ********", LastRow().msgText.text);
            Assert.Contains("ChatYouKey", LastRow().authorName.text);
            Assert.Equal("2", Unread());

            // A blank message is not sent.
            _chat.input.text = "   ";
            _chat.SendMessageBtn();
            EngineLoop.Run(0.2f);
            Assert.Equal("2", Unread());
            Assert.True(_errors.Count == 0, string.Join("\n", _errors));

            // What a second player's clients send: its animal's instantiation (view 2001), handled in a frame's
            // message dispatch as Photon does, then a chat message.
            GameObject other = null;
            new GameObject("Network").AddComponent<Dispatch>().Message = () =>
            {
                var prefab = Resources.Load<GameObject>("Prefabs/AnimalPlayer");
                prefab.GetComponent<PhotonView>().viewID = 2001;
                other = Object.Instantiate(prefab);
                prefab.GetComponent<PhotonView>().viewID = 0;
                other.GetComponent<PhotonView>().instantiationData = new object[] { "Puma", 0, 3 };
                EngineLoop.Send(other, "OnPhotonInstantiate", new PhotonMessageInfo(null, other.GetComponent<PhotonView>()));
            };
            EngineLoop.Run(0.1f);
            var bubble = other.GetComponentInChildren<ChatMessageOverPlayer>();
            Assert.Equal("Puma", other.GetComponentInChildren<NetworkPlayerWorldUi>().GetComponentsInChildren<Text>().First(t => t.name == "Name").text);
            Assert.Null(other.GetComponent<RpgPlayerController>());

            var client = new ExitGames.Client.Photon.Chat.ChatClient(new OtherClient());
            client.Connect("", "1.0", new ExitGames.Client.Photon.Chat.AuthenticationValues("Puma"));
            client.Service();
            client.PublishMessage(PhotonNetwork.room.Name, "2001:hello lynx");
            EngineLoop.Frame();
            Assert.Equal("hello lynx", LastRow().msgText.text);
            Assert.Contains("Puma", LastRow().authorName.text);
            Assert.Equal("hello lynx", bubble.GetComponent<Text>().text);
        }
    }
}
