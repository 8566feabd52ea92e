/*
 * Checks that player data survives a simulated relaunch. Each storage API is exercised in turn:
 * the static RpgData values, bindable storage properties, object and long properties, DataHandler
 * and the settings sliders. Most tests write values, call the inherited Restart, then read the
 * values back, sometimes with a fresh instance. Log, DataPath, Restart, SpawnPlayer and
 * LoadingScene come from GameTest, and Log gathers engine log lines so that errors can be
 * asserted. Components are usually added to inactive objects and wired before they are activated,
 * so their enable-time code sees the finished fields.
 */
using System.IO;
using Assets.Scripts.Storage.Bindings.UGUI;
using Assets.Scripts.Storage.Properties;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

namespace Velnotia.Tests
{
    public class SaveSettingsTests : GameTest
    {
        /// <summary>
        /// Plain payload with public fields for object storage; both fields are asserted after a
        /// restart, so any field added here must also round-trip through the stored text.
        /// </summary>
        public class Den { public int cubs; public string name; }

        [Fact]
        public void ProgressSurvivesARestart()
        {
            // With the multiplier at 2, AddCoins(50) credits 100 and returns the new balance of
            // 100, while ReduceCoins(30) takes exactly 30, leaving 70, so only gains are
            // multiplied.
            RpgData.MultyplierCoinsAndExperience = 2;
            Assert.Equal(100, RpgData.AddCoins(50));
            Assert.Equal(70, RpgData.ReduceCoins(30));
            // 12 plus 5 is 17, which the assert reduces to the cap of 15; asking for 20 from 15
            // fails and leaves 15, and asking for 10 leaves 5.
            RpgData.AddMeat(12);
            Assert.Equal(15, RpgData.AddMeat(5));          // capped at MeatCountMax
            Assert.Equal(15, RpgData.ReduceMeat(20));      // not enough: nothing taken
            Assert.Equal(5, RpgData.ReduceMeat(10));
            // Assigning an empty name makes the getter return a generated name with the "player_"
            // prefix; keeping it in a local lets the test check that the same name is stored, not
            // regenerated, after restart.
            RpgData.PlayerName = "";
            string name = RpgData.PlayerName;
            Assert.StartsWith("player_", name);
            // Kill counts are looked up by the item's name, so the new instance at the later
            // lookup finds these 3; with one kind of kill recorded, TotalKilled is also 3.
            RpgData.AddKilled(new ItemName { name = "wolf" }, 3);
            RpgData.IsGameTutorialEnded = true;

            // Everything above is read back from storage after the simulated relaunch, not from
            // memory.
            Restart();
            Assert.Equal(70, RpgData.CoinsAmount);
            Assert.Equal(5, RpgData.MeatCount);
            Assert.Equal(name, RpgData.PlayerName);
            Assert.Equal(3, RpgData.GetKilled(new ItemName { name = "wolf" }));
            Assert.Equal(3, RpgData.TotalKilled);
            Assert.True(RpgData.IsGameTutorialEnded);
            // Stored through the anti-cheat prefs: no key or value in plain text.
            Assert.DoesNotContain("velnotia_playercoins", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));
        }

