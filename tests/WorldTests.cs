/*
 * Tests open-world mechanics by building small scenes from bare GameObjects and driving them
 * through the test game loop: frames, timed runs, sent trigger and animation messages, and set
 * input axes. The mechanics are chest loot and pickup, the hold-to-act button, cubs following and
 * fighting, wave spawners, delayed spawners, saved weapon choice, travel triggers and the pause
 * menu. Player builds the player's animal with the family point cubs follow. Make and Animal
 * create components on named objects, often inactive, so fields are set before the components
 * start. Tests that check saved state call Restart and rebuild the scene.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

namespace Velnotia.Tests
{
    public class WorldTests : GameTest
    {
        /// <summary>A game scene with the player's animal, whose family point the cubs follow.</summary>
        private static GameObject Player()
        {
            // Hubs come first, since the player animal is built into a scene that needs them.
            Hubs();
            var p = AnimalPlayer();
            var family = Ui<FamilyPointStats>("FamilyPoint", p.transform);
            // The cubs follow this family point, a child of the player.
            p.GetComponent<RpgPlayerController>().FamilyPoint = family;
            p.SetActive(true);
            return p;
        }

        private static T Make<T>(string name, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            // Passing active false creates the object inactive. Fields can then be set before the
            // component's Awake and OnEnable run on activation.
            go.SetActive(active);
            return go.AddComponent<T>();
        }

        [Fact]
        public void ChestOpensOnceDropsItsCoinsAndThePlayerPicksThemUp()
        {
            var player = Player();
            // The ground is a Terrain with a collider and the "Terrain" tag. Loot drops are placed
            // onto it, and the last part of the test removes it.
            new GameObject("Ground", typeof(Terrain), typeof(BoxCollider)) { tag = "Terrain" };
            var coin = Resources.Load<GameObject>("Prefabs/Coin");
            // The loaded coin prefab gets a collider, a coins Collectible and a TextMesh label
            // before the dropper clones it.
            coin.AddComponent<CapsuleCollider>();
            coin.AddComponent<Collectible>().type = Collectible.CollectibleType.COINS;
            new GameObject("Label", typeof(TextMesh)).transform.SetParent(coin.transform);
            var chest = Make<ChestOpener>("Chest", false);
            chest.animator = chest.gameObject.AddComponent<Animator>();
            chest.gameObject.AddComponent<LootDropper>().lootItems = new[]
            {
                new LootDropper.LootItem { lootPrefabs = new[] { coin }, chance = 100, minAmount = 5, maxAmount = 10 }
            };
            chest.gameObject.SetActive(true);
            chest.transform.position = new Vector3(10, 0, 10);

            EngineLoop.Send(chest.gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            // The second enter must not open the chest again. It stays opened with the HasOpened
            // trigger set, and only one coin pile drops.
            EngineLoop.Send(chest.gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            Assert.True(chest._isOpened);
            Assert.True(chest.animator.IsTriggerSet("HasOpened"));
            // The drop comes a little after opening, so 1.1 seconds are run before counting
            // collectibles.
            EngineLoop.Run(1.1f);
            var dropped = UnityEngine.Object.FindObjectsOfType<Collectible>();
            var loot = Assert.Single(dropped);
            Assert.InRange(loot.amount, 5, 9);
            Assert.Equal(loot.amount + " Coins", loot.GetComponentInChildren<TextMesh>().text);
            // The chest is at x = 10, and the pile lands within 2.5 of it on x, from 7.5 to 12.5.
            Assert.InRange(loot.transform.position.x, 7.5f, 12.5f);

            // Pickup works only after the throw ends: the collider is enabled again and
            // ThrowSimulation is removed.
            Assert.True(EngineLoop.RunUntil(() => loot.GetComponent<Collider>().enabled && loot.GetComponent<ThrowSimulation>() == null));
            EngineLoop.Send(loot.gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            EngineLoop.Frame();
            // Picking up removes the pile and adds all its coins, the first coins in this save.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Collectible>());
            Assert.Equal(loot.amount, RpgData.CoinsAmount);

            // With no ground under the chest the dropper gives up after its tries; it drops nothing.
            UnityEngine.Object.Destroy(GameObject.Find("Ground"));
            // With no ground under it, DropLoot retries and then stops. Wait(10000) fails the test
            // if the run hangs past ten seconds.
            chest.GetComponent<LootDropper>().DropLoot();
            Assert.True(System.Threading.Tasks.Task.Run(() => EngineLoop.Run(1.1f)).Wait(10000));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Collectible>());
        }

        [Fact]
        public void HoldingTheActionButtonFillsTheBarAndRunsTheTriggersAction()
        {
            var player = Player().GetComponent<Collider>();
            // The button starts inactive so its fields are set before it starts. Its Button must
            // get an EventTrigger, which the test reads to send pointer events.
            var ui = Make<ActionButton>("ActionButton", false);
            ui.button = Make<Button>("Button");
            new GameObject("Label", typeof(Text)).transform.SetParent(ui.button.transform);
            ui.progressBar = new GameObject("ProgressBar");
            ui.bar = Make<Image>("Bar");
            ui.gameObject.SetActive(true);
            var trigger = Make<ActionTrigger>("Den", false);
            trigger.actionName = "Sleep";
            trigger.takesTime = true;
            // The action needs 2 seconds of holding, so after 1 second the bar is about half
            // filled, between 0.4 and 0.6.
            trigger.timeRequired = 2;
            int acted = 0;
            trigger.triggerAction = new UnityEngine.Events.UnityEvent();
            trigger.triggerAction.AddListener(() => acted++);
            trigger.gameObject.SetActive(true);
            var events = (IPointerDownHandler)ui.button.GetComponent<EventTrigger>();
            var data = new PointerEventData(null);

            // Entering the trigger shows the button labelled with the trigger's actionName.
            EngineLoop.Send(trigger.gameObject, "OnTriggerEnter", player);
            Assert.True(ui.button.gameObject.activeSelf);
            Assert.Equal("Sleep", ui.button.GetComponentInChildren<Text>().text);
            events.OnPointerDown(data);
            EngineLoop.Run(1);
            Assert.True(ui.progressBar.activeSelf);
            Assert.InRange(ui.bar.rectTransform.localScale.x, 0.4f, 0.6f);
            ((IPointerUpHandler)events).OnPointerUp(data);   // released early: nothing happens
            // The bar hides after the early release, and 2 more seconds without holding never fire
            // the action.
            EngineLoop.Run(2);
            Assert.Equal(0, acted);
            Assert.False(ui.progressBar.activeSelf);

            events.OnPointerDown(data);
            // 2.1 seconds cover the 2 required. The action fires once and the button hides.
            EngineLoop.Run(2.1f);
            Assert.Equal(1, acted);
            Assert.False(ui.button.gameObject.activeSelf);

            EngineLoop.Send(trigger.gameObject, "OnTriggerEnter", player);
            EngineLoop.Send(trigger.gameObject, "OnTriggerExit", player);
            Assert.False(ui.button.gameObject.activeSelf);
            // Leaving clears the static current trigger. The button stays hidden because the
            // action has already run.
            Assert.Null(ActionTrigger.CurrentTrigger);
        }

        /// <summary>An animal as its prefab holds it, not yet active.</summary>
        private static T Animal<T>(string name, Vector3 at) where T : MonoBehaviour
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = at;
            go.AddComponent<Stats>().name = name;
            go.AddComponent<Animator>();
            // Each animal gets the components its AI reads: Stats, Animator, behaviour, motor,
            // LiveSystem and a CharacterController to move with.
            go.AddComponent<AnimalBehaviorTest>();
            go.AddComponent<AnimalMotor>();
            go.AddComponent<LiveSystem>();
            go.AddComponent<CharacterController>();
            return go.AddComponent<T>();
        }

        [Fact]
        public void CubFollowsOnceAMateIsFoundFightsThePlayersTargetAndEatsWithThePlayer()
        {
            var player = Player().GetComponent<RpgPlayerController>();
            // The cub starts at x = 30 and stays there until a mate is found.
            var cub = Animal<PetAi>("Cub", new Vector3(30, 0, 0));
            cub.gameObject.SetActive(true);
            var cubAnim = cub.GetComponent<Animator>();
            EngineLoop.Run(1);
            Assert.Equal(30f, cub.transform.position.x);           // frozen: no mate yet

            RpgData.FindMate = true;
            player.RPGSYS.IsRunning = true;                         // the player runs: the cub heads
            Input.SetAxis("Vertical", 1);                           // for the family point
            EngineLoop.Run(1);
            // 30 − 8.8 = 21.2 after one second, inside 19 to 23.
            Assert.InRange(cub.transform.position.x, 19f, 23f);    // 8.8 a second while catching up
            Assert.True(cubAnim.IsTriggerSet("StartRun"));
            // Once close to the family point, the cub slows to the small-range chasing speed,
            // within 300 seconds of loop time. It then stays within 14 of the player.
            Assert.True(EngineLoop.RunUntil(() => cub.GetComponent<Stats>().runSpeed == PetAi.CHASING_SPEED_SMALL_RANGE, 300));
            Assert.InRange(Vector3.Distance(cub.transform.position, player.transform.position), 0f, 14f);

            player.RPGSYS.IsRunning = false;                        // the player stops: the cub comes
            Input.SetAxis("Vertical", 0);                           // to the player's side
            Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(cub.transform.position, player.transform.position) < 2f, 300));

            // The damage label prefab needs a TextMeshPro for hit numbers. It is added only once,
            // since the prefab is shared across tests.
            if (PrefabManager.DamageLabel.GetComponent<TMPro.TextMeshPro>() == null) PrefabManager.DamageLabel.AddComponent<TMPro.TextMeshPro>();
            var wolf = Animal<MobAi>("Wolf", new Vector3(1, 0, 1));
            wolf.AutoTrack = false;
            // 15 health and a cub bite of 10: the player's bite must take at least 5 for the wolf
            // to die after the cub's bite.
            wolf.GetComponent<Stats>().maxHealth = 15;
            wolf.gameObject.SetActive(true);
            EngineLoop.Frame();
            EngineLoop.Send(player.gameObject, "OnAttack", 1f);    // the player's bite lands
            // Health after the player's bite, which the cub's 10-point bite is measured from.
            int health = wolf.LS.CurrentHealth;
            Assert.True(EngineLoop.RunUntil(() => cubAnim.IsTriggerSet("StartAttack"), 300));
            // Both clips get a length of 1 second, so "still playing" and "over" are decided by
            // the 1-second runs below.
            AudioConfig.GetSoundByName("attack").clip.length = AudioConfig.GetSoundByName("hero_die").clip.length = 1;
            // True if any AudioSource on the AudioManager has that named clip and is playing.
            Func<string, bool> playing = clip => System.Linq.Enumerable.Any(UnityEngine.Object.FindObjectOfType<AudioManager>()
                .GetComponents<AudioSource>(), s => s.clip == AudioConfig.GetSoundByName(clip).clip && s.isPlaying);
            EngineLoop.Send(cub.gameObject, "OnAttack");            // the cub's bite lands
            // Health never goes below 0: for example 8 − 10 gives 0.
            Assert.Equal(Math.Max(0, health - 10), (int)wolf.LS.CurrentHealth);
            Assert.True(wolf.LS.isDead());
            Assert.True(playing("attack"));

            player.Eat();                                           // while the cub's bite still plays
            EngineLoop.Frame();
            EngineLoop.Run(1);
            // Eating twice across a second of loop time is needed before the cub takes up eating.
            player.Eat();
            EngineLoop.Frame();
            Assert.True(cubAnim.IsTriggerSet("StartEating"));

            // A blood spawner is added before the cub is hurt, so its death has blood prefabs to
            // use.
            cub.gameObject.AddComponent<BloodSpawner>().bloodPrefs = new[] { new GameObject("Blood") };
            EngineLoop.Run(1.1f);                                   // the wolf's death cry is over
            // Taking all its current health kills the cub. Its death sound must play once the
            // earlier sounds are over.
            cub.GetComponent<LiveSystem>().decHealth(cub.GetComponent<LiveSystem>().CurrentHealth);
            Assert.True(playing("hero_die"));
        }

        [Fact]
        public void WaveSpawnerKeepsItsMobsOutUntilThePoolIsKilledThenTheWaveIsCleared()
        {
            var player = Player().GetComponent<Collider>();
            var ground = new GameObject("Ground", typeof(Terrain), typeof(BoxCollider)) { tag = "Terrain" }.GetComponent<Collider>();
            // The loaded mob prefab gets Stats with 10 health and a LiveSystem, so one
            // decHealth(10) kills a mob.
            var mob = Resources.Load<GameObject>("Prefabs/WaveMob");
            mob.AddComponent<Stats>().maxHealth = 10;
            mob.AddComponent<LiveSystem>();
            bool cleared = false;
            var onCleared = new UnityEngine.Events.UnityEvent();
            onCleared.AddListener(() => cleared = true);
            WaveSpawner Wave(string name, int mobCount)
            {
                var spawner = Make<WaveSpawner>(name, false);
                spawner.mobPrefab = mob;
                spawner.mobCount = mobCount;
                // Three mobs in the pool, at most 2 alive at once, and a refill 1 second after a
                // kill.
                spawner.activeMobs = 2;
                spawner.spawnDelay = 1;
                // -1 as the mask includes every layer for the ground test.
                spawner.mask = -1;
                // Both waves share this event, so cleared is reset before the second one.
                spawner.OnWaveCleared = onCleared;
                spawner.gameObject.SetActive(true);
                // One frame lets the spawner start before the player enters.
                EngineLoop.Frame();
                return spawner;
            }
            var wave = Wave("Wave", 3);
            // Counts live clones of the wave mob by their "(Clone)" name and health above 0.
            Func<LiveSystem[]> alive = () => System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(
                UnityEngine.Object.FindObjectsOfType<LiveSystem>(), l => l.name == "WaveMob(Clone)" && l.CurrentHealth > 0));
            Assert.Empty(alive());

            EngineLoop.Send(wave.gameObject, "OnTriggerEnter", player);
            Assert.Equal(2, alive().Length);
            // Mobs are placed 0.1 above the ground surface, checked to 3 decimals.
            Assert.Equal(0.1f, alive()[0].transform.position.y, 3);
            alive()[0].decHealth(10);
            Assert.Single(alive());
            EngineLoop.Run(1.1f);
            // After the 1-second delay, the third and last mob of the pool comes out, back to 2
            // alive.
            Assert.Equal(2, alive().Length);
            foreach (var l in alive()) l.decHealth(10);
            // All 3 pool mobs are dead, so the wave reports cleared.
            Assert.True(cleared);

            // A second wave entered while the ground is off: its mobs come out once the ground is there.
            ground.enabled = false;
            // With the ground collider off, no spawn spot is found, so the entered wave has no
            // mobs yet.
            cleared = false;
            var second = Wave("Wave2", 2);
            EngineLoop.Send(second.gameObject, "OnTriggerEnter", player);
            Assert.Empty(alive());
            ground.enabled = true;
            // Once the ground is back, both mobs of the second wave come out within the delay.
            EngineLoop.Run(1.1f);
            Assert.Equal(2, alive().Length);
            foreach (var l in alive()) l.decHealth(10);
            Assert.True(cleared);
        }

        [Fact]
        public void SpawnerManagerHoldsItsSpawnersUntilActivatedThenTheySpawnTheirItems()
        {
            var tree = Resources.Load<GameObject>("Prefabs/Tree");
            var spawner = Make<PrefabSpawner>("Trees", false);
            // One tree at (5, 0, 5), turned 90 degrees on y and scaled 2. It is checked on the
            // spawned child.
            spawner.items = new[] { new PrefabSpawner.SpawnItem { Prefab = tree, Position = new Vector3(5, 0, 5), Rotation = new Vector3(0, 90, 0), Scale = new Vector3(2, 2, 2) } };
            var manager = Make<SpawnerManager>("Spawners", false);
            manager.Spawners = new[] { spawner.gameObject };
            spawner.gameObject.SetActive(true);
            manager.gameObject.SetActive(true);
            EngineLoop.Run(1);
            // The manager turns off its spawners on start, so the spawner spawns nothing while it
            // waits.
            Assert.False(spawner.gameObject.activeSelf);
            Assert.Equal(0, spawner.transform.childCount);

            manager.Activate();
            EngineLoop.Frame();
            var spawned = spawner.transform.GetChild(0);
            Assert.Equal(new Vector3(5, 0, 5), spawned.position);
            Assert.Equal(new Vector3(2, 2, 2), spawned.localScale);
            // Unity's == on a destroyed component is true against null, which shows the spawner
            // removed itself after spawning.
            Assert.True(spawner == null);                           // spawns once, then removes itself
        }

        private static WeaponController Weapons(GameObject[] auras)
        {
            // Each weapon has one aura object as its view. Only the current weapon's aura is
            // active.
            var weapons = Make<WeaponController>("Weapons", false);
            weapons.weapons = new[]
            {
                new Weapon { name = "Default", weaponViews = new[] { auras[0] } },
                new Weapon { name = "Claws", weaponViews = new[] { auras[1] } },
            };
            weapons.gameObject.SetActive(true);
            return weapons;
        }

        [Fact]
        public void WeaponChoiceIsSavedByNameAndRestoredOnTheNextStart()
        {
            var auras = new[] { new GameObject("DefaultAura"), new GameObject("ClawsAura") };
            var weapons = Weapons(auras);
            // With nothing saved, the first weapon, Default, is current.
            Assert.Equal("Default", weapons.CurrentWeapon.name);
            Assert.True(auras[0].activeSelf);
            Assert.False(auras[1].activeSelf);

            weapons.SetAndSaveWeaponByName("Fangs");                // unknown: nothing changes
            Assert.Equal("Default", weapons.CurrentWeapon.name);
            weapons.SetAndSaveWeaponByName("Claws");
            Assert.False(auras[0].activeSelf);
            Assert.True(auras[1].activeSelf);
            // Index 0 is shown for now, but the saved choice stays Claws, as the check after the
            // restart shows.
            weapons.EnableWeaponByIndex(0);                         // shown, not saved
            Assert.Equal("Default", weapons.CurrentWeapon.name);

            Restart();
            auras = new[] { new GameObject("DefaultAura"), new GameObject("ClawsAura") };
            weapons = Weapons(auras);
            // The saved name picks Claws again and turns on its aura.
            Assert.Equal("Claws", weapons.CurrentWeapon.name);
            Assert.False(auras[0].activeSelf);
            Assert.True(auras[1].activeSelf);
        }

        [Fact]
        public void TravelTriggersOpenTheSceneListWinterNeedsLevelTenAndTheWaterWallTells()
        {
            var player = Player().GetComponent<Collider>();
            // A collider that is not the player must not open the scene list.
            var stranger = new GameObject("Deer", typeof(CapsuleCollider)).GetComponent<Collider>();
            var list = Make<BundleListViewController>("SceneList");
            list.window = new GameObject("Window");
            list.window.SetActive(false);
            var gate = Make<LevelRequiredUIController>("LevelRequired");
            gate.Root = new GameObject("LevelRequiredRoot");
            gate.Root.SetActive(false);
            var loadUi = Make<LoadSceneUI>("LoadSceneUI");
            // The load window is checked at the end to stay closed after the winter trigger is
            // entered and left.
            loadUi.BundleLoadWindow = new GameObject("LoadWindow");

            var desert = new GameObject("ToDesert").AddComponent<TakeToDesertTrigger>().gameObject;
            EngineLoop.Send(desert, "OnTriggerEnter", stranger);
            Assert.False(list.window.activeSelf);
            EngineLoop.Send(desert, "OnTriggerEnter", player);
            Assert.True(list.window.activeSelf);
            // After hiding, the home trigger must open the list again by itself.
            list.HideSceneList();
            EngineLoop.Send(new GameObject("ToHome").AddComponent<TakeToHomeTrigger>().gameObject, "OnTriggerEnter", player);
            Assert.True(list.window.activeSelf);

            var winter = new GameObject("ToWinter").AddComponent<TakeToWinterTrigger>().gameObject;
            // A new player is level 1, below the winter trigger's requirement, so the
            // level-required window opens.
            EngineLoop.Send(winter, "OnTriggerEnter", player);      // level 1
            Assert.True(gate.Root.activeSelf);
            gate.Root.SetActive(false);
            // Sets the saved level for this model to 10 under that prefs key. The next enter then
            // passes the gate and opens no window.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("velnotia_rpgsys_lvlforobj_" + RpgData.ModelId, 10);
            EngineLoop.Send(winter, "OnTriggerEnter", player);
            EngineLoop.Send(winter, "OnTriggerExit", player);
            Assert.False(gate.Root.activeSelf);
            Assert.False(loadUi.BundleLoadWindow.activeSelf);

            var wall = Make<WaterWallUIController>("WaterWall", false);
            wall.Root = new GameObject("WaterWallRoot");
            wall.description = Make<Text>("Description");
            // Localize is added after the Text is set, so opening the wall fills the description
            // through it.
            wall.description.gameObject.AddComponent<I2.Loc.Localize>();
            wall.gameObject.SetActive(true);
            wall.Open();
            Assert.True(wall.Root.activeSelf);
            // No language data ships with the I2 stand-in: the term reads as itself, with no {0}
            // for the swim level to fill.
            Assert.Equal("WaterWallDescriptionKey", wall.description.text);
        }

        private PauseMenuUIController PauseMenu(out PauseBtnController pauseButton)
        {
            // GeneralActions is created only if missing, since a test can build the pause menu
            // twice.
            if (GeneralActions.Instance == null) new GameObject("GeneralActions").AddComponent<GeneralActions>();
            var menu = Make<PauseMenuUIController>("PauseMenu", false);
            menu.Root = new GameObject("PauseMenuRoot");
            menu.Root.SetActive(false);
            menu.gameObject.SetActive(true);
            // The pause button is added after the menu. The frame below lets both start.
            pauseButton = new GameObject("PauseButton").AddComponent<PauseBtnController>();
            EngineLoop.Frame();
            return menu;
        }

        [Fact]
        public void PauseButtonStopsTheGameAndTheMenuResumesOrRestarts()
        {
            var player = Player();
            var menu = PauseMenu(out var pauseButton);
            var animator = player.GetComponent<Animator>();

            pauseButton.OnCkickAction();
            // Pausing sets timeScale to 0, opens the menu and stops the player's animator. Resume
            // restores all three.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(menu.Root.activeSelf);
            Assert.Equal(0f, animator.speed);
            menu.ResumeBtnAction();
            Assert.Equal(1f, Time.timeScale);
            Assert.False(menu.Root.activeSelf);
            Assert.Equal(1f, animator.speed);

            player.transform.position = new Vector3(50, 0, 50);
            pauseButton.OnCkickAction();
            menu.RestartBtnAction();
            // The player was moved to (50, 0, 50). Restart puts it back at the origin and
            // unpauses.
            Assert.Equal(Vector3.zero, player.transform.position);  // back at the spawn marker
            Assert.Equal(1f, Time.timeScale);
            Assert.False(menu.Root.activeSelf);
        }

        [Fact]
        public void PauseMenuGoesToTheMainMenuOrLeavesTheRoomOnline()
        {
            RpgData.IsGameTutorialEnded = true;
            // Loading "LoadScene" builds the loading scene, and loading the multiplayer scene adds
            // its game controller.
            EngineLoop.SceneBuilder = scene =>
            {
                if (scene == "LoadScene") LoadingScene();
                else if (scene == "GameSceneIsland-Multiplayer") Ui<MultiplayerGameController>("MultiplayerGame");
            };
            Player();
            var menu = PauseMenu(out var pauseButton);
            pauseButton.OnCkickAction();
            menu.MainMenuBtnAction();
            Assert.Equal(1f, Time.timeScale);
            // The main-menu button unpauses and records the main scene as the next scene. The loop
            // then runs until that scene is active.
            Assert.Equal(GameController.MainSceneName, CoreConfig.NextScene);
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GameController.MainSceneName));

            // The rest runs the online path: connect, create a room, then load the multiplayer
            // scene.
            PhotonNetwork.ConnectUsingSettings("1");
            Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.connected));
            PhotonNetwork.CreateRoom(null, new RoomOptions(), null);
            Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.inRoom));
            LoadingSceneController.LoadMultiplayerScene();
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameSceneIsland-Multiplayer"));
            PhotonNetwork.isMessageQueueRunning = true;             // as LogicSceneLoader does
            // A new GameController is added in the multiplayer scene for the pause menu built
            // next.
            new GameObject("GameController").AddComponent<GameController>();
            menu = PauseMenu(out pauseButton);
            pauseButton.OnCkickAction();
            menu.MainMenuBtnAction();
            // From an online game, the main-menu button leaves the room within 10 seconds before
            // loading the main scene.
            Assert.True(EngineLoop.RunUntil(() => !PhotonNetwork.inRoom, 10));
            Assert.True(EngineLoop.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GameController.MainSceneName));
        }

        [Fact]
        public void PauseButtonWithoutAMenuDoesNotPause()
        {
            Player();
            // With no pause menu in the scene, the click leaves timeScale at 1.
            new GameObject("PauseButton").AddComponent<PauseBtnController>().OnCkickAction();
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
