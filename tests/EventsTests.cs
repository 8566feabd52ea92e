/*
 * Exercises the game's event features through a simulated engine loop: the snow-boss event,
 * extra-coin links, the rate window, the tutorial, tips, home dialogs, the photo booth, the
 * day-night cycle, weather, notifications and timed perks. Many builder helpers create inactive
 * GameObjects, fill in the public fields and only then activate them, so that Unity's Awake and
 * OnEnable see the references already in place. Tests advance time with EngineLoop.Run, Frame,
 * RunUntil and Send. They check persistence by calling Restart between phases and then asserting
 * on RpgData, PlayerPrefs or saved strings. Output such as opened URLs, errors and scheduled
 * notifications is checked through the Log list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DigitalRuby.WeatherMaker;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>
    /// Builds its scenes from GameTest members (SpawnPlayer, Restart, Log, DataPath, CutScenes) and
    /// asserts on the global save state those members expose.
    /// </summary>
    public class EventsTests : GameTest
    {
        /// <summary>
        /// Returns wall-clock UTC time as Unix milliseconds. This is the unit the perk tests write
        /// into the perk_last_time_* PlayerPrefs keys and compare against.
        /// </summary>
        private static long NowMs() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }

        /// <summary>
        /// Leaves the object inactive, so any component added to it does not run Awake or OnEnable
        /// until the caller activates it. Objects used as windows stay inactive, which lets a test
        /// use activeSelf to check that the code under test turned them on.
        /// </summary>
        private static GameObject Window(string name)
        {
            var w = new GameObject(name);
            w.SetActive(false);
            return w;
        }

        /// <summary>
        /// Activates the bar only after both labels and both animators are assigned. The perk tests
        /// then read CoinsLabel.text and the "Highlight" trigger on each icon.
        /// </summary>
        private static CoinsUIController CoinsBar()
        {
            var go = Window("CoinsBar");
            var bar = go.AddComponent<CoinsUIController>();
            bar.CoinsLabel = Ui<Text>("Coins");
            bar.MeatLabel = Ui<Text>("Meat");
            bar.CoinIcon = Ui<Animator>("CoinIcon");
            bar.MeatIcon = Ui<Animator>("MeatIcon");
            go.SetActive(true);
            return bar;
        }

        /// <summary>
        /// SecondsPerPerk is the length of one payout period. With 60 here and a saved time 150 s
        /// in the past, the coin test expects 2 payouts.
        /// </summary>
        private static PerkController Perk(string id, PerkController.PerkType type, int secondsPerPerk)
        {
            var perk = Ui<PerkController>("Perk_" + id);
            perk.Id = id;
            perk.Type = type;
            perk.SecondsPerPerk = secondsPerPerk;
            return perk;
        }

        /// <summary>
        /// The Stats name is set to the prefab name so the restart check can tell which boss
        /// survived. SnowEventBoss is the component Bosses() searches for, and MobAi receives the
        /// damage dealt by Kill.
        /// </summary>
        private static GameObject BossPrefab(string name)
        {
            var prefab = Resources.Load<GameObject>("SnowBosses/" + name);
            prefab.AddComponent<Stats>().name = name;
            foreach (var t in new[] { typeof(LiveSystem), typeof(Animator), typeof(AnimalBehaviorTest), typeof(BoxCollider), typeof(MobAi), typeof(SnowEventBoss) })
                prefab.AddComponent(t);
            return prefab;
        }

        /// <summary>
        /// The event object stays inactive while the prefabs, spawn points, chest, labels and
        /// windows are assigned. It is activated last, so its start-up code finds every reference
        /// set.
        /// </summary>
        private static SnowmanBossController SnowEvent()
        {
            var go = new GameObject("SnowEvent");
            go.SetActive(false);
            var ev = go.AddComponent<SnowmanBossController>();
            ev.FirstTimeWindow = Window("FirstTime");
            ev.snowmenPrefabs = new[] { BossPrefab("SnowmanA"), BossPrefab("SnowmanB") };
            Resources.Load<GameObject>("Prefabs/DamageLabel").AddComponent<TMPro.TextMeshPro>();
            ev.spawnPoints = new[] { new GameObject("SpawnA").transform, new GameObject("SpawnB").transform };
            ev.spawnPoints[1].position = new Vector3(10, 0, 0);
            ev.chest = Ui<DailyChestController>("Chest");
            ev.chest.animator = ev.chest.gameObject.AddComponent<Animator>();
            ev.timeLeftWindow = Window("TimeLeft");
            ev.hoursLabel = Ui<Text>("Hours");
            ev.minutesLabel = Ui<Text>("Minutes");
            ev.questInProgresWindow = Window("InProgress");
            ev.rewardWindow = Window("Reward");
            go.SetActive(true);
            return ev;
        }

        /// <summary>
        /// Searches the live scene, so the result reflects only bosses the event actually spawned
        /// after the latest Restart.
        /// </summary>
        private static SnowEventBoss[] Bosses() { return UnityEngine.Object.FindObjectsOfType<SnowEventBoss>(); }

        /// <summary>
        /// A single call is enough to finish a boss, because the test expects EventCompleted to
        /// turn true right after one Kill of the last remaining boss.
        /// </summary>
        private static void Kill(SnowEventBoss boss) { boss.GetComponent<MobAi>().GetDamage(1000, 1); } // the player's hit

        // Job 26: the event spawns its bosses, each death is saved, the last one completes it and the chest pays once.
        [Fact]
        public void SnowBossesKilledCompleteTheEventAndTheChestOpensOnce()
        {
            var player = SpawnPlayer();
            var ev = SnowEvent();
            // A tenth of a second lets the event start on a fresh save: it spawns both bosses and
            // shows the first-time window.
            EngineLoop.Run(0.1f);
            Assert.True(ev.FirstTimeWindow.activeSelf);
            var bosses = Bosses();
            Assert.Equal(2, bosses.Length);

            Kill(bosses[0]);
            // Touching the chest while a boss still lives opens the in-progress window, not the
            // reward.
            EngineLoop.Send(ev.chest.gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            Assert.True(ev.questInProgresWindow.activeSelf);

            // A restart keeps the kill: only the other boss comes back, without the first-time window.
            Restart();
            // Only saved state survives Restart. The lone survivor being SnowmanB shows that the
            // kill of bosses[0] (here SnowmanA) was stored, and that the first-time flag was
            // stored too.
            player = SpawnPlayer();
            ev = SnowEvent();
            EngineLoop.Run(0.1f);
            Assert.False(ev.FirstTimeWindow.activeSelf);
            Assert.Equal("SnowmanB", Assert.Single(Bosses()).GetComponent<Stats>().name);

            Kill(Bosses()[0]);
            // Completion is judged as soon as the last boss dies, before the chest is touched.
            Assert.True(ev.EventCompleted());
            EngineLoop.Send(ev.chest.gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            // Just over two seconds covers the delay between the chest trigger and the reward
            // window and "HasOpened" animation.
            EngineLoop.Run(2.1f);
            Assert.True(ev.rewardWindow.activeSelf);
            Assert.True(ev.chest.animator.IsTriggerSet("HasOpened"));
            ev.RewardCoins();
            // The save starts with no coins, so 700 is exactly what RewardCoins paid.
            Assert.Equal(700, RpgData.CoinsAmount);

            EngineLoop.Send(ev.chest.gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            // A chest that has already paid shows the time left instead. "23" hours means the next
            // event is less than a day away.
            Assert.True(ev.timeLeftWindow.activeSelf);
            Assert.Equal("23", ev.hoursLabel.text);

            // The event that comes back while the player stays pays its chest again.
            string dayAgo = (DateTime.Now.AddHours(-24.5).Ticks / TimeSpan.TicksPerMillisecond).ToString();
            RpgDataUtils.SetString("velnotia_snowevent_lasttime", dayAgo);
            // The scene is not restarted. Within these five seconds the running event notices the
            // back-dated save and resets, which clears EventCompleted.
            EngineLoop.Run(5.1f);
            Assert.False(ev.EventCompleted());
            // Closing the reward window by hand ensures the later assertion sees it reopened by
            // the second payout, not left open from the first.
            ev.rewardWindow.SetActive(false);
            foreach (var boss in Bosses()) Kill(boss);
            EngineLoop.Send(ev.chest.gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            EngineLoop.Run(2.1f);
            Assert.True(ev.rewardWindow.activeSelf);

            Restart();
            SpawnPlayer();
            ev = SnowEvent();
            EngineLoop.Run(0.1f);
            // After the second payout and a restart, nothing respawns and the chest comes back
            // already opened.
            Assert.Empty(Bosses());
            Assert.True(ev.chest.animator.IsTriggerSet("HasOpened"));

            // A day later the bosses are back.
            RpgDataUtils.SetString("velnotia_snowevent_lasttime", dayAgo);
            Restart();
            SpawnPlayer();
            ev = SnowEvent();
            EngineLoop.Run(0.1f);
            Assert.Equal(2, Bosses().Length);
            Assert.False(ev.EventCompleted());
        }

        /// <summary>
        /// Builds the reward notice first and activates it, because the test reaches it only
        /// through InfoAboutReceiveMoney.Instance. The extra-coins window and its two items are
        /// built next.
        /// </summary>
        private static ExtraCoinsUIController ExtraCoinsWindow(out ExtraCoinsItem fb, out ExtraCoinsItem vk)
        {
            var money = Window("ReceiveMoney").AddComponent<InfoAboutReceiveMoney>();
            money.Root = Window("MoneyRoot");
            money.text = Ui<Text>("MoneyText");
            money.text.gameObject.AddComponent<I2.Loc.Localize>();
            money.Gold = Window("Gold");
            money.Meat = Window("Meat");
            money.gameObject.SetActive(true);

            var window = Ui<ExtraCoinsUIController>("ExtraCoins");
            window.Root = Window("ExtraCoinsRoot");
            fb = Window("FB").AddComponent<ExtraCoinsItem>();
            vk = Window("VK").AddComponent<ExtraCoinsItem>();
            fb.BonusType = ExtraCoinsUIController.BonusType.Facebook;
            vk.BonusType = ExtraCoinsUIController.BonusType.VK;
            // These amounts appear as item labels and payouts: the Facebook item shows "50" and
            // pays 50 coins.
            fb.CoinsAmount = 50;
            vk.CoinsAmount = 30;
            foreach (var item in new[] { fb, vk })
            {
                item.CoinsLable = Ui<Text>("Label");
                item.gameObject.SetActive(true);
            }
            // The item list is a private field, so it is set by reflection. Without it the window
            // would not know about fb and vk when it hides claimed items.
            typeof(ExtraCoinsUIController).GetField("_extraCoinsItems", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(window, new List<ExtraCoinsItem> { fb, vk });
            return window;
        }

        // Job 27: a link's bonus is paid after its page is opened, and saved as taken.
        [Fact]
        public void ExtraCoinsLinkOpensItsPageAndPaysItsBonus()
        {
            ExtraCoinsItem fb, vk;
            var window = ExtraCoinsWindow(out fb, out vk);
            EngineLoop.Frame();
            Assert.Equal("50", fb.CoinsLable.text);

            fb.OnClick();
            Assert.Contains("Log: OpenURL: https://www.facebook.com/SampleStudioOfficial", Log);
            // Payment is delayed: no coins arrive on the click itself, and 1.3 s later the 50
            // coins and the notice appear.
            Assert.Equal(0, RpgData.CoinsAmount);
            EngineLoop.Run(1.3f);
            Assert.Equal(50, RpgData.CoinsAmount);
            Assert.True(InfoAboutReceiveMoney.Instance.Root.activeSelf);

            // After a restart, closing a reward notice while online opens the window with the unclaimed link only.
            Restart();
            window = ExtraCoinsWindow(out fb, out vk);
            // A google.com folder under the local web root, served by LocalCdn for the duration of
            // the using block, stands as the site that answers, which is the "online" state the
            // comment above refers to.
            Directory.CreateDirectory(Path.Combine(DataPath, "web/google.com"));
            using (new LocalCdn(Path.Combine(DataPath, "web")))
            {
                InfoAboutReceiveMoney.Instance.ShowNotification(AdsController.Reward.COINS, "Key");
                InfoAboutReceiveMoney.Instance.Close();
                // Closing the coins notice is what opens the extra-coins window. RunUntil waits
                // for that instead of a fixed time.
                Assert.True(EngineLoop.RunUntil(() => window.IsOpen()));
            }
            // The Facebook bonus claimed before the restart is hidden, while the unclaimed VK item
            // stays visible.
            Assert.False(fb.gameObject.activeSelf);
            Assert.True(vk.gameObject.activeSelf);
        }

        // Job 27: the rate window sends the player to the store page and is not offered again.
        [Fact]
        public void RateUsOpensTheStorePageAndRemembersTheGameWasRated()
        {
            var rate = Ui<RateUsUIController>("RateUs");
            rate.Root = Window("RateRoot");
            rate.windowElements = new[] { Window("Stars"), Window("Text") };
            // One frame starts the window on a fresh save, where IsRated is still false.
            EngineLoop.Frame();
            Assert.False(RpgData.IsRated);

            RateUsUIController.Instance.Open();
            Assert.True(rate.windowElements[1].activeSelf);
            rate.OpenPlayMarketLink();

            Assert.Contains("Log: OpenURL: market://details?id=com.velnotia.game", Log);
            // Checking IsRated only after Restart proves the rating was saved, not just held in
            // memory.
            Restart();
            Assert.True(RpgData.IsRated);
        }

        /// <summary>
        /// The quest window is built active with its Root, ShowableWindow and buttons before the
        /// tutorial canvas. Description is a Localize component on a Text, so tests read the Text
        /// to see which key was shown.
        /// </summary>
        private static GameTutorialUIController TutorialUI(params TutorialElement[] elements)
        {
            var quests = Window("QuestWindow").AddComponent<QuestWindowUIController>();
            quests.Root = new GameObject("QuestRoot");
            quests.Root.AddComponent<ShowableWindow>();
            quests.ShowBtn = Ui<Button>("ShowQuests");
            quests.CloseBtn = Ui<Button>("CloseQuests");
            quests.gameObject.SetActive(true);

            var go = Window("TutorialCanvas");
            go.AddComponent<Animator>();
            var ui = go.AddComponent<GameTutorialUIController>();
            ui.RootDescriptionWindow = Window("Hint");
            ui.TakeToDesertButton = Window("ToDesert");
            ui.ShowQuestsBtn = new GameObject("QuestsBtn");
            ui.Joystick = Ui<CnControls.SimpleJoystick>("Joystick");
            ui.Description = Ui<Text>("HintText").gameObject.AddComponent<I2.Loc.Localize>();
            ui.tutorialElements = elements;
            go.SetActive(true);
            return ui;
        }

        private static TutorialElement Step(string name, string hint)
        {
            // Each step has one arrow and one overlay, both inactive, and a 0.5 s delay. The end
            // step has no hint key.
            return new TutorialElement { name = name, objects = new[] { Window(name + "Arrow") }, overlay = Window(name + "Overlay"), delay = 0.5f, HintDescKey = hint };
        }

        // Job 28: the tutorial plays a dialog, then a hint, then ends the tutorial and takes the player to the island.
        [Fact]
        public void TutorialPlaysItsBlocksInOrderAndEndsTheTutorial()
        {
            Ui<GeneralActions>("GeneralActions");
            var quests = Window("Quests").AddComponent<SimpleQuestSystem>();
            // The quest system runs with an empty quest database.
            quests.questDb = new SimpleQuestSystem.SimpleQuest[0];
            quests.gameObject.SetActive(true);
            // The returned object exposes the dialog text, the next button and the text box the
            // cut scene plays into.
            var cs = CutScenes("Intro_1", "Intro_2");
            var move = Step("Move", "MoveHint");
            var ui = TutorialUI(move, Step("EndTutorial", null));
            var go = Window("Tutorial");
            var tutorial = go.AddComponent<TutorialController>();
            // The block Key "Intro" refers to this dialogName, and the dialog's two phrase keys
            // are matched to the texts passed to CutScenes.
            tutorial.dialogs = new[] { new CutSceneDialog { dialogName = "Intro", phraseKeys = new[] { "Intro_1", "Intro_2" } } };
            // Blocks run in array order: the cut scene 0.5 s after start, then the Move hint, then
            // EndTutorial.
            tutorial.elements = new[]
            {
                new TutorialController.TurorialBlock { showInSeconds = 0.5f, Type = TutorialController.PartType.CutScene, Key = "Intro" },
                new TutorialController.TurorialBlock { Type = TutorialController.PartType.TutorialBlock, Key = "Move" },
                new TutorialController.TurorialBlock { Type = TutorialController.PartType.TutorialBlock, Key = "EndTutorial" },
            };
            go.SetActive(true);

            EngineLoop.Run(3f);
            Assert.StartsWith("Intro_1", cs.boxText.text);
            // The joystick is hidden while the cut scene plays and returns once the last phrase is
            // dismissed.
            Assert.False(ui.Joystick.gameObject.activeSelf);
            cs.nextBtn.onClick.Invoke();
            EngineLoop.Run(1f);
            Assert.StartsWith("Intro_2", cs.boxText.text);
            cs.nextBtn.onClick.Invoke();
            Assert.False(cs.textBoxObj.activeSelf);
            Assert.True(ui.Joystick.gameObject.activeSelf);

            EngineLoop.Run(1f);
            Assert.True(move.objects[0].activeSelf && move.overlay.activeSelf && ui.RootDescriptionWindow.activeSelf);
            // The hint text equals the raw key, because localization leaves the key unchanged
            // here.
            Assert.Equal("MoveHint", ui.Description.GetComponent<Text>().text);
            Assert.False(RpgData.IsGameTutorialEnded);

            // Clearing the Move overlay advances to the EndTutorial block. That saves the tutorial
            // as ended at once, and 2.5 s later the active scene is "LoadScene".
            ui.OnJoystickBtnOverlay();
            Assert.False(move.overlay.activeSelf);
            Assert.True(RpgData.IsGameTutorialEnded);
            EngineLoop.Run(2.5f);
            Assert.Equal("LoadScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TipsShowTheNextTipOnEachStartAndWrapAround()
        {
            var shown = new List<string>();
            // Three starts over two tips show that the tip index is saved across Restart and wraps
            // around: eat, drink, then eat again.
            for (int run = 0; run < 3; run++)
            {
                if (run > 0) Restart();
                var tips = Ui<TipsController>("Tips");
                tips.TipText = Ui<Text>("TipText").gameObject.AddComponent<I2.Loc.Localize>();
                tips.Tips = new[]
                {
                    new TipsController.Tip { TipTextKey = "TipEat", TipObject = Window("EatPic") },
                    new TipsController.Tip { TipTextKey = "TipDrink", TipObject = Window("DrinkPic") },
                };
                EngineLoop.Frame();
                // Exactly one tip picture is turned on per start, and the label shows that tip's
                // key.
                Assert.Single(tips.Tips, t => t.TipObject.activeSelf);
                shown.Add(tips.TipText.GetComponent<Text>().text);
            }
            Assert.Equal(new[] { "TipEat", "TipDrink", "TipEat" }, shown);
        }

        [Fact]
        public void TutorialStepWithAnUnknownKeyIsReportedAndShowsNothing()
        {
            var ui = TutorialUI(Step("Move", "MoveHint"));
            EngineLoop.Frame();
            // "Mvoe" is a misspelling of "Move". The lookup fails, the error is logged, and
            // neither the overlay nor the hint window opens.
            ui.ShowElement("Mvoe");
            EngineLoop.Run(1f);
            Assert.Contains("Error: Tutorial element with key [Mvoe] not found", Log);
            Assert.False(ui.tutorialElements[0].overlay.activeSelf || ui.RootDescriptionWindow.activeSelf);
        }

        private static HomeCutSceneController HomeCutScenes()
        {
            var home = Window("HomeCutScenes").AddComponent<HomeCutSceneController>();
            // Each dialog has a single phrase. The phrase keys passed to CutScenes in the test
            // must match these.
            home.dialogs = new[]
            {
                new CutSceneDialog { dialogName = "HomeIntro", phraseKeys = new[] { "HomeIntro_1" } },
                new CutSceneDialog { dialogName = "BreedIntro", phraseKeys = new[] { "BreedIntro_1" } },
                new CutSceneDialog { dialogName = "ChickensInfo", phraseKeys = new[] { "Chickens_1" } },
            };
            home.gameObject.SetActive(true);
            return home;
        }

        [Fact]
        public void HomeDialogsAreQueuedOnceEachAndBuyingChickensTellsAboutThem()
        {
            // The flag is set before the player spawns, so the home scene starts with it already
            // true.
            RpgData.FindMate = true;
            SpawnPlayer();
            var cs = CutScenes("HomeIntro_1", "BreedIntro_1", "Chickens_1");
            HomeCutScenes();
            EngineLoop.Run(3f);
            Assert.StartsWith("HomeIntro_1", cs.boxText.text);
            cs.nextBtn.onClick.Invoke();
            // The second dialog follows about 4.5 s after the first is dismissed. The chickens
            // dialog does not play until chickens are bought.
            EngineLoop.Run(4.5f);
            Assert.StartsWith("BreedIntro_1", cs.boxText.text);
            cs.nextBtn.onClick.Invoke();
            EngineLoop.Run(4f);
            Assert.False(cs.textBoxObj.activeSelf);

            Restart();
            SpawnPlayer();
            cs = CutScenes("HomeIntro_1", "BreedIntro_1", "Chickens_1");
            HomeCutScenes();
            EngineLoop.Run(4f);
            // After a restart neither intro plays again, so each dialog is marked as seen once it
            // has been shown.
            Assert.False(cs.textBoxObj.activeSelf);
            // Building chickens is what queues the chickens dialog, which plays within 2.5 s.
            RpgData.BuildHomeElement(HomeItemType.ISLAND_CHICKENS, 30);
            EngineLoop.Run(2.5f);
            Assert.StartsWith("Chickens_1", cs.boxText.text);
        }

        // Job 29: the booth pauses the game, places the tripod, takes a picture into the view and resumes.
        [Fact]
        public void PhotoBoothTakesAPictureFromThePlacedTripodAndResumesTheGame()
        {
            var player = SpawnPlayer();
            bool paused = false;
            // The flag follows the controller's pause events, so the asserts check real pause and
            // resume calls rather than a field.
            GameController.Instance.OnPaused += () => paused = true;
            GameController.Instance.OnResumed += () => paused = false;
            var booth = Ui<PhotoBoothController>("PhotoBooth");
            booth.mainCanvas = Ui<Canvas>("MainCanvas");
            booth.boothCanvas = Window("BoothCanvas").AddComponent<Canvas>();
            booth.mainCam = Ui<Camera>("MainCamera");
            booth.orbitalCamera = Window("OrbitCamera").AddComponent<Camera>();
            booth.orbitalCamera.gameObject.AddComponent<GE_OrbitCamera>();
            booth.tripod = Window("Tripod");
            booth.tripod.AddComponent<BoxCollider>();
            var tc = booth.tripod.AddComponent<TripodController>();
            tc.tripodCam = Window("TripodCam").AddComponent<Camera>();
            tc.tripodBody = new GameObject("TripodBody");
            booth.placeBtn = Window("Place").AddComponent<Button>();
            booth.camFocus = Ui<Image>("Focus");
            booth.orbitModBtn = Window("OrbitMode");
            booth.tripodModBtn = new GameObject("TripodMode");
            booth.picsPanel = Window("Pics");
            booth.picData = Ui<Image>("Pic");
            EngineLoop.Frame();
            // The player moves after the first frame, so the tripod position below is worked out
            // from the player's new position.
            player.transform.position = new Vector3(5, 0, 5);

            booth.EnterBooth();
            Assert.True(paused);
            Assert.True(booth.boothCanvas.gameObject.activeSelf && !booth.mainCanvas.gameObject.activeSelf);
            Assert.Same(player.transform, booth.orbitalCamera.GetComponent<GE_OrbitCamera>().m_Target);

            booth.EnableTripodMode();
            Assert.True(booth.tripod.activeSelf);
            // The tripod is placed 1.5 units along z from the player: (5, 0, 5) becomes (5, 0,
            // 6.5).
            Assert.Equal(new Vector3(5, 0, 6.5f), booth.tripod.transform.position);
            // Input is reset after one frame, so the press lasts a single frame. The orbit camera
            // stays enabled and the tripod does not move.
            Input.SetMouseButton(0, true); // a press that hits no tripod drags nothing
            EngineLoop.Frame();
            Input.ResetInputAxes();
            Assert.True(booth.orbitalCamera.GetComponent<GE_OrbitCamera>().enabled);
            Assert.Equal(new Vector3(5, 0, 6.5f), booth.tripod.transform.position);
            booth.PlaceBtn();
            // Placing the tripod swaps the view from the orbit camera to the tripod camera.
            Assert.True(tc.tripodCam.gameObject.activeSelf && !booth.orbitalCamera.gameObject.activeSelf);

            booth.TakePic();
            EngineLoop.Frame();
            Assert.True(booth.picsPanel.activeSelf);
            // After one frame the captured picture is 400 px wide, and the tripod camera's
            // targetTexture is cleared again.
            Assert.Equal(400, booth.picData.sprite.texture.width);
            Assert.Null(tc.tripodCam.targetTexture);

            booth.LeaveBooth();
            // Leaving the booth resumes the game, restores the main camera and hides the tripod.
            Assert.False(paused);
            Assert.True(booth.mainCam.gameObject.activeSelf && !booth.tripod.activeSelf);
        }

        private static DayNightCycle Sky(bool realTime, float progress)
        {
            var cycle = Window("Sky").AddComponent<DayNightCycle>();
            cycle.dayColor = Color.white;
            cycle.nightColor = Color.black;
            cycle.fogDayColor = Color.white;
            cycle.fogNightColor = Color.blue;
            // The day and night colours are white and black and the fog runs from white to blue.
            // Red channels can therefore be read directly as how far toward day the value is.
            cycle.skyMat = new Material();
            cycle.dayLight = Ui<Light>("Sun");
            // One minute per cycle lets the real-time test watch a full day pass within RunUntil's
            // limit.
            cycle.dayCycleMinutes = 1;
            cycle.IsRealTime = realTime;
            cycle.progress = progress;
            cycle.gameObject.SetActive(true);
            return cycle;
        }

        // Job 30: the time of day sets ambient light, fog, sun and sky.
        [Fact]
        public void DayNightCycleSetsLightAndFogForTheTimeOfDay()
        {
            var cycle = Sky(false, 0.5f);
            EngineLoop.Frame();
            // At progress 0.5 the ambient and fog red are 0.45, not the 0.5 that a straight
            // halfway blend would give. The sky material's _Blend does equal the progress.
            Assert.Equal(0.45f, RenderSettings.ambientLight.r, 3);
            Assert.Equal(0.45f, RenderSettings.fogColor.r, 3);
            Assert.Equal(0.54f, cycle.dayLight.intensity, 3);
            Assert.Equal(0.5f, cycle.skyMat.GetFloat("_Blend"));
        }

        [Fact]
        public void RealTimeDayTurnsBackToNightAfterItsCycle()
        {
            var cycle = Sky(true, 0f);
            EngineLoop.Frame();
            Assert.InRange(cycle.progress, 0f, 1f);
            // In real-time mode progress climbs past 1 inside RunUntil's limit of 2000, and a
            // further second brings it down again, so the day turns back toward night.
            Assert.True(EngineLoop.RunUntil(() => cycle.progress > 1f, 2000));
            float top = cycle.progress;
            EngineLoop.Run(1f);
            Assert.True(cycle.progress < top);

            Restart();
            // The cycle length is set to zero after activation but before the first frame, so the
            // per-frame update reaches the division-by-zero guard and logs its error.
            Sky(true, 0f).dayCycleMinutes = 0;
            EngineLoop.Frame();
            Assert.Contains("Error: [DayNightCycle] : can't delete by 0", Log);
        }

        // Job 30: the weather is set when the scene starts and follows the player's camera.
        [Fact]
        public void WeatherIsChosenOnStartAndFollowsTheCameraMode()
        {
            var weather = Ui<WeatherMakerScript>("WeatherMaker");
            weather.RainScript = Ui<WeatherMakerFallingParticleScript>("Rain");
            weather.HailScript = Ui<WeatherMakerFallingParticleScript>("Hail");
            weather.LightningScript = Ui<WeatherMakerThunderAndLightningScript>("Lightning");
            Ui<GameController>("GameController");
            var cam = Ui<Camera>("PlayerCamera");
            // The MainCamera tag is how this camera can be found as the player's camera.
            cam.tag = "MainCamera";
            Ui<WeatherController>("Weather");
            EngineLoop.Frame();

            // One frame at scene start sets a 6 s precipitation change. Intensity is zero exactly
            // when no precipitation type was chosen.
            Assert.Equal(6f, weather.PrecipitationChangeDuration);
            Assert.Equal(weather.CurrentPrecipitation == null, weather.PrecipitationIntensity == 0f);

            RpgData.IsCameraFixed = false;
            // No frame runs between the assignment and the check, so the weather camera must
            // change on the assignment itself.
            Assert.Same(cam, weather.Camera);
        }

        private static BuyableObjectsController HomeElements()
        {
            var go = Window("Buyables");
            var home = go.AddComponent<BuyableObjectsController>();
            // The queue holds every HomeItemType except chickens, in declaration order. Each
            // non-chicken field takes the next one, and Dequeue throws InvalidOperationException
            // if there are more such fields than values.
            var types = new Queue<HomeItemType>(Array.FindAll((HomeItemType[])Enum.GetValues(typeof(HomeItemType)), t => t != HomeItemType.ISLAND_CHICKENS));
            foreach (var f in typeof(BuyableObjectsController).GetFields())
            {
                if (f.FieldType != typeof(BuyableObjectsController.ElementToBuy)) continue;
                // nameKey is the field name plus "Name", which is why the build notice body ends
                // in "chickensName".
                var e = new BuyableObjectsController.ElementToBuy { nameKey = f.Name + "Name", model = Window(f.Name), trigger = Window(f.Name + "Trigger") };
                e.homeItemType = f.Name == "chickens" ? HomeItemType.ISLAND_CHICKENS : types.Dequeue();
                if (f.Name == "chickens")
                {
                    // Only the chickens element gets a construction timer object, because its
                    // build is the one the notification test waits on.
                    var timer = Ui<HomeElementTimer>("ChickensTimer");
                    timer.timer = Ui<TMPro.TextMeshPro>("ChickensTime");
                    e.constructionTimer = timer.gameObject;
                }
                f.SetValue(home, e);
            }
            go.SetActive(true);
            return home;
        }

        // Job 31: the reminder, the cub reminders and the build-finished notice are scheduled (logged off-device).
        [Fact]
        public void NotificationsAreBuiltAndScheduledWhenTheGameGoesToTheBackground()
        {
            CubSystem.Init(); // a new process loads the family from the save
            CubSystem.AddCub("Leo", true);
            // Building with 90 gives a notice scheduled a little under 01:30:00 ahead, as the
            // "01:29:5" check expects.
            RpgData.BuildHomeElement(HomeItemType.ISLAND_CHICKENS, 90);
            HomeElements();
            Ui<LocalNotificationController>("Reminder");
            var cubs = Ui<CubNotificatior>("CubNotifications");
            var buildings = Ui<BuyableNotificatior>("BuildNotifications");
            EngineLoop.Frame();
            // The reminder is scheduled on the first frame, three days ahead and then every three
            // days.
            Assert.Contains(Log, l => l.EndsWith("\"ReminderNotifTitleKey\" scheduled in 3.00:00:00, then every 3.00:00:00"));

            EngineLoop.Send(cubs.gameObject, "OnApplicationPause", true);
            EngineLoop.Send(buildings.gameObject, "OnApplicationPause", true);
            // Going to the background schedules the cub reminders: hunger in one day and then
            // daily, play in one day and then every twelve hours.
            Assert.Contains(Log, l => l.EndsWith("\"GeneralCubNameNotifKey GeneralCubHungryNotifKey\" scheduled in 1.00:00:00, then every 1.00:00:00"));
            Assert.Contains(Log, l => l.EndsWith("\"GeneralCubNameNotifKey GeneralCubPlayNotifKey\" scheduled in 1.00:00:00, then every 12:00:00"));
            Assert.Contains(Log, l => l.Contains("\"HomeElementUnlockedTitle\" scheduled in 01:29:5"));
            var built = Assert.Single(buildings.GetNotifications());
            Assert.Equal("HomeElementUnlockedDesc: chickensName", built.Body);
            // The build notice fires once, unlike the repeating cub and reminder notices.
            Assert.False(built.Repeating);

            // A second scene start and trip to the background schedule the same four notifications again, under the same ids.
            Ui<LocalNotificationController>("Reminder");
            EngineLoop.Frame();
            EngineLoop.Send(buildings.gameObject, "OnApplicationPause", true);
            EngineLoop.Send(cubs.gameObject, "OnApplicationPause", true);
            // Log keeps both rounds, so the count is 8. The fourth word of each "scheduled in"
            // line is its id, and only 4 distinct ids show that each notice reuses its id.
            var ids = Log.FindAll(l => l.Contains(" scheduled in ")).ConvertAll(l => l.Split(' ')[3]);
            Assert.Equal(8, ids.Count);
            Assert.Equal(4, new HashSet<string>(ids).Count);
        }

        [Fact]
        public void CubRemindersNeedACubAndSpeakOfManyCubs()
        {
            CubSystem.Init();
            var cubs = Ui<CubNotificatior>("CubNotifications");
            // With no cubs, no cub reminders are produced.
            Assert.Empty(cubs.GetNotifications());
            CubSystem.AddCub("Leo", true);
            CubSystem.AddCub("Mia", false);
            var list = cubs.GetNotifications();
            // Two cubs switch the titles to the plural "Cubs" keys. The play reminder then uses
            // the many-cubs description.
            Assert.Equal(new[] { "GeneralCubsNameNotifKey GeneralCubsHungryNotifKey", "GeneralCubsNameNotifKey GeneralCubsPlayNotifKey" }, list.ConvertAll(n => n.Title));
            Assert.Equal("ManyPlayNotifDescKey", list[1].Body);
        }

        // Job 25: the manager's 10 s check pays the periods that passed in real time since the saved check.
        [Fact]
        public void CoinPerkPaysThePeriodsPassedSinceItsSavedTime()
        {
            var bar = CoinsBar();
            Ui<PerksManager>("Perks");
            // Back-dating the saved time by 150 s with a 60 s period should pay two coins, leaving
            // 30 s toward the next one.
            PlayerPrefs.SetString("perk_last_time_coins", (NowMs() - 150000).ToString());
            Perk("coins", PerkController.PerkType.COINS, 60);

            EngineLoop.Run(9f);
            // Nothing is paid before the manager's first check at 10 s.
            Assert.Equal(0, RpgData.CoinsAmount);
            EngineLoop.Run(2f);

            Assert.Equal(2, RpgData.CoinsAmount);
            Assert.Equal("2", bar.CoinsLabel.text);
            Assert.True(bar.CoinIcon.IsTriggerSet("Highlight"));
            // The half period left over counts toward the next coin.
            Assert.InRange(long.Parse(PlayerPrefs.GetString("perk_last_time_coins")), NowMs() - 35000, NowMs() - 25000);
        }

        [Fact]
        public void MeatPerkAtTheCapPaysNothingAndANewPerkStartsCountingNow()
        {
            var bar = CoinsBar();
            Ui<PerksManager>("Perks");
            // Meat is filled to its cap first, so ten minutes of meat periods have no room to pay.
            RpgData.AddMeat(RpgData.MeatCountMax);
            long longAgo = NowMs() - 600000;
            PlayerPrefs.SetString("perk_last_time_meat", longAgo.ToString());
            Perk("meat", PerkController.PerkType.MEAT, 60);
            Perk("coins", PerkController.PerkType.COINS, 60);
            EngineLoop.Run(11f);

            Assert.Equal(15, RpgData.MeatCount);
            Assert.False(bar.MeatIcon.IsTriggerSet("Highlight"));
            // Even with nothing paid, the saved meat time moves forward, so the missed periods are
            // not stored up for later.
            Assert.True(long.Parse(PlayerPrefs.GetString("perk_last_time_meat")) > longAgo);
            Assert.Equal(0, RpgData.CoinsAmount);
            // The coin perk had no saved time, so it starts counting from now and pays nothing on
            // this check.
            Assert.InRange(long.Parse(PlayerPrefs.GetString("perk_last_time_coins")), NowMs() - 15000, NowMs());
        }
    }
}
