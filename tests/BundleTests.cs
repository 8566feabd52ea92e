using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using CdnStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Velnotia.Config;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>The CDN stand-in on a folder of this test, which the proxy setting points every HTTP client at while it runs.</summary>
    internal sealed class LocalCdn : IDisposable
    {
        private readonly CdnServer _server;
        /// <summary>
        /// These initializers run when the LocalCdn is made, before the constructor body replaces
        /// the defaults, so Dispose can put back whatever proxies were in place.
        /// </summary>
        private readonly IWebProxy _proxy = HttpClient.DefaultProxy, _webProxy = WebRequest.DefaultWebProxy;

        public LocalCdn(string root)
        {
            // Runs before the server starts and before the proxies change, so the bundle folders
            // already sit under this test's persistentDataPath when anything is fetched.
            NewRun();
            _server = new CdnServer(root);
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(_server.ProxyUrl);
        }

        // BundleUtils keeps the folders of the persistentDataPath that its static constructor saw first; a new run sees this test's.
        public static void NewRun()
        {
            string dir = Application.persistentDataPath + "/Bundles";
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // GetField gives null for a field name that no longer exists, so a renamed private
            // field fails here with a NullReferenceException instead of quietly leaving the old
            // folder in use.
            typeof(BundleUtils).GetField("_bundlesDir", flags).SetValue(null, dir);
            typeof(BundleUtils).GetField("_bundlesDirWithVersion", flags).SetValue(null, dir + "/v" + RpgData.BundlesVersion);
            BundleUtils.CreateBundlesSubdir();
        }

        public void Dispose()
        {
            HttpClient.DefaultProxy = _proxy;
            WebRequest.DefaultWebProxy = _webProxy;
            // The proxies are restored before the server is disposed, so no client is still
            // pointed at a server that has stopped.
            _server.Dispose();
        }
    }

    /// <summary>Job 22: extra locations, served by the CDN stand-in that the proxy setting points the CDN hosts at.</summary>
    public class BundleTests : GameTest, IDisposable
    {
        /// <summary>
        /// Path under each host's folder where Publish writes the list and the forest files; the
        /// server root is DataPath/cdn, with one subfolder per host.
        /// </summary>
        private const string Dir = "games/com.velnotia.game/bundles/linuxplayer/v6/";
        private readonly LocalCdn _cdn;
        private LoadSceneUI _loadUi;

        public BundleTests()
        {
            _cdn = new LocalCdn(Path.Combine(DataPath, "cdn"));
        }

        void IDisposable.Dispose()
        {
            _cdn.Dispose();
            // Within this explicit implementation, Dispose() resolves to the inherited public
            // Dispose and not to itself. The CDN and proxies are released first, then the base
            // cleanup runs.
            Dispose();
        }

        // A CDN host's folder holding one location: list, descriptor (with the given MD5 or the bundle's own), bundle and icon.
        private void Publish(string host, int price, string md5 = null)
        {
            string dir = Path.Combine(DataPath, "cdn", host, Dir);
            Directory.CreateDirectory(Path.Combine(dir, "forest"));
            // The list names one bundle, forest, with description key ForestKey and the given
            // price. A price of 0 shows the download button without buying, which the last three
            // tests rely on.
            File.WriteAllText(Path.Combine(dir, "list"), "{\"bundles\":[{\"name\":\"forest\",\"descName\":\"ForestKey\",\"price\":" + price + "}],\"version\":1}");
            // The bytes carry the scene path Assets/Bundles/ForestIsland.unity, which is why the
            // first test waits for ForestIsland to become the active scene.
            byte[] bundle = System.Text.Encoding.ASCII.GetBytes("UnityFS\0Assets/Bundles/ForestIsland.unity\0");
            File.WriteAllBytes(Path.Combine(dir, "forest/forest.bundle"), bundle);
            // Lower-case hex of the bundle's MD5, two digits per byte and 32 in all. A caller's
            // md5 takes its place, so the descriptor then does not match the bundle.
            md5 = md5 ?? string.Concat(System.Security.Cryptography.MD5.HashData(bundle).Select(b => b.ToString("x2")));
            File.WriteAllText(Path.Combine(dir, "forest/forest.desc"), "{\"Md5Hash\":\"" + md5 + "\"}");
            // A 4x4 PNG; Row only accepts the row once this icon has become its sprite.
            File.WriteAllBytes(Path.Combine(dir, "forest/forest.icon"), new Texture2D(4, 4).EncodeToPNG());
        }

        // The host's part: the bundle manager of the loading scene, the loader, and a game scene's player, location list and download window.
        private BundleListViewController BuildScene()
        {
            EngineLoop.SceneBuilder = scene =>
            {
                // Only a load of LoadScene gets content: a loader wired to its progress bar.
                if (scene == "LoadScene")
                    new GameObject("Loader").AddComponent<LoadingSceneController>().progressBar = new GameObject("Bar").AddComponent<ProgressBar>();
            };
            new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
            SpawnPlayer();

            // Components go onto the loaded asset itself, so every row the list instantiates from
            // viewPrefab carries them.
            var row = UnityEngine.Resources.Load<GameObject>("Test/BundleView");
            row.AddComponent<RectTransform>();
            var view = row.AddComponent<BundleView>();
            view.icon = Part<Image>(row, "Icon");
            view.sceneDesc = Part<Text>(row, "Desc");
            view.downloadButton = Part<Button>(row, "Download");
            view.playButton = Part<Button>(row, "Play");
            view.buyButton = Part<Button>(row, "Buy");
            view.buyButton.gameObject.AddComponent<Text>();

            var list = new GameObject("BundleList").AddComponent<BundleListViewController>();
            list.window = new GameObject("Window");
            list.scrollBar = new GameObject("Scroll").AddComponent<Scrollbar>();
            list.viewPrefab = row;
            list.listContent = new GameObject("Content").AddComponent<RectTransform>();
            list.staticScenes = new GameObject[0];
            list.infoWidnow = new GameObject("Info");
            // Starts hidden, so the buy tests can tell from activeSelf that a notice opened.
            list.infoWidnow.SetActive(false);
            list.infoWidnowtext = list.infoWidnow.AddComponent<I2.Loc.Localize>();
            list.shopButton = new GameObject("Shop");

            // The download window is checked through these parts: its window, progress bar, three
            // buttons and error message.
            _loadUi = new GameObject("LoadSceneUI").AddComponent<LoadSceneUI>();
            _loadUi.BundleLoadWindow = new GameObject("LoadWindow");
            _loadUi.progressSlider = new GameObject("Progress").AddComponent<ProgressBarGradient>();
            _loadUi.progressSlider.progressBar = new GameObject("Fill").AddComponent<Image>();
            _loadUi.downloadBtn = new GameObject("DownloadBtn");
            _loadUi.playBtn = new GameObject("PlayBtn");
            _loadUi.cancelBtn = new GameObject("CancelBtn");
            _loadUi.errorMsg = new GameObject("Error");
            return list;
        }

        // The bundle file comes through WebClient on its own thread: frames run at a real pace (bounded) until it has.
        private static bool WhileDownloading(Func<bool> done)
        {
            // Bounded by 20 seconds of wall-clock time rather than a frame count; Sleep(2) gives
            // the download thread time between frames.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < 20)
            {
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(2);
            }
            // Checked once more after the loop, so a result that lands at the deadline still
            // counts and a timeout returns false.
            return done();
        }

        private static BundleView Row()
        {
            BundleView row = null;
            // The forest row counts only once its icon sprite is set, meaning the icon was fetched
            // as well. 600 is the bound passed to RunUntil, and the assertion fails if the bound
            // runs out.
            Assert.True(EngineLoop.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<BundleView>().FirstOrDefault(v => v.bundleName == "forest" && v.icon.sprite != null)) != null, 600));
            EngineLoop.Frame();
            return row;
        }

        /// <summary>
        /// The level is stored through ObscuredPrefs under a key ending with RpgData.ModelId.
        /// </summary>
        private static void SaveLevel(int level) { CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("velnotia_rpgsys_lvlforobj_" + RpgData.ModelId, level); }

        [Fact]
        public void LocationIsListedBoughtDownloadedAndPlayed()
        {
            Publish("primary-cdn.example", 300);
            SaveLevel(GameConfig.MinDlcLevel);
            var list = BuildScene();
            var row = Row();
            Assert.Equal("ForestKey", row.sceneDesc.text);
            Assert.True(row.buyButton.gameObject.activeSelf);

            // With a price of 300 and no coins, the first buy opens the notice with
            // NotEnoughCoinsKey and the shop button.
            row.buyButton.onClick.Invoke();
            Assert.True(list.infoWidnow.activeSelf && list.shopButton.activeSelf);
            Assert.Equal("NotEnoughCoinsKey", list.infoWidnowtext.mTerm);

            // After adding 500 coins the second buy goes through, leaving 500 - 300 = 200, and the
            // row swaps its buy button for a download button.
            RpgData.AddCoins(500);
            row.buyButton.onClick.Invoke();
            Assert.Equal(200, RpgData.CoinsAmount);
            Assert.True(row.downloadButton.gameObject.activeSelf && !row.buyButton.gameObject.activeSelf);

            row.downloadButton.onClick.Invoke();
            Assert.True(_loadUi.BundleLoadWindow.activeSelf && _loadUi.downloadBtn.activeSelf);
            _loadUi.StartDownload();
            Assert.True(_loadUi.progressSlider.gameObject.activeSelf);

            Assert.True(WhileDownloading(() => SceneManager.GetActiveScene().name == "ForestIsland"));
            // The manager reports forest as loaded, and the stored copy passes
            // BundleExistsAndValid.
            Assert.Equal("forest", AssetBundleManager.Instance.LoadedBundleName);
            Assert.True(BundleUtils.BundleExistsAndValid("forest"));

            // Next run: the bought and downloaded location is offered to play.
            Restart();
            // After Restart, NewRun re-points BundleUtils' cached folders, as the constructor did
            // for the first run, before the scene is rebuilt.
            LocalCdn.NewRun();
            BuildScene();
            row = Row();
            Assert.True(row.playButton.gameObject.activeSelf);
            row.playButton.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "ForestIsland"));
        }

        [Fact]
        public void BuyingNeedsTheMinimumLevel()
        {
            Publish("primary-cdn.example", 300);
            // One level below GameConfig.MinDlcLevel with 500 coins, which is more than the 300
            // price: the level alone refuses the buy, so no coins are taken.
            SaveLevel(GameConfig.MinDlcLevel - 1);
            RpgData.AddCoins(500);
            var list = BuildScene();
            var row = Row();
            row.buyButton.onClick.Invoke();
            Assert.Equal("NeedHigherLevelKey", list.infoWidnowtext.mTerm);
            Assert.Equal(500, RpgData.CoinsAmount);
            Assert.True(row.buyButton.gameObject.activeSelf);
        }

        [Fact]
        public void SecondCdnServesWhenFirstIsDownAndBundleNotMatchingItsMd5IsRefused()
        {
            // Only the backup host has files, and no primary-cdn.example folder exists, unlike the
            // not-found test. The given MD5 differs from the bundle's own.
            Publish("backup-cdn.example", 0, md5: "0123456789abcdef0123456789abcdef");
            SaveLevel(GameConfig.MinDlcLevel);
            BuildScene();
            var row = Row();
            Assert.True(row.downloadButton.gameObject.activeSelf);

            row.downloadButton.onClick.Invoke();
            _loadUi.StartDownload();
            // Here the wait ends when the error message shows, not on a scene change.
            Assert.True(WhileDownloading(() => _loadUi.errorMsg.activeSelf));
            Assert.False(BundleUtils.BundleExistsAndValid("forest"));

            // Playing a refused bundle logs the refusal within a second, leaves the empty Untitled
            // scene active and leaves no bundle loaded.
            _loadUi.PlayBtn();
            EngineLoop.Run(1f);
            Assert.Contains("Trying to load not valid bundle", string.Join("\n", Log));
            Assert.Equal("Untitled", SceneManager.GetActiveScene().name);
            Assert.Equal(string.Empty, AssetBundleManager.Instance.LoadedBundleName);
        }

        [Fact]
        public void SecondCdnServesTheListWhenTheFirstAnswersNotFound()
        {
            // An empty folder for the primary host, which has no list to serve; the row therefore
            // comes from the backup host.
            Directory.CreateDirectory(Path.Combine(DataPath, "cdn", "primary-cdn.example"));
            Publish("backup-cdn.example", 0);
            SaveLevel(GameConfig.MinDlcLevel);
            BuildScene();
            Assert.True(Row().downloadButton.gameObject.activeSelf);
        }

        [Fact]
        public void WindowOfALocationNotOfferedHidesTheButtonsOfThePreviousOne()
        {
            Publish("primary-cdn.example", 0);
            SaveLevel(GameConfig.MinDlcLevel);
            BuildScene();
            Row().downloadButton.onClick.Invoke();
            Assert.True(_loadUi.downloadBtn.activeSelf);

            // lake is not in the published list, so the window shows its error and hides the
            // download button left from the forest row.
            _loadUi.OpenWindowForbundle("lake");
            Assert.True(_loadUi.errorMsg.activeSelf);
            Assert.False(_loadUi.downloadBtn.activeSelf || _loadUi.playBtn.activeSelf);
        }
    }
}
