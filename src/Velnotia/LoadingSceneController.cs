/*
 * Static entry points record what should load next, either CoreConfig.NextScene or a bundle name
 * plus the multiplayer flag, and then switch to the "LoadScene" scene. Static fields outlive the
 * scene change, which is how the request reaches the instance living there. That instance's Start
 * chooses the real destination, loads or unloads asset bundles, and begins an asynchronous load
 * with activation held back. Update then drives the progress bar and lets the new scene activate
 * once minimumLoadTime has passed and the load has reached 0.9.
 */
using System.Collections;
using Velnotia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityLogger;

namespace Velnotia
{
    public class LoadingSceneController : MonoBehaviour
    {
        public ProgressBar progressBar;
        public float minimumLoadTime;

        private static ILog Log;

        private float timePassed = 0;

        /// <summary>
        /// Set by LoadBundle or RestartCurrent; Start reads isBundle and resets it to false.
        /// </summary>
        private static bool isBundle = false;
        private static string budnleToLoad = string.Empty;

        private AsyncOperation async;

        /// <summary>
        /// On the first Start in a run, CoreConfig.NextScene is ignored and the start or tutorial
        /// scene is chosen from RpgData.
        /// </summary>
        private static bool _isInited = false;

        static LoadingSceneController()
        {
            Log = LogManager.GetLogger("Loading Scene");
        }

        /// <summary>
        /// Leaves the Photon room first when the current scene is multiplayer, then clears the flag
        /// before switching scenes.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            if (IsMultiplayerScene)
            {
                PhotonNetwork.LeaveRoom();
            }

            CoreConfig.NextScene = sceneName;

            IsMultiplayerScene = false;

            StartLoad();
        }

        /// <summary>
        /// An invalid bundle is logged and nothing else changes: no room is left and no scene
        /// switch happens.
        /// </summary>
        public static void LoadBundle(string bundleName)
        {
            if (!BundleUtils.BundleExistsAndValid(bundleName))
            {
                Log.Err("Trying to load not valid bundle");
                return;
            }

            if (IsMultiplayerScene)
            {
                PhotonNetwork.LeaveRoom();
            }

            isBundle = true;
            budnleToLoad = bundleName;

            IsMultiplayerScene = false;

            StartLoad();
        }

        public static void LoadMultiplayerScene()
        {
            IsMultiplayerScene = true;

            CoreConfig.NextScene = "GameSceneIsland-Multiplayer";
            // The Photon message queue is stopped before the scene switch.
            PhotonNetwork.isMessageQueueRunning = false;

            StartLoad();
        }

        /// <summary>
        /// Reloads the active scene. If a bundle is loaded, Start takes the bundle path;
        /// budnleToLoad keeps its earlier value, so a bundle with the same name is not reloaded.
        /// </summary>
        public static void RestartCurrent()
        {
            if (AssetBundleManager.Instance.BundleLoaded())
            {
                isBundle = true;
            }

            CoreConfig.NextScene = SceneManager.GetActiveScene().name;

            StartLoad();
        }

        public static string CurrentSceneName { get { return SceneManager.GetActiveScene().name; } }
        public static bool IsMultiplayerScene { get; private set; }

        static void StartLoad()
        {
            SceneManager.LoadScene("LoadScene");
        }

        private void Start()
        {
            // Keeps the screen awake during loading.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // When MultiplayerGameController reports a detection, Start stops here; nothing is
            // loaded and async stays null, so Update does nothing.
            if (MultiplayerGameController.RetardDetected)
            {
                return;
            }

            GlobalAudioManager.StopAllSounds();

            string nextLevel;

            if (!_isInited)
            {
                _isInited = true;
                nextLevel = RpgData.IsGameTutorialEnded ? "StartSceneIsland" : "TutorialSceneIsland";
            }
            else
            {
                nextLevel = CoreConfig.NextScene;
            }

            // An empty destination falls back to the start scene.
            if (string.IsNullOrEmpty(nextLevel))
            {
                nextLevel = "StartSceneIsland";
            }

            Log.InfoF("[{0}] : nextLevel: {1}", name, nextLevel);

            // A different bundle replaces the loaded one, while a matching name is kept as is. The
            // scene name then comes from AssetBundleManager.BundleSceneName, overriding the one
            // chosen above.
            if (isBundle)
            {
                isBundle = false;

                if (budnleToLoad != AssetBundleManager.Instance.LoadedBundleName)
                {
                    AssetBundleManager.Instance.UnloadBundle();
                    AssetBundleManager.Instance.LoadBundle(budnleToLoad);
                }

                CoreConfig.NextScene = AssetBundleManager.BundleSceneName;
                nextLevel = CoreConfig.NextScene;

                StartCoroutine(StartLevelLoad(nextLevel, true));
            }
            else
            {
                // Any loaded bundle is unloaded before a plain scene loads.
                AssetBundleManager.Instance.UnloadBundle();

                StartCoroutine(StartLevelLoad(nextLevel, false));
            }
        }

        /// <summary>
        /// The bar shows the remaining fraction: progress 0.45 gives 0.55. Once minimumLoadTime has
        /// passed and progress is 0.9, activation is allowed and the bar reads 1 - 0.9/0.9 = 0;
        /// after isDone it is also set to 0.
        /// </summary>
        void Update()
        {
            if (async == null)
            {
                return;
            }

            timePassed += Time.deltaTime;

            if (timePassed > minimumLoadTime && async.progress >= 0.9f)
            {
                async.allowSceneActivation = true;
                if (async.isDone)
                {
                    progressBar.SetProgress(0);
                }
                else
                {
                    progressBar.SetProgress(1 - (async.progress / 0.9f));
                }
            }

            if (async.progress < 0.9f)
            {
                progressBar.SetProgress(1 - async.progress);
            }
        }

        /// <summary>
        /// Applies the saved quality level before loading. If Unity returns no operation, an error
        /// is logged and async stays null, so Update keeps skipping.
        /// </summary>
        private IEnumerator StartLevelLoad(string nextLevel, bool bundle = false)
        {
            QualitySettings.SetQualityLevel((int) RpgData.QualityLevel);

            async = SceneManager.LoadSceneAsync(nextLevel);

            if (async == null)
            {
                Log.ErrF("Scene [{0}] can't be loaded", nextLevel);
                yield break;
            }

            // Holding activation makes Unity stop the reported progress at 0.9 until Update allows
            // activation.
            async.allowSceneActivation = false;

            yield return async;
        }
    }
}
