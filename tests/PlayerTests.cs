/*
 * Checks the player's animal in an offline game scene: moving, biting mobs, skills, levelling,
 * death and revival, eating, carrying and drinking, and what LogicSceneLoader sets up. The
 * constructor clears the static player registry and fits the damage label and eat trigger prefabs
 * once, since those assets outlive a single test. SpawnPlayer builds the hubs with the spawn point
 * at (5, 0, 5), the animal with fixed stats and a mouth transform, then runs one frame so that
 * RpgPlayerController.Instance is set; SpawnMob, Window, EatPanel and Press add the mobs, windows
 * and buttons each test needs. Tests step the engine with Frame, Run and RunUntil and send by hand
 * the messages that animation events and triggers would send, such as OnAttack and OnTriggerEnter.
 */
using System.Linq;
using Assets.Scripts.Input;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.SimEngine;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>Jobs 4-8 (the player's animal) and the game scene's setup by LogicSceneLoader.</summary>
    public class PlayerTests : GameTest
    {
        /// <summary>
        /// The player bar from Hubs; tests read its hp, mana and level labels, shown as
        /// "current/max".
        /// </summary>
        private PlayerBarUIController _bar;

        public PlayerTests()
        {
            // Players live in a static registry that a destroyed scene leaves behind only in tests.
            Assets.Scripts.PlayerController.Players.Clear();
            // What the damage label and eat trigger prefabs hold (prefabs are blank placeholders).
            if (PrefabManager.DamageLabel.GetComponent<TMPro.TextMeshPro>() == null) PrefabManager.DamageLabel.AddComponent<TMPro.TextMeshPro>();
            // Guarded so that a later test does not add a second copy of each component to the
            // same prefab.
            if (PrefabManager.EatPreyTrigger.GetComponent<EatPreyTrigger>() == null)
            {
                PrefabManager.EatPreyTrigger.AddComponent<BoxCollider>().isTrigger = true;
                PrefabManager.EatPreyTrigger.AddComponent<EatPreyTrigger>();
            }
        }

        /// <summary>A game scene with its spawn point at (5, 0, 5).</summary>
        private void BuildScene()
        {
            _bar = Hubs();
            // Hubs' PlayerPosMarker object is found by name; the tests expect spawns and comebacks
            // at this point.
            GameObject.Find("PlayerPos").transform.position = new Vector3(5, 0, 5);
        }

        /// <summary>The player's animal with the stats that these tests count on.</summary>
        private static GameObject BuildPlayer(GameObject go = null)
        {
            go = AnimalPlayer(go);
            var stats = go.GetComponent<Stats>();
            // Attack 20 is the bite damage the attack tests trace (a 30-health wolf drops to 10,
            // then dies), and the eating and drinking tests expect a gain of 30 XP.
            stats.attack = 20;
            stats.rewardXp = 30;
            stats.rewardMana = 10;
            stats.rewardHealth = 10;
            return go;
        }

        /// <summary>
        /// Hides GameTest.SpawnPlayer: this version uses the spawn point and stats above, gives the
        /// animal a mouth, and runs a frame so Instance is set before it is returned.
        /// </summary>
        private new RpgPlayerController SpawnPlayer()
        {
            BuildScene();
            var go = BuildPlayer();
            go.SetActive(true);
            // The grab test expects a carried prey to be parented under this transform.
            go.GetComponent<RpgPlayerController>().MouthParent = new GameObject("Mouth").transform;
            EngineLoop.Frame();
            return RpgPlayerController.Instance;
        }

        private static void Press(VButtonType type)
        {
            // A new button of the given type gets one frame to start, then is tapped as a down and
            // an up with no event data.
            var button = Ui<UiButton>(type + "Button");
            button.Name = type;
            EngineLoop.Frame();
            button.OnPointerDown(null);
            button.OnPointerUp(null);
        }

        /// <summary>A wild animal as a mob prefab holds it, standing at the given place and heading.</summary>
        private static MobAi SpawnMob(Vector3 position, float heading, int health = 30)
        {
            var go = new GameObject("Wolf");
            // Built inactive so stats, place and heading are all set before the components start;
            // activated last.
            go.SetActive(false);
            go.transform.position = position;
            // Heading is the Y angle in degrees: a mob placed 1.5 ahead of the player on z with
            // heading 180 faces the player.
            go.transform.rotation = Quaternion.Euler(0, heading, 0);
            var stats = go.AddComponent<Stats>();
            stats.name = "wolf";
            stats.maxHealth = health;
            stats.rewardMana = 5;
            go.AddComponent<CharacterController>();
            go.AddComponent<AnimalBehaviorTest>();
            go.AddComponent<AnimalMotor>();
            go.AddComponent<LiveSystem>();
            go.AddComponent<MapMarker>();
            // The kill test reads RpgData.GetKilled with this same ItemName.
            go.AddComponent<QuestItem>().name = new ItemName { name = "wolf" };
            go.AddComponent<SkinnedMeshRenderer>().bones = new[] { go.transform };
            var mob = go.AddComponent<MobAi>();
            mob.GrabPossition = new GameObject("GrabPos").transform;
            go.SetActive(true);
            return mob;
        }

        private static EatButtonController HoldButton(GameObject parent, bool drink)
        {
            // Named "Eat" or "Drink" and placed under the given panel, so the button is shown and
            // hidden with it.
            var button = Ui<EatButtonController>(drink ? "Drink" : "Eat", parent.transform);
            button.IsDrink = drink;
            return button;
        }

        // The eat panel with its eat group and hold-to-eat button.
        private static EatUIController EatPanel(out EatButtonController eatButton)
        {
            // Window creates the panel hidden; the eat group and button go under it.
            var eat = Window<EatUIController>("EatPanel");
            eat.EatGroup = Ui<Transform>("EatGroup", eat.Root.transform).gameObject;
            eatButton = HoldButton(eat.EatGroup, false);
            return eat;
        }

        // Job 4: the stick moves the animal, the run button makes it run, the camera follows.
        [Fact]
        public void StickAndRunButtonDriveTheAnimalAndTheCameraFollows()
        {
            var player = SpawnPlayer();
            Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
            var animator = player.GetComponent<Animator>();

            Input.SetAxis("Vertical", 0.05f); // stick drift inside the dead zone
            EngineLoop.Frame();
            Assert.False(player.IsMoving);
            Input.SetAxis("Vertical", 0.5f);
            EngineLoop.Frame();
            Assert.True(player.IsMoving);
            // The stick value reaches the animator's Vertical as is; with run on, the same stick
            // gives 1.5.
            Assert.Equal(0.5f, animator.GetFloat("Vertical"));

            Press(VButtonType.Run);
            EngineLoop.Frame();
            Assert.True(player.RPGSYS.IsRunning);
            Assert.Equal(1.5f, animator.GetFloat("Vertical"));
            // With the Run state entered, one second of running takes the energy bar from 100 to
            // 96.
            animator.EnterState("Run", "Locomotion"); // the controller's locomotion state
            EngineLoop.Run(1f);
            Assert.Equal("96/100", _bar.playerManaLabel.text); // running costs energy

            Assert.Same(player.transform, Camera.main.GetComponent<SmoothFollow>().target);
            // The camera follows the player while staying more than 5 units behind.
            Assert.True(Vector3.Distance(Camera.main.transform.position, player.transform.position) > 5);

            Ui<ControlsTutorial>("ControlsTutorial");              // a click hides the cursor, escape gives it back
            Input.SetMouseButton(0, true);
            EngineLoop.Frame();
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Input.SetKey("escape", true);
            EngineLoop.Frame();
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
            NoErrors();
        }
    
        // Job 5: the attack button's bite hits the mob in reach; a kill pays the player and counts.
        [Fact]
        public void AttackHitsTheMobInReachAndAKillPaysAndCounts()
        {
            // A fixed seed, so any random choice in the code under test repeats on each run.
            Random.InitState(7);
            var far = SpawnMob(new Vector3(100, 0, 100), 0);    // an island animal that starts before the player is spawned
            EngineLoop.Run(0.6f);
            var player = SpawnPlayer();
            var enemyBar = Window<EnemyHealthUIController>("EnemyHealth");
            enemyBar.enemyHpBar = Ui<ProgressBar>("EnemyBar", enemyBar.Root.transform);
            enemyBar.EnemyIconImage = Ui<Image>("EnemyIcon", enemyBar.Root.transform);
            // Standing 1.5 ahead of the player and facing it; one frame later the enemy health
            // window is shown.
            var mob = SpawnMob(player.transform.position + new Vector3(0, 0, 1.5f), 180);
            EngineLoop.Frame();
            Assert.True(enemyBar.Root.activeSelf);

            Press(VButtonType.Attack);
            EngineLoop.Frame();
            Assert.True(player.GetComponent<Animator>().GetBool("Attack1"));
            EngineLoop.Send(player.gameObject, "OnAttack", 1f); // the bite clip's animation event
            // 30 health minus the bite of 20 leaves 10, and a damage label reading "-20" appears.
            Assert.Equal(10, (int)mob.LS.CurrentHealth);
            Assert.Contains("-20", Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => t.text));

            // The second bite takes the remaining 10, so the wolf dies and the kill is counted
            // under its quest name.
            EngineLoop.Send(player.gameObject, "OnAttack", 1f);
            Assert.True(mob.LS.isDead());
            Assert.Equal(1, RpgData.GetKilled(new ItemName { name = "wolf" }));
            Assert.Equal(3, player.RPGSYS.CurrentXp);
            EngineLoop.Frame();
            Assert.False(enemyBar.Root.activeSelf);
            EngineLoop.Run(0.6f);
            Assert.False(far.gameObject.activeSelf);              // out of the player's range: put to sleep
            NoErrors();
        }

        // Job 5 rules: the bite turns to the mob; a wandering mob bitten from behind takes double,
        // a crit adds a quarter, and a pounce stuns the mob for half damage.
        [Fact]
        public void BiteTurnsToTheMobStealthDoublesCritAddsAQuarterPounceStuns()
        {
            Random.InitState(7);
            var player = SpawnPlayer();
            var beside = SpawnMob(player.transform.position + new Vector3(1.5f, 0, 0), 270, 100);
            EngineLoop.Frame();
            // No attack button was pressed yet, so this event deals nothing: health stays 100.
            EngineLoop.Send(player.gameObject, "OnAttack", 1f);
            Assert.Equal(100, (int)beside.LS.CurrentHealth);
            Press(VButtonType.Attack);
            EngineLoop.Frame();
            EngineLoop.Send(player.gameObject, "OnAttack", 1f);
            // The mob stands at the player's side, not ahead; after the press the bite still lands
            // for 20, 100 to 80.
            Assert.Equal(80, (int)beside.LS.CurrentHealth);

            beside.transform.rotation = Quaternion.Euler(0, 90, 0); // now walking away from the player
            // Heading 90 points the mob along +x, away from the player on its -x side, so the bite
            // of 20 doubles: 80 to 40.
            EngineLoop.Send(player.gameObject, "OnAttack", 1f);
            Assert.Equal(40, (int)beside.LS.CurrentHealth);

            beside.transform.rotation = Quaternion.Euler(0, 270, 0);
            // Turned back to face the player so the rear-bite double is off, and crit chance made
            // certain; the pounce then takes health from 40 to 28.
            player.STATS.critPercents = 100;
            EngineLoop.Send(player.gameObject, "OnPounce");
            Assert.Equal(28, (int)beside.LS.CurrentHealth);
            Assert.True(beside.IsPounced);
            Assert.False(beside.GetComponent<Collider>().enabled);
            // The stun lasts less than 3.1 s; afterwards the mob is no longer pounced and its
            // collider is back on.
            EngineLoop.Run(3.1f);
            Assert.False(beside.IsPounced);
            Assert.True(beside.GetComponent<Collider>().enabled);
        }

        // Job 5: a skill button spends its mana (none spent when short) and a potion button its potion.
        [Fact]
        public void SkillButtonsSpendTheirManaOrPotion()
        {
            var player = SpawnPlayer();
            var jump = Ui<ManaSkillButton>("Jump");
            jump.Name = VButtonType.Jump;
            jump.Btn = jump.gameObject.AddComponent<Button>();
            // A cost of 60 from an energy of 100: one jump leaves 40, which is too little for a
            // second.
            jump.manaCost = 60;
            int manaEnded = 0;
            jump.OnManaEnded = new UnityEngine.Events.UnityEvent();
            jump.OnManaEnded.AddListener(() => manaEnded++);
            var potion = Ui<PotionSkillButton>("Potion");
            potion.Btn = potion.gameObject.AddComponent<Button>();
            int drunk = 0;
            potion.OnInvoke = new UnityEngine.Events.UnityEvent();
            potion.OnInvoke.AddListener(() => drunk++);
            RpgData.HealthPotionAmount = 1;
            EngineLoop.Frame();

            jump.OnPointerDown(null);
            Assert.Equal("40/100", _bar.playerManaLabel.text);
            EngineLoop.Frame();
            Assert.True(player.GetComponent<Animator>().GetBool("Jump"));
            // After 1.1 s a second press finds 40 left, under the cost: energy stays 40/100 and
            // OnManaEnded fires once.
            EngineLoop.Run(1.1f);
            jump.OnPointerDown(null);
            Assert.Equal(1, manaEnded);
            Assert.Equal("40/100", _bar.playerManaLabel.text);

            potion.OnPointerDown(null);
            EngineLoop.Run(1.1f);
            // One potion: the first press drinks it and the second finds none, so OnInvoke fires
            // only once.
            potion.OnPointerDown(null);
            Assert.Equal(0, RpgData.HealthPotionAmount);
            Assert.Equal(1, drunk);
        }

        // Job 6: XP past each threshold raises the level; the bar, buttons, notice and ads follow.
        [Fact]
        public void XpRaisesTheLevelAndUnlocksJumpAndFreePointsRaiseStats()
        {
            var player = SpawnPlayer();
            var actions = Window<ActionButtonUIController>("Actions");
            actions.JumpBtn = Ui<ManaSkillButton>("Jump", actions.transform);
            actions.JumpBtn.Btn = actions.JumpBtn.gameObject.AddComponent<Button>();
            actions.SpecialBtn = Ui<ManaSkillButton>("Special", actions.transform);
            actions.SpecialBtn.Btn = actions.SpecialBtn.gameObject.AddComponent<Button>();
            var notice = Window<NotificatorUIController>("Notice");
            notice.Description = Ui<I2.Loc.Localize>("Description", notice.Root.transform);
            notice.Description.gameObject.AddComponent<Text>();
            EngineLoop.Run(0.3f);
            Assert.False(actions.JumpBtn.Btn.interactable);

            // With the table 100, 200, 300, 350 XP passes 100 to reach level 2 with 250, then 200
            // to reach level 3 with 50 left, short of 300.
            player.RPGSYS.IncXp(350);
            Assert.Equal(3, player.RPGSYS.CurrentLevel);
            Assert.Equal(50, player.RPGSYS.CurrentXp);
            Assert.Equal("3", _bar.playerLevelLabel.text);
            Assert.True(actions.JumpBtn.Btn.interactable);
            Assert.False(actions.SpecialBtn.Btn.interactable);
            Assert.True(RpgData.IsAllowedToShowAds);
            // The notice about the unlocked jump is shown some time after the level-up, within 2.1
            // s.
            EngineLoop.Run(2.1f);
            Assert.True(notice.Root.activeSelf);
            Assert.Equal("JumpLevelOpenDescriptionKey", notice.Description.GetComponent<Text>().text);

            var window = Window<CharacterWindowUIController>("CharacterWindow");
            window.FreePointsLabel = Ui<Text>("FreePoints", window.Root.transform);
            var health = Ui<Button>("HealthPlus", window.Root.transform);
            health.onClick.AddListener(window.IncHealthPts); // the window's "+" buttons
            var energy = Ui<Button>("EnergyPlus", window.Root.transform);
            energy.onClick.AddListener(window.IncManaPts);
            var attack = Ui<Button>("AttackPlus", window.Root.transform);
            attack.onClick.AddListener(window.IncAttackPts);
            GeneralActions.Instance.Camera2Animals.overlays = new[] { new GameObject("PlayerCamera") };
            _bar.OpenCharacterWindow(); // the lit paw
            // Reaching level 3 gives two free points; health and energy each take one and raise
            // their max by 10 (120/130, 100/110), leaving none for the attack click.
            Assert.Equal("2", window.FreePointsLabel.text);
            health.onClick.Invoke();
            energy.onClick.Invoke();
            attack.onClick.Invoke();                          // no points left
            Assert.Equal("0", window.FreePointsLabel.text);
            Assert.Equal("120/130", _bar.playerHpLabel.text);
            Assert.Equal("100/110", _bar.playerManaLabel.text);
            Assert.Equal(0, player.RPGSYS.AttackPts);
            NoErrors();

            // A table left empty gives no levels: XP only adds up (run apart, so a hang fails the test).
            var plain = new GameObject("NoLevels");
            plain.SetActive(false);
            // RpgSystem is given an ObjectId next to it, as on the player.
            plain.AddComponent<ObjectId>();
            var noLevels = plain.AddComponent<RpgSystem>();
            noLevels.xpPerLevel = new int[0];
            plain.SetActive(true);
            Assert.True(System.Threading.Tasks.Task.Run(() => noLevels.IncXp(10)).Wait(10000));
            // With no thresholds the level stays at 1 and the 10 XP are simply kept.
            Assert.Equal(1, noLevels.CurrentLevel);
            Assert.Equal(10, noLevels.CurrentXp);
        }

        // Job 7: at no health the animal dies, and after the game-over wait it is back at the spawn.
        [Fact]
        public void ThePlayerDiesAndComesBackAtTheSpawnWithHalfHealth()
        {
            var player = SpawnPlayer();
            var joystick = GeneralActions.Instance.Joystick.gameObject;
            // Moved away from the spawn point so that the comeback to (5, 0, 5) can be told apart.
            player.transform.position = new Vector3(40, 0, 40);
            var bear = SpawnMob(player.transform.position + new Vector3(0, 0, 1.5f), 180, 500);
            // A strike of 500 against the player's 120 health kills in one hit.
            bear.Stats.attack = 500;
            EngineLoop.Frame();
            // The player bites first; then up to 30 s are run until the bear is attacking.
            EngineLoop.Send(player.gameObject, "OnAttack", 1f);
            Assert.True(EngineLoop.RunUntil(() => bear.GetComponent<AnimalBehaviorTest>().IsAttacking, 30));
            EngineLoop.Send(bear.gameObject, "OnAttack", 1f); // the bear's strike clip event
            EngineLoop.Frame();
            Assert.True(player.GetComponent<MalbersAnimations.Animal>().Death);
            Assert.False(joystick.activeSelf);
            Assert.False(player.GetComponent<Collider>().enabled);
            GeneralActions.Instance.CompleteDrinkWater(); // the dead gain nothing
            Assert.Equal("0/120", _bar.playerHpLabel.text);

            Press(VButtonType.Attack); // a tap while dead: no bite after the comeback either
            var animator = player.GetComponent<Animator>();
            // The wait of 92 s returns false: Attack1 never turns on across the whole wait, though
            // the comeback happens within it.
            Assert.False(EngineLoop.RunUntil(() => animator.GetBool("Attack1"), 92));
            Assert.False(player.GetComponent<MalbersAnimations.Animal>().Death);
            Assert.True(joystick.activeSelf);
            Assert.True(player.GetComponent<Collider>().enabled);
            Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
            // Back with half of the max, 60 of 120.
            Assert.Equal("60/120", _bar.playerHpLabel.text);
            NoErrors();
        }

        // Job 7: the revive window brings the player back with full health; closing it restarts as usual.
        [Fact]
        public void ReviveWindowGivesFullHealthAndClosingItRestartsWithHalf()
        {
            var player = SpawnPlayer();
            var window = Window<RessurectFullHpUIController>("Revive");
            // 500 damage kills the player outright; the full revive gives 120/120, and closing the
            // window after a second death gives half, 60/120.
            player.TakeDamage(500);
            window.RessurectWithFull();
            Assert.Equal("120/120", _bar.playerHpLabel.text);
            Assert.False(player.GetComponent<MalbersAnimations.Animal>().Death);

            player.TakeDamage(500);
            window.Close();
            Assert.Equal("60/120", _bar.playerHpLabel.text);
        }

        // Job 8: by a killed prey the eat panel opens; holding eat eats it for meat and rewards.
        [Fact]
        public void AKilledPreyIsEatenForMeatAndRewards()
        {
            var player = SpawnPlayer();
            var eat = EatPanel(out var eatButton);
            var mob = SpawnMob(player.transform.position + Vector3.forward, 180);
            // 100 damage kills the 30-health wolf, which then holds an eat trigger child.
            mob.GetDamage(100, 1);
            int xp = player.RPGSYS.CurrentXp;

            // The trigger enter is sent by hand with the player's collider, which opens the eat
            // panel.
            EngineLoop.Send(mob.GetComponentInChildren<EatPreyTrigger>().gameObject, "OnTriggerEnter", player.GetComponent<Collider>());
            Assert.True(eat.Root.activeSelf);
            eatButton.OnPointerDown(null);
            // Holding eat for 2.1 s finishes it: one meat, 30 XP more, panel closed.
            EngineLoop.Run(2.1f);
            Assert.True(mob.IsEaten);
            Assert.Equal(1, RpgData.MeatCount);
            Assert.Equal(xp + 30, player.RPGSYS.CurrentXp);
            Assert.False(eat.Root.activeSelf);
            NoErrors();
        }

        // Job 8: the grab button carries the prey in the mouth and drops it; meat stops at its max.
        [Fact]
        public void PreyIsCarriedInTheMouthAndMeatStopsAtItsMax()
        {
            var player = SpawnPlayer();
            var eat = EatPanel(out var eatButton);
            var mob = SpawnMob(player.transform.position + Vector3.forward, 180);
            mob.GetDamage(100, 1);
            var trigger = mob.GetComponentInChildren<EatPreyTrigger>().gameObject;
            var collider = player.GetComponent<Collider>();
            EngineLoop.Send(trigger, "OnTriggerEnter", collider);

            // After grabbing, the prey hangs under MouthParent and the eat group hides; leaving
            // the trigger while carrying keeps the panel open, and a second grab drops the prey to
            // the scene root.
            eat.Grab();
            EngineLoop.Run(0.7f);
            Assert.Same(player.MouthParent, mob.transform.parent);
            Assert.False(eat.EatGroup.activeSelf);
            EngineLoop.Send(trigger, "OnTriggerExit", collider);
            Assert.True(eat.Root.activeSelf);
            eat.Grab();
            EngineLoop.Run(0.7f);
            Assert.Null(mob.transform.parent);
            Assert.True(eat.EatGroup.activeSelf);

            // With meat already at its max, eating still marks the prey eaten but the count stays
            // at the max.
            RpgData.AddMeat(RpgData.MeatCountMax);
            EngineLoop.Send(trigger, "OnTriggerEnter", collider);
            eatButton.OnPointerDown(null);
            EngineLoop.Run(2.1f);
            Assert.True(mob.IsEaten);
            Assert.Equal(RpgData.MeatCountMax, RpgData.MeatCount);
        }

        // Job 8: water offers drinking (at home only once the laguna is built); a full drink pays.
        [Fact]
        public void WaterOffersDrinkingAndAFullDrinkPays()
        {
            var player = SpawnPlayer();
            var drink = Window<DrinkUIController>("DrinkPanel");
            var drinkButton = HoldButton(drink.Root, true);
            var homePond = Ui<WatterTrigger>("HomePond");
            // A fresh save has no laguna, so the home pond offers no drink while the lake does.
            homePond.IsHomeLocation = true;
            var lake = Ui<WatterTrigger>("Lake");
            var collider = player.GetComponent<Collider>();

            EngineLoop.Send(homePond.gameObject, "OnTriggerEnter", collider);
            Assert.False(drink.Root.activeSelf);

            EngineLoop.Send(lake.gameObject, "OnTriggerEnter", collider);
            Assert.True(drink.Root.activeSelf);
            drinkButton.OnPointerDown(null);
            EngineLoop.Run(2.1f);
            // A full drink from zero XP gives 30.
            Assert.Equal(30, player.RPGSYS.CurrentXp);
            EngineLoop.Send(lake.gameObject, "OnTriggerExit", collider);
            Assert.False(drink.Root.activeSelf);
            NoErrors();
        }

        // Job 1: LogicScene loads on top of the island; the player, portal, animals and spawners appear.
        [Fact]
        public void LogicSceneSpawnsThePlayerPortalAnimalsAndSpawners()
        {
            // The animal is built onto the prefab asset, so the copy LogicSceneLoader spawns
            // carries the player's components and stats.
            BuildPlayer(Resources.Load<GameObject>("Prefabs/AnimalPlayer"));
            GameObject spawner = null, animal = null;
            AnimalDatabase database = null;
            // LogicScene gets the hubs with the spawn point; any other scene, here
            // StartSceneIsland, gets the loader, portal marker, animal database and spawners.
            EngineLoop.SceneBuilder = scene =>
            {
                if (scene == "LogicScene")
                {
                    BuildScene();
                    return;
                }
                new GameObject("Loader").AddComponent<LogicSceneLoader>();
                var marker = Ui<PositionMarker>("PortalMarker");
                marker.Tag = "Portal";
                marker.transform.position = new Vector3(9, 0, 9);
                database = Ui<AnimalDatabase>("Animals");
                database.AnimalPrefs = new[] { animal = new GameObject("Tiger") };
                spawner = new GameObject("WolfSpawner");
                var spawners = new GameObject("Spawners");
                spawners.SetActive(false);
                spawners.AddComponent<SpawnerManager>().Spawners = new[] { spawner };
                spawners.SetActive(true);
            };
            UnityEngine.SceneManagement.SceneManager.LoadScene("StartSceneIsland");
            // 0.2 s is enough for the loader to add LogicScene on top and spawn everything.
            EngineLoop.Run(0.2f);

            var player = RpgPlayerController.Instance;
            Assert.NotNull(player);
            Assert.Equal(new Vector3(5, 0, 5), player.transform.position);
            // The portal is instantiated at the marker's position, (9, 0, 9).
            var portal = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Portal(Clone)");
            Assert.Equal(new Vector3(9, 0, 9), portal.position);
            // The database's animal prefabs become overlays for the animal camera, the database
            // object is switched off and each listed spawner is switched on.
            Assert.Contains(animal, GeneralActions.Instance.Camera2Animals.overlays);
            Assert.False(database.gameObject.activeSelf);
            Assert.True(spawner.activeSelf);
            NoErrors();
        }
    }
}
