/*
 * Drives the game from a fresh start through the loading scene and the start island into an online
 * room on the multiplayer island, then checks online play there: the local player's network view
 * and room property, the wolf spawner's upkeep, kill rewards, another player's copy and the chat.
 * Each test first writes the CDN's bundle list into its data folder and serves that folder through
 * LocalCdn, which is disposed before the base class deletes the folder. BuildPrefabs fits
 * components onto resource prefabs, and BuildScenes installs a builder that fills each scene when
 * the engine loads it. GoOnline calls both, presses connect and runs frames until the player
 * exists; the fields keep scene objects for the tests to read afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>Jobs 23 and 24: online play and chat through the Photon stand-ins.</summary>
    public class OnlineTests : GameTest, System.IDisposable
    {
        /// <summary>
        /// The online island's scene name, used both by the scene builder and by the waits in
        /// GoOnline.
        /// </summary>
        private const string Island = "GameSceneIsland-Multiplayer";
        private readonly LocalCdn _cdn;
        /// <summary>
        /// Set when the start island is built; GoOnline follows the connection through its mTerm.
        /// </summary>
        private I2.Loc.Localize _status;
        private ChatController _chat;
        /// <summary>
        /// Set when the island is built; the wolves spawned by the network spawner are counted as
        /// its children.
        /// </summary>
        private Transform _mobs;
        /// <summary>
        /// The chat's unread counter object; Unread reads its text only while the object is active.
        /// </summary>
        private GameObject _counter;

        public OnlineTests()
        {
            // The loading scene's bundle manager asks the CDN for its list: the stand-in serves an empty one.
            string list = Path.Combine(DataPath, "cdn/primary-cdn.example/games/com.velnotia.game/bundles/linuxplayer/v6/list");
            // The folder has to exist before the file is written, and the path lies under the
            // folder handed to LocalCdn below.
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            File.WriteAllText(list, "{\"bundles\":[],\"version\":1}");
            _cdn = new LocalCdn(Path.Combine(DataPath, "cdn"));
        }

        /// <summary>
        /// Explicit implementation, so disposal through IDisposable comes here: the CDN server is
        /// shut before the base Dispose deletes DataPath, which holds the served folder.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            _cdn.Dispose();
            Dispose();
        }

        // The "AnimalPlayer" prefab, which serves offline and online, the "MultiplayerUi" prefab (name, level and
        // chat bubble over another player) and the "wolf" mob prefab.
        private static void BuildPrefabs()
        {
            // Components are added to the loaded prefab itself, so every copy instantiated later
            // in the test carries them.
            var player = Resources.Load<GameObject>("Prefabs/AnimalPlayer");
            player.AddComponent<PhotonView>();
            player.AddComponent<PhotonTransformView>();
            player.AddComponent<NetworkPlayerAnimator>();
            // AnimalPlayer adds the offline player's components; the configurator added on top is
            // the one the first test finds gone from the spawned player.
            AnimalPlayer(player).AddComponent<MultiplayerConfigurator>();
            Part<Camera>(player, "Camera");

            var worldUi = Resources.Load<GameObject>("Prefabs/MultiplayerUi");
            var labels = worldUi.AddComponent<NetworkPlayerWorldUi>();
            // The label fields are private, so they are filled through Set.
            Set(labels, "_playerNameLabel", Part<Text>(worldUi, "Name"));
            Set(labels, "_levelLabel", Part<Text>(worldUi, "Level"));
            Part<PositionMarker>(worldUi, "HealthBar").gameObject.AddComponent<Image>();
            var bubble = Part<Text>(worldUi, "Bubble").gameObject;
            bubble.AddComponent<CanvasRendererFadeOut>();
            bubble.AddComponent<TextSizeLimit>();
            Part<Image>(bubble, "Arrow").gameObject.AddComponent<CanvasRendererFadeOut>();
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
            // The builder is called with the name of each scene the engine loads; a scene not
            // listed here stays empty.
            EngineLoop.SceneBuilder = scene =>
            {
                if (scene == "LoadScene")
                {
                    LoadingScene();
                }
                else if (scene == "StartSceneIsland")
                {
                    // The window object stays inactive until its private fields are filled, so its
                    // start-up code finds them set.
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
                    // A fixed view id, given while the spawner is still inactive.
                    spawner.AddComponent<PhotonView>().viewID = 1;
                    var mobs = spawner.AddComponent<NetworkAnimalSpawner>();
                    // Two wolves is the count the first test checks, both at start and after one
                    // is destroyed.
                    Set(mobs, "_count", 2);
                    Set(mobs, "_mobName", "wolf");
                    spawner.SetActive(true);
                    Ui<AnimalDatabase>("Animals").AnimalPrefs = new GameObject[0];
                    var spawners = new GameObject("Spawners");
                    spawners.SetActive(false);
                    spawners.AddComponent<SpawnerManager>().Spawners = new GameObject[0];
                    spawners.SetActive(true);
                    // The chat is built with the island, so _chat and _counter always refer to the
                    // latest island load.
                    BuildChat();
                }
                else if (scene == "LogicScene")
                {
                    Hubs();
                }
            };
        }

        private void BuildChat()
        {
            // The row prefabs are fitted like the others and handed to the controller as msgPrefab
            // and previewMsgPrefab.
            var row = Resources.Load<GameObject>("Test/ChatRow");
            row.AddComponent<RectTransform>();
            var msg = row.AddComponent<ChatMsg>();
            msg.authorName = Part<Text>(row, "Author");
            msg.msgText = Part<Text>(row, "Text");
            msg.icon = Part<Image>(row, "Icon");
            var preview = Resources.Load<GameObject>("Test/ChatPreviewRow");
            preview.AddComponent<Text>();
            preview.AddComponent<CanvasRendererFadeOut>();

            var go = new GameObject("Chat");
            // Inactive until every reference below is set, then activated at the end.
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
            // Tutorial marked done and a name set before anything loads; "Lynx" comes back as the
            // first item of the player's instantiation data.
            RpgData.IsGameTutorialEnded = true;
            RpgData.PlayerName = "Lynx";
            BuildPrefabs();
            BuildScenes();
            SceneManager.LoadScene("LoadScene");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "StartSceneIsland"));

            // Connect sets the status term at once, so it is checked before any frame runs.
            Object.FindObjectOfType<MultiplayerController>().Connect();
            Assert.Equal("MultConnectingKey", _status.mTerm);
            Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom));
            Assert.Equal("MultJoinedRoomKey", _status.mTerm);
            // Waits for both the island to be active and the spawned object named "MyPlayer" to
            // exist.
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
            // The name set in GoOnline comes first in the data the player was instantiated with.
            Assert.Equal(new object[] { "Lynx", 0, 1 }, view.instantiationData);
            Assert.Same(RpgPlayerController.Instance, player.GetComponent<RpgPlayerController>());
            Assert.NotNull(player.GetComponent<NetworkPlayerController>());
            Assert.Null(player.GetComponent<MultiplayerConfigurator>());
            // The room's custom properties hold a "<viewID>_lvl" entry for the local player.
            Assert.Equal(1, PhotonNetwork.room.CustomProperties[view.viewID + "_lvl"]);

            // The master client keeps the spawner's count of wolves, spawning only the missing ones.
            Assert.Equal(2, _mobs.childCount);
            // Once one wolf is destroyed the count drops at once, and the master client brings it
            // back to two within the next three seconds.
            PhotonNetwork.Destroy(_mobs.GetChild(0).gameObject);
            EngineLoop.Run(1f);
            Assert.Equal(1, _mobs.childCount);
            EngineLoop.Run(3f);
            Assert.Equal(2, _mobs.childCount);
            Assert.False(MultiplayerGameController.RetardDetected);
            NoErrors();

            // A wolf killed on the master client dies once: one kill counted, one eat trigger on it.
            PrefabManager.DamageLabel.AddComponent<TMPro.TextMeshPro>();    // what the damage label prefab holds
            var wolf = _mobs.GetChild(0).GetComponent<MobAi>();
            // Bites of 20 are repeated, at most 100 times, until the wolf is dead; the checks
            // after it make sure the death was handled once: a single kill log line and a single
            // eat trigger.
            for (int bites = 0; bites < 100 && !wolf.LS.isDead(); bites++) wolf.GetDamage(20, RpgPlayerController.Instance.LS.Id);
            Assert.True(wolf.LS.isDead());
            Assert.Single(Log, l => l.Contains("/ kill_total ="));
            Assert.Single(wolf.GetComponentsInChildren<Transform>(), t => t.name.Contains("EatPreyTrigger"));

            // Leaving through the loading scene controller takes the client out of the room.
            Velnotia.LoadingSceneController.LoadScene("StartSceneIsland");
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "StartSceneIsland"));
            Assert.False(PhotonNetwork.inRoom);
            NoErrors();
        }
    
        [Fact]
        public void KillRewardGrantsExperienceAndCoins()
        {
            var player = GoOnline();
            var rpg = player.GetComponent<RpgPlayerController>().RPGSYS;
            int xp = rpg.TotalXp;
            // The coin check is absolute, so it holds only because the fresh PlayerPrefs folder
            // starts with no coins.
            player.GetComponent<PhotonView>().RPC("GiveRewardRpc", PhotonTargets.All, 40, 25, "none", false);
            Assert.Equal(xp + 40, rpg.TotalXp);
            Assert.Equal(25, RpgData.CoinsAmount);
        }

        [Fact]
        public void AnotherPlayersCopyRunsItsFramesQuietly()
        {
            GoOnline();
            var prefab = Resources.Load<GameObject>("Prefabs/AnimalPlayer");
            // The view id is set on the prefab just for this Instantiate and put back to 0, so
            // later copies are not given 2001.
            prefab.GetComponent<PhotonView>().viewID = 2001;
            var other = Object.Instantiate(prefab);
            prefab.GetComponent<PhotonView>().viewID = 0;
            EngineLoop.Run(0.5f);
            Assert.NotNull(other.GetComponent<RpgPlayerController>());
            // The copy keeps its own RpgPlayerController, but the static Instance stays with the
            // local player.
            Assert.NotSame(RpgPlayerController.Instance, other.GetComponent<RpgPlayerController>());
            NoErrors();
        }

        /// <summary>
        /// Runs a stored action once inside the next frame's Update, so the code in it runs during
        /// frame dispatch rather than between frames.
        /// </summary>
        private sealed class Dispatch : MonoBehaviour
        {
            public System.Action Message;
            /// <summary>
            /// Cleared after the call, so the action fires only once.
            /// </summary>
            private void Update() { if (Message != null) Message(); Message = null; }
        }

        /// <summary>
        /// A listener that ignores every callback; the second chat client needs one, and the test
        /// reads nothing from it.
        /// </summary>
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

        /// <summary>
        /// The newest row is the last child of the chat window's content.
        /// </summary>
        private ChatMsg LastRow() { return _chat.chatWindowContent.GetChild(_chat.chatWindowContent.childCount - 1).GetComponent<ChatMsg>(); }

        /// <summary>
        /// Null while the counter is hidden, else the number it shows.
        /// </summary>
        private string Unread() { return _counter.activeSelf ? _counter.GetComponentInChildren<TMPro.TextMeshProUGUI>().text : null; }

        [Fact]
        public void TypedMessageComesBackStarredCountsAsUnreadAndAnotherPlayersShowsOverThem()
        {
            GoOnline();
            // Connecting to the chat adds a row of its own, which already counts as one unread
            // message.
            Assert.Equal("ChatConnectedKey", LastRow().msgText.text);
            Assert.Equal("1", Unread());

            // The text is trimmed and the input cleared at send time; the row arrives a frame
            // later with the insult masked as eight stars.
            _chat.input.text = "  you shithead ";
            _chat.SendMessageBtn();
            Assert.Equal(string.Empty, _chat.input.text);
            EngineLoop.Frame();
            Assert.Equal("you ********", LastRow().msgText.text);
            Assert.Contains("ChatYouKey", LastRow().authorName.text);
            Assert.Equal("2", Unread());

            // A blank message is not sent.
            _chat.input.text = "   ";
            // Whitespace only: after 0.2 s the unread count is still 2, so no row was added.
            _chat.SendMessageBtn();
            EngineLoop.Run(0.2f);
            Assert.Equal("2", Unread());
            NoErrors();

            // What a second player's clients send: its animal's instantiation (view 2001), handled in a frame's
            // message dispatch as Photon does, then a chat message.
            GameObject other = null;
            new GameObject("Network").AddComponent<Dispatch>().Message = () =>
            {
                var prefab = Resources.Load<GameObject>("Prefabs/AnimalPlayer");
                prefab.GetComponent<PhotonView>().viewID = 2001;
                other = Object.Instantiate(prefab);
                prefab.GetComponent<PhotonView>().viewID = 0;
                // Set after Instantiate but before OnPhotonInstantiate is sent, so the handler
                // reads "Puma" as the player name.
                other.GetComponent<PhotonView>().instantiationData = new object[] { "Puma", 0, 3 };
                EngineLoop.Send(other, "OnPhotonInstantiate", new PhotonMessageInfo(null, other.GetComponent<PhotonView>()));
            };
            EngineLoop.Run(0.1f);
            var bubble = other.GetComponentInChildren<ChatMessageOverPlayer>();
            Assert.Equal("Puma", other.GetComponentInChildren<NetworkPlayerWorldUi>().GetComponentsInChildren<Text>().First(t => t.name == "Name").text);
            // Unlike the copy in the previous test, which got no OnPhotonInstantiate, this one
            // ends up without an RpgPlayerController.
            Assert.Null(other.GetComponent<RpgPlayerController>());

            var client = new ExitGames.Client.Photon.Chat.ChatClient(new OtherClient());
            // The second client connects with the user id "Puma", the name the chat row then shows
            // as author.
            client.Connect("", "1.0", new ExitGames.Client.Photon.Chat.AuthenticationValues("Puma"));
            client.Service();
            // The text after "2001:" is what both the chat row and the bubble over the animal of
            // view 2001 show.
            client.PublishMessage(PhotonNetwork.room.Name, "2001:hello lynx");
            EngineLoop.Frame();
            Assert.Equal("hello lynx", LastRow().msgText.text);
            Assert.Contains("Puma", LastRow().authorName.text);
            Assert.Equal("hello lynx", bubble.GetComponent<Text>().text);
        }
    }
}
