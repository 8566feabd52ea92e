/*
 * Exercises the cub features against hand-built scenes. Each test adds the components a scene
 * would hold, wires their fields, steps frames with EngineLoop and reads results back from
 * RpgData, CubSystem and the UI parts. BuildHome, FamilySpawner, BuildCubs and BuildCare each
 * assemble one scene's set, while Prefab and CubView fill the prefab assets that the game code
 * instantiates. CubSystem.Init runs in the constructor and again after each Restart in Relaunch,
 * so saved cubs are read anew, and several tests relaunch at the end to check that progress,
 * hunger and ids were saved. DropHam stands in for physics by setting the ham's private hit flag.
 */
using System.Linq;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>Jobs 12-14: buy a cub and breed, the family list and release, feed and play with a cub.</summary>
    public class CubTests : GameTest
    {
        public CubTests()
        {
            // Every test starts with CubSystem initialised; Relaunch repeats this after Restart.
            CubSystem.Init();
        }

        /// <summary>A relaunch; a new process also loads the saved cubs anew (CubDatabase's static constructor).</summary>
        private void Relaunch()
        {
            Restart();
            CubSystem.Init();
        }

        /// <summary>A prefab asset (or a part of one): no life cycle until it is instantiated.</summary>
        private static GameObject Prefab(string name, GameObject parent = null)
        {
            // Resources.Load returns the asset itself, so components added later go onto it and
            // every instance made from it carries them; SetParent nests one asset under another.
            var go = Resources.Load<GameObject>("CubTests/" + name);
            if (parent != null) go.transform.SetParent(parent.transform);
            return go;
        }

        /// <summary>The home island's family bar, cub purchase window with its sex toggles, love effect and notices.</summary>
        private BuyCubParentController BuildHome(out Toggle girl)
        {
            SpawnPlayer();
            new GameObject("FamilyBar").AddComponent<FamilyBarUIController>();
            new GameObject("HomeTutorial").AddComponent<HomeTutorialUIController>();
            Window<FindMateFirstUIController>("FindMateFirst");
            Window<ChildrenCountUIController>("ChildrenCount").RequiredLevelLabel = Ui<Text>("Level");
            Window<RateUsUIController>("RateUs").windowElements = new GameObject[0];
            Window<MakeLoveUIController>("MakeLove");
            var love = new GameObject("Love").AddComponent<MakeLoveController>();
            love.PreviewCamera = new GameObject("PreviewCamera");
            love.LoveParticleSystem = Ui<ParticleSystem>("Hearts");
            new GameObject("MasterData").AddComponent<MasterDataController>();

            var buy = Window<BuyCubParentController>("BuyCub");
            // This one Text is the buy window's NotEnoughMoney object and also shows the
            // missing-name message, as the second test reads it for both keys.
            var notice = Ui<Text>("Notice", buy.Root.transform).gameObject;
            notice.AddComponent<Localize>();
            buy.NotEnoughMoney = notice;
            buy.name = Ui<InputField>("Name", buy.Root.transform);
            buy.price = Ui<Text>("Price", buy.Root.transform);
            girl = null;
            // Two toggles on the buy window, with Boy on from the start, so a cub bought without a
            // click is a boy, as the second test checks.
            foreach (var sex in new[] { Sex.Boy, Sex.Girl })
            {
                var toggle = Ui<Image>(sex + "Toggle", buy.Root.transform).gameObject.AddComponent<Toggle>();
                toggle.isOn = sex == Sex.Boy;
                toggle.gameObject.AddComponent<BuyCubSexToggle>().sex = sex;
                if (sex == Sex.Girl) girl = toggle;
            }
            // Half a second lets the windows and the player run their first frames before the log
            // is cleared.
            EngineLoop.Run(0.5f);
            Log.Clear(); // the player's own setup is PlayerTests' part
            return buy;
        }

        /// <summary>A game scene's family spawner, its markers (x = the tag's length) and its mate and cub prefabs.</summary>
        private static void FamilySpawner()
        {
            foreach (var tag in new[] { "CubsPos", "MateFoundPos", "MateNotFoundPos" })
            {
                var marker = new GameObject(tag).AddComponent<PositionMarker>();
                marker.Tag = tag;
                // So CubsPos sits at x 7, MateFoundPos at 12 and MateNotFoundPos at 15; the tests
                // read these values back from the spawned cub and mate.
                marker.transform.position = new Vector3(tag.Length, 0, 0);
            }
            var spawner = new GameObject("FamilySpawner").AddComponent<GameFamilySpawner>();
            spawner.MatePrefab = Prefab("Mate");
            // This trigger is what the second test fires with the player's collider.
            spawner.MatePrefab.AddComponent<FindMateTrigger>();
            spawner.CubPrefab = Prefab("Cub");
            spawner.CubPrefab.AddComponent<CubIdHolder>();
            // The cub prefab gets the stats, animation, movement, life and AI parts that a spawned
            // cub runs.
            foreach (var part in new[] { typeof(Stats), typeof(Animator), typeof(AnimalBehaviorTest), typeof(AnimalMotor), typeof(LiveSystem), typeof(CharacterController), typeof(CubSkinChanger), typeof(PetAi) })
                spawner.CubPrefab.AddComponent(part);
            spawner.CubPrefab.GetComponent<CubSkinChanger>().MeshRenderer = spawner.CubPrefab.AddComponent<SkinnedMeshRenderer>();
            Prefab("CubName", spawner.CubPrefab).AddComponent<TextMesh>();
            // One frame so the spawner's start-up runs and the mate and cubs are placed.
            EngineLoop.Frame();
        }

        [Fact]
        public void BreedButtonBuysANamedCubWithLoveAndTheFamilyJoinsTheHunt()
        {
            // With FindMate already set, the find-mate window is skipped; 800 coins cover the
            // first cub at 500.
            RpgData.FindMate = true;
            RpgData.AddCoins(800);
            var buy = BuildHome(out var girl);
            Assert.Equal("500", buy.price.text);

            FamilyBarUIController.Instance.OnBreedBtnAction();
            EngineLoop.Frame();
            Assert.True(buy.Root.activeSelf);
            // Clicking the Girl toggle makes the cub about to be bought a girl.
            girl.OnPointerClick(null);
            Assert.False(buy.IsBoy);
            buy.name.text = "Kira";
            buy.BuyCub();

            Assert.False(buy.Root.activeSelf);
            // 800 - 500 leaves 300 coins, and the next cub is priced at 1000.
            Assert.Equal(300, RpgData.CoinsAmount);
            Assert.Equal("1000", buy.price.text);
            Assert.Equal(1, RpgData.TotalCubsRised);
            Assert.True(MakeLoveUIController.Instance.Root.activeSelf);
            // Three seconds in the love scene turn its preview camera on; the bounded wait for the
            // rate-us window then finds the love scene over and its window closed.
            EngineLoop.Run(3f);
            Assert.True(MakeLoveController.Instance.PreviewCamera.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => RateUsUIController.Instance.Root.activeSelf, 600));
            Assert.False(MakeLoveController.Instance.IsMakingLove);
            Assert.False(MakeLoveUIController.Instance.Root.activeSelf);

            // The next launch, on the start island: the mate and the girl cub hunt with the player.
            Relaunch();
            SpawnPlayer();
            FamilySpawner();

            var cub = Object.FindObjectOfType<CubIdHolder>();
            // CubsPos has 7 letters, so its marker is at x 7 and the cub stands at 7.5 with z 0.5.
            // Scale 0.6 is that of a cub without progress, against 1 for the grown cub in the
            // family-list test.
            Assert.Equal(new Vector3(7.5f, 0, 0.5f), cub.transform.position);
            Assert.Equal("Kira", cub.GetComponentInChildren<TextMesh>().text);
            Assert.Equal(0.6f, cub.transform.localScale.x, 3);
            Assert.False(CubSystem.GetCubeById(int.Parse(cub.Id)).isBoy);
            // MateFoundPos has 12 letters: with FindMate saved, the mate spawns at the found
            // marker.
            Assert.Equal(12f, GameObject.Find("Mate(Clone)").transform.position.x);
            EngineLoop.Frame();                                     // the cub's first FixedUpdate follows its Start
            NoErrors();
        }

        [Fact]
        public void BuyingACubNeedsAMateANameTheCoinsAndForASecondCubTheLevel()
        {
            var buy = BuildHome(out _);
            var notice = buy.NotEnoughMoney.GetComponent<Text>();
            FamilyBarUIController.Instance.OnBreedBtnAction();
            // Without a mate, the breed button opens FindMateFirst instead of the buy window.
            Assert.True(FindMateFirstUIController.I.Root.activeSelf);
            Assert.False(buy.Root.activeSelf);

            // The player walks to the mate waiting at its marker: found, it comes back there with the family.
            FamilySpawner();
            var mate = GameObject.Find("Mate(Clone)");
            // The trigger is sent by hand with the player's collider, standing in for physics on
            // contact.
            EngineLoop.Send(mate, "OnTriggerEnter", RpgPlayerController.Instance.GetComponent<Collider>());
            EngineLoop.Frame();
            Assert.True(RpgData.FindMate);
            Assert.Contains(Log, l => l.Contains("Tapjoy event: Desert / find_mate = 1"));
            // The found mate's object is destroyed, and Unity's bool conversion of a destroyed
            // object is false. A new Mate(Clone) appears at 15, where the MateNotFoundPos marker
            // is.
            Assert.False(mate);
            Assert.Equal(15f, GameObject.Find("Mate(Clone)").transform.position.x);
            RpgData.AddCoins(400);
            FamilyBarUIController.Instance.OnBreedBtnAction();
            EngineLoop.Frame();
            buy.name.text = "Kira";
            buy.BuyCub();
            // 400 coins are below the 500 price: the notice shows NoMoneyKey and nothing is spent.
            Assert.Equal(BuyCubParentController.NoMoneyKey, notice.text);
            Assert.Equal(400, RpgData.CoinsAmount);
            RpgData.AddCoins(100);
            buy.name.text = "";
            // 500 coins but an empty name: the notice shows NoNameKey and no cub is made.
            buy.BuyCub();
            Assert.Equal(BuyCubParentController.NoNameKey, notice.text);
            Assert.Empty(CubSystem.GetCubIds());

            buy.name.text = "Kira";
            buy.BuyCub();
            // 500 - 500 leaves 0 coins, and the single cub gets id 0.
            Assert.Equal(0, RpgData.CoinsAmount);
            Assert.Single(CubSystem.GetCubIds());
            Assert.True(CubSystem.GetCubeById(0).isBoy); // the Boy toggle, on as the window opened

            // A second cub waits for the player's level.
            FamilyBarUIController.Instance.OnBreedBtnAction();
            // A second cub needs level 15, shown in the ChildrenCount window, while the buy window
            // stays shut.
            Assert.True(ChildrenCountUIController.I.Root.activeSelf);
            Assert.Equal("15", ChildrenCountUIController.I.RequiredLevelLabel.text);
            Assert.False(buy.Root.activeSelf);
            NoErrors();
        }

        /// <summary>The parts of a cub's row (FamilyItemView or a subclass): name, sex sign, bars, release button.</summary>
        private static T CubView<T>(GameObject row, System.Func<string, GameObject, GameObject> part) where T : FamilyItemView
        {
            row.AddComponent<RectTransform>();
            var view = row.AddComponent<T>();
            view.memberName = part("Name", row).AddComponent<Text>();
            view.rootProgress = part("Progress", row);
            // Each bar is a child of rootProgress with its own fill Image, so hiding rootProgress
            // hides all four, as a grown cub's row does.
            ProgressBarGradient Bar(string name)
            {
                var bar = part(name, view.rootProgress).AddComponent<ProgressBarGradient>();
                bar.progressBar = part(name + "Fill", bar.gameObject).AddComponent<Image>();
                return bar;
            }
            view.generalProgressBar = Bar("General");
            view.hungerBar = Bar("Hunger");
            view.happinessBar = Bar("Joy");
            view.healthBar = Bar("Health");
            view.ReleaseBtn = part("Release", row).AddComponent<Button>();
            view.cubSexController = part("Sex", row).AddComponent<CubSexController>();
            view.cubSexController.gameObject.AddComponent<Image>();
            // The sex sign shows one of these two sprites; the family test reads the sprite name
            // Boy.
            view.cubSexController.boy = Resources.Load<Sprite>("UI/Boy");
            view.cubSexController.girl = Resources.Load<Sprite>("UI/Girl");
            return view;
        }

        /// <summary>
        /// A plain scene object, used where the row is itself in the scene rather than a prefab
        /// asset.
        /// </summary>
        private static GameObject Part(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        /// <summary>The home island's cubs: CubesManager, CubesCreator and its cub prefab, the cub count.</summary>
        private static CubesCreator BuildCubs()
        {
            new GameObject("CubesManager").AddComponent<CubesManager>();
            new GameObject("MasterData").AddComponent<MasterDataController>();
            var creator = new GameObject("CubesCreator").AddComponent<CubesCreator>();
            creator.spawnPoint = new GameObject("CubsSpawn").transform;
            creator.CubPrefab = Prefab("HomeCub");
            creator.CubPrefab.AddComponent<Stats>();
            creator.CubPrefab.AddComponent<CubIdHolder>();
            creator.CubPrefab.AddComponent<CubController>();
            return creator;
        }

        private static CubIdHolder[] SceneCubs()
        {
            // Id is a string, so this is text order, which matches numeric order for the
            // single-digit ids used here.
            return Object.FindObjectsOfType<CubIdHolder>().OrderBy(c => c.Id).ToArray();
        }

        [Fact]
        public void FamilyListShowsTheCubsMakesOneCurrentAndReleasesAGrownOne()
        {
            // Kira gets id 0 and Rex id 1, the ids used by the progress key and by the later
            // assertions.
            CubSystem.AddCub("Kira", false);
            CubSystem.AddCub("Rex", true);
            RpgDataUtils.SetFloat("velnotia_cub_0_progress", 1f); // Kira, cared for until grown
            // The relaunch makes the cubs be loaded with Kira's saved progress of 1.
            Relaunch();
            BuildCubs();
            var details = Window<CubDetailsUIController>("CubDetails");
            details.GrownCubButton = new GameObject("Grown");
            var family = new GameObject("FamilyList");
            // The list stays inactive while its fields are wired and is then turned on, so its
            // start-up code finds them set.
            family.SetActive(false);
            var list = family.AddComponent<FamilyListController>();
            list.list = Ui<ContentSizeFitter>("Content", family.transform);
            list.viewPrefab = Prefab("FamilyItem");
            // The row's parts are assets nested under the FamilyItem asset, so each row
            // instantiated from it has them.
            CubView<FamilyItemView>(list.viewPrefab, (name, parent) => Prefab("FamilyItem" + name, parent));
            family.SetActive(true);
            EngineLoop.Frame();

            FamilyItemView[] Rows() { return list.list.GetComponentsInChildren<FamilyItemView>(); }
            Assert.Equal(new[] { "Kira", "Rex" }, Rows().Select(r => r.memberName.text));
            // Kira is grown (progress 1): her release button shows and her bars are hidden. Rex is
            // new, so he has no release button, hunger 0.5 and scale 0.6 against Kira's 1.
            Assert.True(Rows()[0].ReleaseBtn.gameObject.activeSelf);
            Assert.False(Rows()[0].rootProgress.activeSelf);
            Assert.False(Rows()[1].ReleaseBtn.gameObject.activeSelf);
            Assert.Equal("Boy", Rows()[1].cubSexController.GetComponent<Image>().sprite.name);
            Assert.Equal(0.5f, Rows()[1].hungerBar.progress, 2);
            Assert.Equal(new[] { 1f, 0.6f }, SceneCubs().Select(c => c.transform.localScale.x));

            // Choosing Rex makes id 1 current and opens the details window; its grown-cub button
            // stays off because Rex has not grown.
            Rows()[1].SetCurrentMemberId();
            Assert.Equal(1, CubSystem.CurrentCubId);
            Assert.True(details.Root.activeSelf);
            Assert.False(details.GrownCubButton.activeSelf);

            // A cub added through CubSystem reaches both the open list and the scene without
            // another frame.
            CubSystem.AddCub("Tia", false); // bought in the purchase window
            Assert.Equal(new[] { "Kira", "Rex", "Tia" }, Rows().Select(r => r.memberName.text));
            Assert.Equal(3, SceneCubs().Length);
            Assert.Equal(1, RpgData.TotalCubsRised);

            // Releasing Kira removes her row and her scene cub. The others keep ids 1 and 2 rather
            // than being renumbered, and that survives a relaunch.
            Rows()[0].ReleaseCurrentCub();
            EngineLoop.Frame();
            Assert.Equal(new[] { "Rex", "Tia" }, Rows().Select(r => r.memberName.text));
            Assert.Equal(new[] { "1", "2" }, SceneCubs().Select(c => c.Id));
            Assert.Equal(1, RpgData.TotalCubsReleased);
            NoErrors();
            Relaunch();
            Assert.Equal(new[] { 1, 2 }, CubSystem.GetCubIds());
        }

        /// <summary>The home island's care scene: the cub, the meat and its ham, the feed and play cameras, the joy
        /// controller and the current cub's panel with its timers.</summary>
        private GameObject _feedCamera, _joyCamera;

        /// <summary>
        /// Both camera objects are left inactive, so a test turns one on to start feeding or
        /// petting.
        /// </summary>
        private CurrentCubViewTimers BuildCare()
        {
            BuildCubs();
            var camera = Ui<Camera>("Camera");
            // The tag lets Camera.main find this camera.
            camera.tag = "MainCamera";
            var feed = new GameObject("Feed").AddComponent<FeedController>();
            feed.RootMeat = new GameObject("Meat");
            feed.positionOfHam = new GameObject("HamPlace").transform;
            feed.positionOfHam.SetParent(feed.RootMeat.transform);
            feed.counter = Ui<Text>("MeatCount", feed.RootMeat.transform);
            feed.HamInstnce = Prefab("Ham");
            // A missed ham returns after 1 second; the tests run 1.5 seconds to see it back.
            feed.HamInstnce.AddComponent<HamController>().timeToComeBack = 1f;
            Window<CubInteractionUIController>("CubInteraction").HappinessBar = Ui<ProgressBar>("SessionBar");
            Window<OutOfFoodUIController>("OutOfFood");
            new GameObject("Joy").AddComponent<JoyController>();
            foreach (var name in new[] { "FeedCamera", "JoyCamera" })
            {
                var go = new GameObject(name);
                go.SetActive(false);
                if (name == "FeedCamera") _feedCamera = go; else _joyCamera = go;
                var fly = name == "FeedCamera" ? (FlyingCamera)go.AddComponent<FeedCameraController>() : go.AddComponent<HappinessInteractionCameraController>();
                // Start and finish are the same transform, so neither flying camera moves
                // anywhere.
                fly.start = fly.finish = camera.transform;
                var particles = new GameObject(name + "Particles");
                particles.SetActive(false);
                if (fly is FeedCameraController f) f.particles = particles;
                else ((HappinessInteractionCameraController)fly).particles = particles;
            }
            var panel = new GameObject("CurrentCub");
            // Wired while inactive and then activated, as with the family list.
            panel.SetActive(false);
            var view = CubView<CurrentCubViewTimers>(panel, Part);
            view.hungerTimer = Ui<UITimer>("HungerTimer", panel.transform);
            view.joyTimer = Ui<UITimer>("JoyTimer", panel.transform);
            view.healthTimer = Ui<UITimer>("HealthTimer", panel.transform);
            panel.SetActive(true);
            EngineLoop.Frame();
            return view;
        }

        private static HamController Ham()
        {
            // Null once the ham is gone, for instance when no meat is left; SingleOrDefault throws
            // if two hams exist.
            return Object.FindObjectsOfType<HamController>().SingleOrDefault();
        }

        /// <summary>Physics is plain (a ray hits nothing): the touch ray meeting the cub on the Cubs layer is set here.</summary>
        private static void DropHam(HamController ham, bool onCub)
        {
            // The drag follows the pointer to (300, 200), which moves the ham away from its start.
            Input.mousePosition = new Vector3(300, 200, 0);
            ham.OnDrag();
            // Set between OnDrag and OnUp, at the point where the ray test would have recorded
            // whether the ham is over the cub.
            typeof(HamController).GetField("_isCanEat", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ham, onCub);
            ham.OnUp();
        }

        [Fact]
        public void HamFeedsTheCurrentCubPettingPlaysOnceAndTheTimersCountDown()
        {
            CubSystem.AddCub("Kira", false);
            RpgData.AddMeat(2);
            var view = BuildCare();
            var cub = CubSystem.GetCubeById(0);

            _feedCamera.SetActive(true);
            EngineLoop.Frame();
            Assert.Equal("2", FeedController.Instance.counter.text);
            // Feeding one of two meats leaves 1, raises hunger from 0.5 to 0.75 and overall
            // progress to 0.025; a new ham stays ready for the remaining meat.
            DropHam(Ham(), true);
            EngineLoop.Frame();
            Assert.Equal(1, RpgData.MeatCount);
            Assert.Equal("1", FeedController.Instance.counter.text);
            Assert.Equal(0.75f, cub.hungerLevel, 2);
            Assert.Equal(0.75f, view.hungerBar.progress, 2);
            Assert.Equal(0.025f, view.generalProgressBar.progress, 3);
            Assert.NotNull(Ham());
            // The hunger timer then reads just under 18 hours.
            Assert.StartsWith("17:59:", view.hungerTimer.GetComponent<Text>().text);

            _feedCamera.SetActive(false);
            FeedController.Instance.RootMeat.SetActive(false);
            _joyCamera.SetActive(true);
            // A held touch while the joy camera is on counts as petting.
            Input.SetTouches(new Touch());
            EngineLoop.Run(2.5f);
            Assert.True(GameObject.Find("JoyCameraParticles").activeSelf);
            Assert.Equal(1f, view.happinessBar.progress, 2);
            // Petting raises happiness to 1 and progress by 0.05, from 0.025 to 0.075; the joy and
            // health timers read just under 12 and 24 hours.
            Assert.Equal(0.075f, cub.progress, 3);
            Assert.StartsWith("11:59:", view.joyTimer.GetComponent<Text>().text);
            Assert.StartsWith("23:59:", view.healthTimer.GetComponent<Text>().text);
            EngineLoop.Run(1f);
            // A further second of touching leaves progress at 0.075, so petting pays out once.
            Assert.Equal(0.075f, cub.progress, 3);
            Input.SetTouches();
            NoErrors();

            Relaunch();
            // Progress and hunger come back from storage after the relaunch.
            Assert.Equal(0.075f, CubSystem.GetCubeById(0).progress, 3);
            Assert.Equal(0.75f, CubSystem.GetCubeById(0).hungerLevel, 2);
        }

        [Fact]
        public void AMissedHamComesBackAndNoMeatOpensTheFoodOffer()
        {
            CubSystem.AddCub("Kira", false);
            RpgData.AddMeat(1);
            BuildCare();
            _feedCamera.SetActive(true);
            EngineLoop.Frame();
            var ham = Ham();
            var start = ham.transform.position;
            DropHam(ham, false);
            // The missed ham was dragged away. After 1.5 s, past its 1 s return time, it is back
            // where it started, with the meat count and the new cub's hunger of 0.5 unchanged.
            Assert.NotEqual(start, ham.transform.position);
            EngineLoop.Run(1.5f);
            Assert.Equal(start, ham.transform.position);
            Assert.Equal(1, RpgData.MeatCount);
            Assert.Equal(0.5f, CubSystem.GetCubeById(0).hungerLevel, 2);

            DropHam(ham, true);
            EngineLoop.Frame();
            // With the last meat eaten, no ham is left and the counter reads 0.
            Assert.Null(Ham());
            Assert.Equal("0", FeedController.Instance.counter.text);
            FeedController.Instance.ShowHint("NoMeat"); // the empty meat slot's button
            Assert.True(OutOfFoodUIController.I.Root.activeSelf);
            NoErrors();

            // A ham in a scene without cubs comes back as well.
            Restart();
            // After Restart the ham sits alone at the origin, and it still returns there with no
            // cub or feed controller in the scene.
            ham = Ui<HamController>("Ham");
            ham.timeToComeBack = 1f;
            EngineLoop.Frame();
            DropHam(ham, false);
            EngineLoop.Run(1.5f);
            Assert.Equal(Vector3.zero, ham.transform.position);
            NoErrors();
        }
    }
}
