using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Input;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velnotia.Tests
{
    /// <summary>
    /// Each test starts the game anew: a reset engine, an empty PlayerPrefs folder and the game's
    /// static state as a new process has it.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "velnotia-tests", Guid.NewGuid().ToString("N"));

        /// <summary>What the game logs during the test, as "Type: message".</summary>
        protected readonly List<string> Log = new List<string>();

        protected GameTest()
        {
            // No test reaches the outside: web requests go to a closed port on this machine
            // unless a test points them at a stand-in.
            System.Net.Http.HttpClient.DefaultProxy = System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9/");
            Application.logMessageReceived += OnLog;
            Restart();
        }

        private void OnLog(string message, string trace, LogType type) { Log.Add(type + ": " + message); }

        /// <summary>Nothing but plain messages was logged: no warning, error or exception.</summary>
        protected void NoErrors()
        {
            Assert.DoesNotContain(Log, l => !l.StartsWith("Log: "));
        }

        /// <summary>The behaviours' plain static values as the game starts with them.</summary>
        private static readonly Dictionary<FieldInfo, object> InitialValues = new Dictionary<FieldInfo, object>();

        /// <summary>
        /// A restart of the game on the same PlayerPrefs folder: the engine anew, and what a new
        /// process would not have: the behaviours' static state, static event subscribers, static
        /// registries and RpgData's caches; the cub database is read anew, as at start.
        /// </summary>
        protected void Restart()
        {
            EngineLoop.Reset(DataPath);
            foreach (var type in typeof(RpgData).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                bool behaviour = typeof(UnityEngine.Object).IsAssignableFrom(type);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && typeof(IDictionary).IsAssignableFrom(f.FieldType)) ((IDictionary)f.GetValue(null)).Clear();
                    if (f.IsLiteral || f.IsInitOnly || f.FieldType == typeof(UnityLogger.ILog)) continue;
                    if (type == typeof(RpgData) && f.Name.EndsWith("Cache"))
                    {
                        f.SetValue(null, f.FieldType.IsValueType ? Convert.ChangeType(-1, f.FieldType) : null);
                    }
                    else if (behaviour || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        bool plain = f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string);
                        if (plain && !InitialValues.ContainsKey(f)) InitialValues[f] = f.GetValue(null);
                        f.SetValue(null, plain ? InitialValues[f] : null);
                    }
                }
            }
            CubDatabase.Load();
        }

        protected static T Ui<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            return go.AddComponent<T>();
        }

        /// <summary>A window: its controller on the canvas, its panel (Root) hidden.</summary>
        protected static T Window<T>(string name) where T : AbstractUIConroller
        {
            var window = Ui<T>(name);
            window.Root = new GameObject(name + "Panel");
            window.Root.transform.SetParent(window.transform);
            window.Root.SetActive(false);
            return window;
        }

        /// <summary>A child object of a prefab (an asset too, so nothing of it runs until the prefab is instantiated).</summary>
        protected static T Part<T>(GameObject prefab, string name) where T : Component
        {
            var go = Resources.Load<GameObject>("Test/" + prefab.name + "/" + name);
            go.transform.SetParent(prefab.transform);
            return go.AddComponent<T>();
        }

        /// <summary>A serialized field that the scene sets and the class keeps private.</summary>
        protected static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>The loading scene's objects: the bundle manager and the loader with its progress bar.</summary>
        protected static void LoadingScene()
        {
            new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
            Ui<LoadingSceneController>("Loader").progressBar = Ui<ProgressBar>("ProgressBar");
        }

        /// <summary>The cut-scene player (stage, master, text box, next button) with the given phrases.</summary>
        protected static CutSceneController CutScenes(params string[] phraseKeys)
        {
            var go = new GameObject("CutScene");
            go.SetActive(false);
            go.AddComponent<AudioSource>();
            var cs = go.AddComponent<CutSceneController>();
            var stage = new GameObject("Stage");
            stage.SetActive(false);
            cs.animator = Ui<Animator>("Actors", stage.transform);
            cs.masterAnimator = Ui<Animator>("Master");
            cs.master = cs.masterAnimator.gameObject;
            cs.mainCanvas = Ui<Canvas>("MainCanvas");
            cs.textBoxObj = new GameObject("TextBox");
            cs.textBoxObj.SetActive(false);
            cs.boxText = Ui<Text>("BoxText");
            cs.nextBtn = Ui<Button>("Next");
            cs.RenderCamera = Ui<Camera>("RenderCamera");
            cs.data = ScriptableObject.CreateInstance<CutsceneData>();
            cs.data.data = Array.ConvertAll(phraseKeys, k => new PhraseData { phraseKey = k, audioLength = 0.5f });
            go.SetActive(true);
            return cs;
        }

        /// <summary>The player's animal as the "AnimalPlayer" prefab holds it, on the given prefab or on a new inactive object.</summary>
        protected static GameObject AnimalPlayer(GameObject go = null)
        {
            if (go == null)
            {
                go = new GameObject("AnimalPlayer");
                go.SetActive(false);
            }
            go.AddComponent<MalbersPlayerInput>();
            go.AddComponent<MalbersAnimations.Animal>();
            go.AddComponent<Stats>();
            go.AddComponent<ObjectId>().Id = RpgData.ModelId;
            go.AddComponent<RpgSystem>().xpPerLevel = new[] { 100, 200, 300 };
            go.AddComponent<PlayerLiveSystem>();
            go.AddComponent<PlayerSkinChanger>().MeshRenderer = go.AddComponent<SkinnedMeshRenderer>();
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<RpgPlayerController>();
            return go;
        }

        /// <summary>What a game scene holds around the player: hubs, spawn point, follow camera, map, player bar.</summary>
        protected static PlayerBarUIController Hubs()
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
            var root = new GameObject("PlayerBar");
            root.SetActive(false);
            var bar = root.AddComponent<PlayerBarUIController>();
            bar.Root = root;
            bar.playerLevelLabel = Ui<Text>("Level", root.transform);
            bar.playerHpLabel = Ui<Text>("Hp", root.transform);
            bar.playerHpBar = Ui<ProgressBar>("HpBar", root.transform);
            bar.playerManaLabel = Ui<Text>("Mana", root.transform);
            bar.playerManaBar = Ui<ProgressBar>("ManaBar", root.transform);
            bar.Paw = new GameObject("Paw");
            bar.OuterGlow = new GameObject("Glow");
            root.SetActive(true);
            return bar;
        }

        /// <summary>A game scene with the player's animal in it.</summary>
        protected static RpgPlayerController SpawnPlayer()
        {
            Hubs();
            var go = AnimalPlayer();
            go.SetActive(true);
            return go.GetComponent<RpgPlayerController>();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