        [Fact]
        public void BindingsShowStoragePropertiesOnTextAndFollowChanges()
        {
            // The value is set before any binding exists, so the first assert shows the binding
            // reads the current value when it is enabled.
            RpgDataExperimental.CoinsAmount.Value = 7;
            var coinsGo = new GameObject("Coins");
            // The object stays inactive until Path is set; the Text read below is never added by
            // the test, so it comes with the binding component.
            coinsGo.SetActive(false);
            var coins = coinsGo.AddComponent<IntBinding>();
            coins.Path = "RpgDataExperimental.CoinsAmount";
            coinsGo.SetActive(true);
            var label = coins.GetComponent<Text>();
            Assert.Equal("7", label.text);
            // The label changes without a frame being run, so bindings update as soon as the
            // property value changes.
            RpgDataExperimental.CoinsAmount.Value = 12;
            Assert.Equal("12", label.text);

            var nameGo = new GameObject("Name");
            nameGo.SetActive(false);
            // Here the Text is added by hand and the value changes while the object is inactive,
            // yet activation still shows it.
            var nameText = nameGo.AddComponent<Text>();
            nameGo.AddComponent<StringBinding>().Path = "RpgDataExperimental.PlayerName";
            RpgDataExperimental.PlayerName.Value = "Kiara";
            nameGo.SetActive(true);
            Assert.Equal("Kiara", nameText.text);

            // A disabled binding no longer follows; a wrong path is reported and shows nothing.
            coins.gameObject.SetActive(false);
            // The binding is disabled, so the label keeps showing 12 while the stored value
            // becomes 20.
            RpgDataExperimental.CoinsAmount.Value = 20;
            Assert.Equal("12", label.text);
            var bad = new GameObject("Bad");
            bad.SetActive(false);
            // "Gems" names no member of RpgDataExperimental; the binding logs "Field not found:
            // Gems" and leaves its Text empty instead of throwing.
            bad.AddComponent<IntBinding>().Path = "RpgDataExperimental.Gems";
            bad.SetActive(true);
            Assert.Contains(Log, l => l.Contains("Field not found: Gems"));
            Assert.Equal("", bad.GetComponent<Text>().text);

            Restart();
            // A plain IntStorageProperty with the key "velnotia_playercoins" reads 20 after
            // restart, which ties the bound CoinsAmount to that key and shows that writes made
            // while no binding was listening still persist.
            Assert.Equal(20, new IntStorageProperty("velnotia_playercoins").Value);
        }

        [Fact]
        public void ObjectsAndLongsAreStoredAsTextAndReadBackAfterARestart()
        {
            new ObjectStorageProperty<Den>("den").Value = new Den { cubs = 2, name = "Rock" };
            new LongStorageProperty("last_visit").Value = 1234567890123L;
            // Text that is not valid JSON is written straight into PlayerPrefs, so it can be read
            // back later as an object.
            PlayerPrefs.SetString("broken", "{not json");

            Restart();
            var den = new ObjectStorageProperty<Den>("den").Value;
            Assert.Equal(2, den.cubs);
            Assert.Equal("Rock", den.name);
            Assert.Equal(1234567890123L, new LongStorageProperty("last_visit").Value);
            // A key that was never written returns the default passed to the constructor, here 9.
            Assert.Equal(9L, new LongStorageProperty("never_saved", 9).Value);
            // Clearing the log first means the NotEmpty check can only pass through messages from
            // the failed parse.
            Log.Clear();
            // A stored string that cannot be parsed yields null and a log entry, not an exception.
            Assert.Null(LocalStorage.GetObject<Den>("broken"));
            Assert.NotEmpty(Log);
        }

        [Fact]
        public void DataHandlerKeepsPlayerStatsAndMigrationFindsNoKeysHere()
        {
            var data = new DataHandler();
            data.setPlayerXP(120);
            data.setPlayerWalkSpeed(3.5f);
            data.setIsFirstTimeLoaded(true);
            data.setSeenVictim("ZEBRA");

            Restart();
            // A new DataHandler after restart proves the values come from storage; an unseen
            // victim reads false and an unset damage reads 0.
            data = new DataHandler();
            Assert.Equal(120, data.getPlayerXP());
            Assert.Equal(3.5f, data.getPlayerWalkSpeed());
            Assert.True(data.getIsFirstTimeLoaded());
            Assert.True(data.getSeenVictim("ZEBRA"));
            Assert.False(data.getSeenVictim("LION"));
            Assert.Equal(0, data.getPlayerDamage());

            Log.Clear();
            // The migration component logs its Awake and nothing else, so with no old keys in this
            // store it reports no migration work.
            new GameObject("Migration").AddComponent<PlayerPrefsMigration>();
            Assert.Equal(new[] { "Log: [PlayerPrefsMigration] Awake" }, Log);
        }

        /// <summary>
        /// Builds the settings tab with three sliders whose listeners forward values to the tab's
        /// setter properties, the way scene wiring would. The restart window starts hidden. One
        /// frame runs Start, which loads the saved levels into the sliders before the helper
        /// returns.
        /// </summary>
        private SettingsWindowTabController SettingsTab()
        {
            var tab = new GameObject("SettingsTab").AddComponent<SettingsWindowTabController>();
            tab.musicSlider = new GameObject("Music").AddComponent<Slider>();
            tab.soundSlider = new GameObject("Sound").AddComponent<Slider>();
            tab.sensitivitySlider = new GameObject("Sensitivity").AddComponent<Slider>();
            tab.musicSlider.onValueChanged.AddListener(v => tab.SetMusic = v);
            tab.soundSlider.onValueChanged.AddListener(v => tab.SetSound = v);
            tab.sensitivitySlider.onValueChanged.AddListener(v => tab.SetSensitivity = v);
            tab.restartWindow = new GameObject("RestartWindow");
            tab.restartWindow.SetActive(false);
            EngineLoop.Frame();
            return tab;
        }

        /// <summary>The scene's sound player with its music source.</summary>
        private static AudioSource Music()
        {
            // The music source is assigned while the object is inactive, so AudioManager applies
            // the saved volume (0.3 by default) when it is activated.
            var go = new GameObject("AudioManager");
            go.SetActive(false);
            var music = go.AddComponent<AudioManager>().music = go.AddComponent<AudioSource>();
            go.SetActive(true);
            return music;
        }

        [Fact]
        public void SettingsSlidersShowAndSaveLevelsAndQualityAppliesAfterRestart()
        {
            // Defaults before anything is saved: music volume 0.3, sound 0.5 and sensitivity 0.5.
            var music = Music();
            Assert.Equal(0.3f, music.volume);
            var tab = SettingsTab();
            Assert.Equal(0.3f, tab.musicSlider.value);
            Assert.Equal(0.5f, tab.soundSlider.value);
            Assert.Equal(0.5f, tab.sensitivitySlider.value);
            var animator = SpawnPlayer().GetComponent<Animator>();
            // With the stick at 0.5 and sensitivity 0.5 the animator's Horizontal is 0.5; after
            // sensitivity moves to 0.9 the same stick gives 0.9.
            Input.SetAxis("Horizontal", 0.5f);
            EngineLoop.Frame();
            Assert.Equal(0.5f, animator.GetFloat("Horizontal"));

            tab.musicSlider.value = 0.8f;
            // Moving the music slider changes the playing volume at once, without waiting for a
            // frame.
            Assert.Equal(0.8f, music.volume);
            tab.soundSlider.value = 0.1f;
            tab.sensitivitySlider.value = 0.9f;
            EngineLoop.Frame();
            Assert.Equal(0.9f, animator.GetFloat("Horizontal")); // the same stick turns more
            // Selecting the level already in use keeps the restart window hidden, while a
            // different level (2) opens it.
            tab.SetQualityLevel((int)RpgData.QualityLevel);
            Assert.False(tab.restartWindow.activeSelf);
            tab.SetQualityLevel(2);
            Assert.True(tab.restartWindow.activeSelf);
            // Confirming the selection is what persists level 2; the later restarts show it
            // applied.
            tab.SetSelectedQualityLevel();

            Restart();
            Assert.Equal(0.8f, Music().volume);
            tab = SettingsTab();
            Assert.Equal(0.8f, tab.musicSlider.value);
            Assert.Equal(0.1f, tab.soundSlider.value);
            Assert.Equal(0.9f, tab.sensitivitySlider.value);
            // Resetting to 0 first means that reading 2 after one frame proves QualityController
            // applied the saved level.
            QualitySettings.SetQualityLevel(0);
            new GameObject("Quality").AddComponent<QualityController>();
            EngineLoop.Frame();
            Assert.Equal(2, QualitySettings.GetQualityLevel());

            Restart();                                              // the loading scene applies it too
            // The scene hook builds the loading scene's objects when "LoadScene" loads; one second
            // of loop time lets them apply the saved quality.
            EngineLoop.SceneBuilder = scene => { if (scene == "LoadScene") LoadingScene(); };
            QualitySettings.SetQualityLevel(0);
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoadScene");
            EngineLoop.Run(1);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void UnknownSavedQualityIsReportedAndLeavesTheLevel()
        {
            // A saved quality value the test treats as unknown, set as a raw cast on the enum.
            RpgData.QualityLevel = (QualityController.LevelOfQuality)7;
            QualitySettings.SetQualityLevel(1);
            new GameObject("Quality").AddComponent<QualityController>();
            // The log is cleared after the component is added, so the asserted error comes from
            // its first frame; the assert matches the logged text exactly.
            Log.Clear();
            EngineLoop.Frame();
            Assert.Contains("Error: No such LeveOfQuality", Log);
            // The level set before, 1, is left in place when the saved value is not recognised.
            Assert.Equal(1, QualitySettings.GetQualityLevel());
        }
    }
}
