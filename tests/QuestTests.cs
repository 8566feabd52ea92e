/*
 * Tests that drive the game's quest, dialog and badge code inside a simulated engine loop,
 * covering the kill-count quest panel, story quests moved on by NPC dialogs, dialog errands and
 * mission badges. Each builder creates its objects inactive, wires their fields and only then
 * activates them, so the components start up with everything already assigned. Builders keep what
 * they make in instance fields, and the tests and the helpers Views, Talk and BadgeView read from
 * those fields. Calling Restart and then rebuilding the scene stands for a relaunch, and the tests
 * check which state survives it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>Jobs 9-11: kill-count quests, story quests with NPC dialogs, badges.</summary>
    public class QuestTests : GameTest
    {
        /// <summary>A game scene with the player's animal, whose first level needs 1000 XP.</summary>
        private static RpgSystem MakePlayer()
        {
            Hubs();
            var rpg = AnimalPlayer().GetComponent<RpgSystem>();
            // Every XP total asserted below stays under the first level's 1000, so CurrentXp is
            // simply the sum of the rewards paid.
            rpg.xpPerLevel = new[] { 1000, 2000 };
            rpg.gameObject.SetActive(true);
            return rpg;
        }

        // ---- Job 9: kill-count quests ----

        private SimpleQuestSystem _sqs;
        private QuestListController _list;

        /// <summary>
        /// questName is set to the item name, so the two rabbit quests in the database share one
        /// name and differ only by index and count.
        /// </summary>
        private static SimpleQuestSystem.SimpleQuest Kill(string item, int count, int coins, int xp)
        {
            return new SimpleQuestSystem.SimpleQuest { questName = item, itemNAme = new ItemName { name = item }, killCount = count, coinsReward = coins, xpReward = xp };
        }

        /// <summary>The island's quest system and the quest panel, with its view prefab kept off-scene.</summary>
        private void MakeKillQuests()
        {
            // The object stays inactive until location and questDb are set, so the component never
            // starts up without its database.
            var sysGo = new GameObject("QuestSystem");
            sysGo.SetActive(false);
            _sqs = sysGo.AddComponent<SimpleQuestSystem>();
            _sqs.location = "island";
            // Indexes 0 to 3 are rabbit×2 (50 coins, 10 XP), zebra×1 (80, 20), rabbit×1 (30, 5)
            // and boar×1 (90, 30). The panel shows three at a time, so the boar quest only appears
            // when the list refills.
            _sqs.questDb = new[] { Kill("rabbit", 2, 50, 10), Kill("zebra", 1, 80, 20), Kill("rabbit", 1, 30, 5), Kill("boar", 1, 90, 30) };
            sysGo.SetActive(true);

            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // The view is parented under an inactive Prefabs object, so the template itself never
            // shows and never counts in Views().
            var view = Ui<RectTransform>("QuestView", prefabs.transform).gameObject.AddComponent<SimleQuestView>();
            view.claimBtn = new GameObject("Claim");
            view.claimBtn.transform.SetParent(view.transform);
            view.itemCounter = Ui<Text>("Counter", view.transform);
            view.icon = Ui<Image>("Icon", view.transform);
            view.xpLabel = Ui<Text>("Xp", view.transform);
            view.coinsLabel = Ui<Text>("Coins", view.transform);

            // The panel is filled in while inactive, and setting it active afterwards lets the
            // controller build its list from the quest system created just above.
            var panel = new GameObject("QuestPanel");
            panel.SetActive(false);
            _list = panel.AddComponent<QuestListController>();
            _list.questViewPrefab = view.gameObject;
            _list.scrollView = new GameObject("Scroll");
            _list.scrollView.transform.SetParent(panel.transform);
            _list.list = Ui<ContentSizeFitter>("List", _list.scrollView.transform);
            _list.lockScreen = new GameObject("Lock");
            _list.lockTimer = Ui<Text>("LockTimer", _list.lockScreen.transform);
            panel.SetActive(true);
        }

        private SimleQuestView[] Views()
        {
            // Views that are inactive in the hierarchy are skipped, so the array holds only the
            // quests the panel actually shows.
            return _list.list.GetComponentsInChildren<SimleQuestView>().Where(v => v.gameObject.activeInHierarchy).ToArray();
        }

        private static void KillMob(string item)
        {
            // Each call makes a new QuestItem with the given name and calls RewardItem on it,
            // which the tests count as one kill of that item.
            var mob = Ui<QuestItem>("Mob");
            mob.name = new ItemName { name = item };
            mob.RewardItem();
        }

        [Fact]
        public void KillQuestsCountKillsPayOnClaimAndLockAfterThreeClaims()
        {
            var player = MakePlayer();
            MakeKillQuests();
            // One frame lets the panel lay out its views before they are read.
            EngineLoop.Frame();

            var views = Views();
            // Only the first three database entries show, and quest 0 needs two rabbits, so its
            // counter starts at 0/2 with its claim button hidden.
            Assert.Equal(new[] { 0, 1, 2 }, views.Select(v => v.questId));
            Assert.Equal("0/2", views[0].itemCounter.text);
            Assert.False(views[0].claimBtn.activeSelf);

            // Two rabbits and a zebra complete quests 0, 1 and 2 together, because each quest
            // reads the same shared item count rather than a count of its own.
            KillMob("rabbit");
            KillMob("rabbit");
            KillMob("zebra");
            Assert.True(views[0].claimBtn.activeSelf);
            Assert.True(views[1].claimBtn.activeSelf);
            Assert.True(views[2].claimBtn.activeSelf);

            // Claiming quest 0 uses up two rabbits and pays 50 coins and 10 XP. That leaves zero
            // rabbits, so quest 2 no longer qualifies.
            views[0].Claim();
            // The claim spent both rabbits: the other rabbit quest shows its count again.
            Assert.False(views[2].claimBtn.activeSelf);
            Assert.True(views[2].itemCounter.gameObject.activeSelf);
            Assert.Equal(50, RpgData.CoinsAmount);
            Assert.Equal(10, player.CurrentXp);
            EngineLoop.Frame();
            // A claimed view goes away on the next frame, and no refill happens yet, so the boar
            // quest is still hidden.
            Assert.Equal(new[] { 1, 2 }, Views().Select(v => v.questId));

            // Running totals: zebra adds 80 and 20 (130, 30), then one new rabbit lets quest 2 pay
            // 30 and 5 (160, 35).
            views[1].Claim();
            KillMob("rabbit");
            views[2].Claim();
            Assert.Equal(160, RpgData.CoinsAmount);
            Assert.Equal(35, player.CurrentXp);

            // After three claims the quests lock. The timer text must read between 2m and 3m 0s,
            // so the lock lasts three minutes and the text is already counting down.
            Assert.True(SimpleQuestSystem.QuestsAreLocked());
            EngineLoop.Frame();
            Assert.True(_list.lockScreen.activeSelf);
            Assert.False(_list.scrollView.activeSelf);
            Assert.Matches("^(2m [0-9]+s|3m 0s)$", _list.lockTimer.text);
            NoErrors();
        }

        [Fact]
        public void ClaimedRewardIsDoubledForAWatchedVideoOnlyWhenOneIsReady()
        {
            var player = MakePlayer();
            // The ads controller is created before the quest scene, so the double-reward offer can
            // find it when it starts up.
            new GameObject("Ads").AddComponent<AdsController>();
            MakeKillQuests();
            var offer = new GameObject("DoubleReward");
            offer.SetActive(false);
            var dbl = offer.AddComponent<DoubleQuestRewardUIController>();
            dbl.Root = new GameObject("Root");
            dbl.Root.SetActive(false);
            dbl.Coins = Ui<Text>("Coins", dbl.Root.transform);
            dbl.XP = Ui<Text>("Xp", dbl.Root.transform);
            offer.SetActive(true);
            EngineLoop.Frame();

            KillMob("zebra");
            Views()[1].Claim();
            // With no ad loaded, the claim pays the plain 80 coins and the offer stays hidden.
            Assert.False(dbl.Root.activeSelf);
            Assert.Equal(80, RpgData.CoinsAmount);

            // The ad SDK reports itself ready and a video loaded.
            KsyunAdSdk.initSdkSuccess("{}");
            KsyunAdSdk.onAdLoaded("slot1");
            KillMob("rabbit");
            KillMob("rabbit");
            // Quest 1 has gone from the list, so index 0 is quest 0 again. Its claim pays right
            // away (130 coins) and the offer shows that same reward, 50 and 10.
            Views()[0].Claim();
            Assert.True(dbl.Root.activeSelf);
            Assert.Equal("50", dbl.Coins.text);
            Assert.Equal("10", dbl.XP.text);
            // A second claim while the offer is open offers that quest's reward instead.
            KillMob("rabbit");
            Views().Single(v => v.questId == 2).Claim();
            Assert.Equal("30", dbl.Coins.text);

            // Watching the video adds one more copy of the last offered reward only. Coins go 80 +
            // 50 + 30 + 30 = 190, and XP goes 20 + 10 + 5 + 5 = 40.
            dbl.OnWatchBtn();
            KsyunAdSdk.onShowSuccess("slot1");
            Assert.False(dbl.Root.activeSelf);
            Assert.Equal(190, RpgData.CoinsAmount);
            Assert.Equal(40, player.CurrentXp);
            NoErrors();
        }

        [Fact]
        public void LockedQuestsStayLockedOverARestartAndRefillAfterThePause()
        {
            MakePlayer();
            MakeKillQuests();
            EngineLoop.Frame();
            // Claiming with no kills logs an error and pays nothing.
            Views()[0].Claim();
            Assert.Equal(0, RpgData.CoinsAmount);
            Assert.Contains("Error: Trying to claim incompleted quest", Log);

            // Three rabbits and a zebra are enough for all three visible quests. Quest 0 takes two
            // rabbits, quest 1 the zebra and quest 2 the last rabbit, which triggers the lock.
            foreach (var mob in new[] { "rabbit", "zebra", "rabbit", "rabbit" }) KillMob(mob);
            foreach (var view in Views()) view.Claim();
            KillMob("boar");
            // Kills made while the quests are locked are not counted.
            Assert.Equal(0, _sqs.GetItemCount("boar"));

            // Restarting and rebuilding keeps the lock, so the lock end time survives as stored
            // data, not only in memory.
            Restart();
            MakePlayer();
            MakeKillQuests();
            EngineLoop.Frame();
            Assert.True(_list.lockScreen.activeSelf);
            Assert.Empty(Views());

            // Three minutes later the player comes back.
            PlayerPrefs.SetString("qp_qTimeAv", (TimelineUtils.CurrentTimeMilis() - 1).ToString());
            Restart();
            MakePlayer();
            MakeKillQuests();
            EngineLoop.Frame();
            Assert.False(_list.lockScreen.activeSelf);
            // The refill goes on after the three default quests.
            Assert.Equal(new[] { 3, 0, 1 }, Views().Select(v => v.questId));
            // Quest 3 is the boar, so it needs one kill. Quest 0 starts again at 0/2, so the
            // counts used by earlier claims do not carry over.
            Assert.Equal("0/1", Views()[0].itemCounter.text);
            Assert.Equal("0/2", Views()[1].itemCounter.text);
        }

        // ---- Job 10: story quests and NPC dialogs ----

        private BasicDialogView _dialogView;

        /// <summary>The island's dialog box, dialogs, quest controller, camera and player.</summary>
        private QuestController MakeStoryScene()
        {
            MakePlayer();
            // The camera follows the player's transform. The story test reads its rotation angle
            // after each dialog.
            new GameObject("Camera").AddComponent<RpgCameraController>().target = RpgPlayerController.Instance.transform;
            var dc = new GameObject("Dialogs");
            dc.SetActive(false);
            // Every dialog gets two phrase keys, name_1 and name_2, so the phrases returned by
            // Talk show which dialog ran.
            dc.AddComponent<DialogController>().dialogs = new[] { "ElderGreeting", "ElderRabbits", "ElderRabbitsDone", "ElderZebras", "ElderZebrasDone", "ElderIdle", "Errand", "ErrandDone" }
                .Select(n => new CutSceneDialog { dialogName = n, phraseKeys = new[] { n + "_1", n + "_2" } }).ToArray();
            dc.SetActive(true);

            var box = new GameObject("DialogBox");
            box.SetActive(false);
            _dialogView = box.AddComponent<BasicDialogView>();
            _dialogView.Root = new GameObject("Root");
            _dialogView.PhraseText = Ui<Text>("Phrase", _dialogView.Root.transform);
            _dialogView.NextBtn = Ui<Button>("Next", _dialogView.Root.transform);
            _dialogView.Root.SetActive(false);
            box.SetActive(true);

            var qc = new GameObject("Quests");
            qc.SetActive(false);
            // There are three story quest models. Only the model for the active quest is expected
            // to be switched on.
            qc.AddComponent<QuestController>().questsModels = new[] { new GameObject("Q0"), new GameObject("Q1"), new GameObject("Q2") };
            qc.SetActive(true);
            return qc.GetComponent<QuestController>();
        }

        private static NpcController MakeNpc(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            var npc = go.AddComponent<NpcController>();
            npc.npcName = new NpcName { name = name };
            npc.sign = new GameObject("Sign");
            // ElderIdle is what the elder says when no story step is waiting on him.
            npc.idleDialogs = new List<DialogName> { new DialogName { name = "ElderIdle" } };
            go.SetActive(true);
            return npc;
        }

        /// <summary>The player walks in and clicks through the dialog; returns the phrases shown.</summary>
        private List<string> Talk(GameObject who)
        {
            var phrases = new List<string>();
            // The dialog opens only when the trigger is entered by the player's own collider.
            EngineLoop.Send(who, "OnTriggerEnter", RpgPlayerController.Instance.GetComponent<Collider>());
            // The loop stops once the dialog root hides. The cap of ten stops it if the box never
            // closes.
            while (_dialogView.Root.activeSelf && phrases.Count < 10)
            {
                phrases.Add(_dialogView.PhraseText.text);
                _dialogView.NextBtn.onClick.Invoke();
            }
            // A frame after closing lets the scripts that react to the dialog's end run before the
            // test checks them.
            EngineLoop.Frame();
            return phrases;
        }

        [Fact]
        public void NpcDialogsMoveStoryQuestsOnAndPayTheirReward()
        {
            var qc = MakeStoryScene();
            var elder = MakeNpc("Elder");
            EngineLoop.Frame();
            // Reload stands for a relaunch with the same story progress and rebuilds the objects
            // that qc and elder refer to.
            void Reload() { Restart(); qc = MakeStoryScene(); elder = MakeNpc("Elder"); EngineLoop.Frame(); }

            // At the start the current quest is the greeting, and its sign marks the elder as
            // having something to say.
            Assert.Equal("QuestElderName", QuestController.CurrentQuestName);
            Assert.True(elder.sign.activeSelf);
            // Another animal walking into the elder opens no dialog.
            EngineLoop.Send(elder.gameObject, "OnTriggerEnter", Ui<BoxCollider>("Boar"));
            Assert.False(_dialogView.Root.activeSelf);
            elder.transform.rotation = Quaternion.Euler(0, 135, 0);     // the camera turns to look from behind the elder
            Assert.Equal(new[] { "ElderGreeting_1", "ElderGreeting_2" }, Talk(elder.gameObject));
            Assert.Equal(QuestController.QuestState.QUEST_COMPLETED, qc.GetCurrentQuestState());
            EngineLoop.Run(1);
            // The elder faces 135°, and the camera ends near 135 + 180 = 315, looking from behind
            // him.
            Assert.InRange(RpgCameraController.Instance.camRotationAngle, 310f, 320f);

            elder.transform.rotation = Quaternion.Euler(0, 200, 0);     // past north: the short way round
            Talk(elder.gameObject);
            EngineLoop.Run(1);
            // At 200° the target is 200 + 180 = 380, which wraps to 20, so the camera turns past
            // north instead of back through 180.
            Assert.InRange(RpgCameraController.Instance.camRotationAngle, 15f, 25f);
            // Handing in the completed greeting pays 100 coins and 50 XP and moves on to
            // quest_rabbits, which is offered but not yet started.
            Assert.Equal(100, RpgData.CoinsAmount);
            Assert.Equal(50, RpgPlayerController.Instance.RPGSYS.CurrentXp);
            Assert.Equal("quest_rabbits", qc.CurrentQuest.questId);
            Assert.Equal(QuestController.QuestState.QUEST_AVAILABLE, qc.GetCurrentQuestState());

            // Accepting the quest switches on its model and hides the sign until there is
            // something to hand in.
            Assert.Equal(new[] { "ElderRabbits_1", "ElderRabbits_2" }, Talk(elder.gameObject));
            Assert.Equal(QuestController.QuestState.QUEST_ACTIVE, qc.GetCurrentQuestState());
            Assert.True(qc.questsModels[1].activeSelf);
            Assert.False(elder.sign.activeSelf);
            Assert.Equal(new[] { "ElderIdle_1", "ElderIdle_2" }, Talk(elder.gameObject));

            // Two rabbits are not enough. The zebra does not count toward this quest.
            KillMob("rabbit");
            KillMob("zebra");
            KillMob("rabbit");
            Assert.Equal(QuestController.QuestState.QUEST_ACTIVE, qc.GetCurrentQuestState());

            // The rabbit count survives the reload, so a third rabbit after restarting completes
            // the quest.
            Reload();
            KillMob("rabbit");
            Assert.Equal(QuestController.QuestState.QUEST_COMPLETED, qc.GetCurrentQuestState());
            Reload();
            Assert.True(elder.sign.activeSelf);
            Assert.Equal(new[] { "ElderRabbitsDone_1", "ElderRabbitsDone_2" }, Talk(elder.gameObject));
            // The rabbit quest pays 300, taking the total from 100 to 400, and the story moves on
            // to quest_zebras.
            Assert.Equal(400, RpgData.CoinsAmount);
            Assert.Equal("quest_zebras", qc.CurrentQuest.questId);

            Reload();
            Assert.Equal(new[] { "ElderZebras_1", "ElderZebras_2" }, Talk(elder.gameObject));
            KillMob("zebra");
            KillMob("zebra");
            Talk(elder.gameObject);
            // The zebra hand-in pays 700, taking the total from 400 to 1100. There is no quest
            // after it, so CurrentQuest is null.
            Assert.Equal(1100, RpgData.CoinsAmount);
            Assert.Null(qc.CurrentQuest);
            // With no current quest, later kills and check-ins must not raise the sign again.
            KillMob("zebra");
            qc.CheckInItem(new ItemName { name = "zebra" });
            Assert.False(elder.sign.activeSelf);
            NoErrors();
        }

        [Fact]
        public void DialogErrandStartsAndEndsWithItsDialogs()
        {
            MakeStoryScene();
            DialogAction errand = null, broken = null;
            // Two actions are built the same way. Errand's start and end dialogs exist in the
            // scene, but Nowhere's do not.
            foreach (var start in new[] { "Errand", "Nowhere" })
            {
                var go = new GameObject(start);
                go.SetActive(false);
                var a = go.AddComponent<DialogAction>();
                a.sign = new GameObject("Sign");
                a.startDialog = new DialogName { name = start };
                a.endDialog = new DialogName { name = start + "Done" };
                a.onActionStarted = new UnityEngine.Events.UnityEvent();
                a.onActionOver = new UnityEngine.Events.UnityEvent();
                go.SetActive(true);
                if (errand == null) errand = a; else broken = a;
            }
            int started = 0, over = 0;
            errand.onActionStarted.AddListener(() => started++);
            errand.onActionOver.AddListener(() => over++);
            // The listeners count how many times each event fires, and each should fire once.
            EngineLoop.Frame();

            Assert.True(errand.sign.activeSelf);
            // The first talk plays the start dialog, fires onActionStarted and hides the sign.
            Assert.Equal(new[] { "Errand_1", "Errand_2" }, Talk(errand.gameObject));
            Assert.Equal(1, started);
            Assert.False(errand.sign.activeSelf);
            // While the errand is in progress, talking opens no dialog.
            Assert.Empty(Talk(errand.gameObject));

            // CompleteAction raises the sign again so that the end dialog can be played once.
            errand.CompleteAction();
            Assert.True(errand.sign.activeSelf);
            Assert.Equal(new[] { "ErrandDone_1", "ErrandDone_2" }, Talk(errand.gameObject));
            Assert.Equal(1, over);
            Assert.False(errand.sign.activeSelf);
            Assert.Empty(Talk(errand.gameObject));
            NoErrors();

            // A dialog the scene lacks opens nothing and the errand stays unstarted.
            Assert.Empty(Talk(broken.gameObject));
            // The missing dialog is reported in the log, nothing plays, and the sign stays up.
            Assert.Contains("Error: Dialog [Nowhere] not found", Log);
            Assert.True(broken.sign.activeSelf);
        }

        // ---- Job 11: badges and achievements ----

        private static T Localized<T>(string name, Transform parent = null) where T : Component
        {
            var c = Ui<T>(name, parent);
            // The assertions below expect term keys such as Badge_SECOND_FLOOR_Desc in these
            // texts.
            c.gameObject.AddComponent<I2.Loc.Localize>();
            return c;
        }


        private BadgeUIController _notice;
        private AchivmentController _details;
        private GameObject _achievements;

        /// <summary>The badge notice, the character window's achievements tab and its details panel.</summary>
        private void MakeBadgeScene()
        {
            // The badges controller is created first, ahead of the notice and achievement views
            // built after it.
            new GameObject("Badges").AddComponent<BadgesController>();
            var notice = new GameObject("BadgeNotice");
            notice.SetActive(false);
            _notice = notice.AddComponent<BadgeUIController>();
            _notice.Root = new GameObject("Root");
            _notice.Root.SetActive(false);
            _notice.badgeMainText = Localized<Text>("Main", _notice.Root.transform);
            _notice.badgeDescriptionText = Localized<Text>("Desc", _notice.Root.transform);
            _notice.badgeImage = Ui<Image>("Image", _notice.Root.transform);
            notice.SetActive(true);

            // Opening a badge's details is expected to hide AchievementsWindow.
            var window = Ui<CharacterWindowUIController>("CharacterWindow");
            window.AchievementsWindow = _achievements = new GameObject("Achievements");
            window.AchievementDetails = new GameObject("Details");
            window.AchievementDetails.SetActive(false);
            var d = new GameObject("DetailsView");
            d.SetActive(false);
            _details = d.AddComponent<AchivmentController>();
            _details.Title = Localized<Text>("Title", d.transform);
            _details.Description = Localized<Text>("Description", d.transform);
            _details.DoneOrNot = Localized<Text>("Done", d.transform);
            _details.DoneOrNotRoot = _details.DoneOrNot.gameObject;
            _details.RewardXp = Ui<Text>("Xp", d.transform);
            _details.RewardCoins = Ui<Text>("Coins", d.transform);
            _details.Image = Ui<Image>("Image", d.transform);
            d.SetActive(true);

            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            // The badge button template sits under an inactive parent, so only the copies built
            // into the container count.
            var badge = Ui<AchivmentsButtonController>("Badge", prefabs.transform);
            var manager = new GameObject("AchievementsList");
            manager.SetActive(false);
            var m = manager.AddComponent<AchievementsUIManager>();
            // Set fills the manager's _container and _badgePrefab fields by name, and both are set
            // before the manager is activated.
            Set(m, "_container", _achievements);
            Set(m, "_badgePrefab", badge.gameObject);
            manager.SetActive(true);
        }

        private AchivmentsButtonController BadgeView(MissionType type)
        {
            // Inactive buttons are included so a badge can be found even while the achievements
            // window is hidden.
            return _achievements.GetComponentsInChildren<AchivmentsButtonController>(true).Single(b => b.BadgeData.type == type);
        }

        [Fact]
        public void CompletedMissionsPayTheirBadgeAndShowInAchievements()
        {
            var player = MakePlayer();
            MakeBadgeScene();
            EngineLoop.Frame();
            // Every BadgeConfig entry gets one button. An unearned badge is drawn at alpha 0.3.
            Assert.Equal(BadgeConfig.Data.Count, _achievements.GetComponentsInChildren<AchivmentsButtonController>().Length);
            Assert.Equal(0.3f, BadgeView(MissionType.SECOND_FLOOR).GetComponent<Image>().color.a);

            // Finishing the second-floor build pays that badge's coins and XP, shows the notice
            // and brings its button to full alpha.
            RpgData.BuildHomeElement(HomeItemType.ISLAND_BRIDGE_SECOND_FLOOR, 30);
            Assert.True(_notice.Root.activeSelf);
            Assert.Equal("Badge_SECOND_FLOOR_Title", _notice.badgeDescriptionText.text);
            var data = BadgeConfig.Data.Single(b => b.type == MissionType.SECOND_FLOOR);
            Assert.Equal(data.coins, RpgData.CoinsAmount);
            Assert.Equal(data.experiance, player.CurrentXp);
            Assert.Equal(1f, BadgeView(MissionType.SECOND_FLOOR).GetComponent<Image>().color.a);
            // The notice hides by itself a little under 3.1 seconds after it appears.
            EngineLoop.Run(3.1f);
            Assert.False(_notice.Root.activeSelf);

            // Clicking a badge swaps the list for its details. The done marker shows only for an
            // earned badge, so KILLED_20 hides it.
            BadgeView(MissionType.SECOND_FLOOR).Btn.onClick.Invoke();
            Assert.False(_achievements.activeSelf);
            Assert.Equal("Badge_SECOND_FLOOR_Desc", _details.Description.text);
            Assert.Equal(data.coins.ToString(), _details.RewardCoins.text);
            Assert.True(_details.DoneOrNotRoot.activeSelf);
            _achievements.SetActive(true);
            BadgeView(MissionType.KILLED_20).Btn.onClick.Invoke();
            Assert.False(_details.DoneOrNotRoot.activeSelf);
            NoErrors();

            // A 0-minute build is over at once; its badge still shows earned after a restart.
            RpgData.BuildHomeElement(HomeItemType.ISLAND_ROCK_ISLAND, 0);
            // The 0-minute build completes at once, and after the relaunch its badge is still
            // drawn as earned.
            Restart();
            MakePlayer();
            MakeBadgeScene();
            EngineLoop.Frame();
            Assert.Equal(1f, BadgeView(MissionType.OPEN_ROCK).GetComponent<Image>().color.a);
        }

        [Fact]
        public void KillBadgesPayOnceOnTheFirstAndTwentiethKill()
        {
            MakePlayer();
            MakeBadgeScene();
            EngineLoop.Frame();
            KillMob("rabbit");
            // The first kill earns KILLED_FIRST and pays its coins.
            int first = BadgeConfig.Data.Single(b => b.type == MissionType.KILLED_FIRST).coins;
            Assert.Equal(first, RpgData.CoinsAmount);
            Assert.Equal(1f, BadgeView(MissionType.KILLED_FIRST).GetComponent<Image>().color.a);
            // Nineteen more kills make twenty, which earns KILLED_20 on top of the first reward.
            for (int i = 0; i < 19; i++) KillMob("rabbit");
            Assert.Equal(first + BadgeConfig.Data.Single(b => b.type == MissionType.KILLED_20).coins, RpgData.CoinsAmount);
            Assert.Equal(1f, BadgeView(MissionType.KILLED_20).GetComponent<Image>().color.a);
            // The twenty-first kill leaves the coins unchanged, so each badge pays only once.
            KillMob("rabbit");
            Assert.Equal(first + BadgeConfig.Data.Single(b => b.type == MissionType.KILLED_20).coins, RpgData.CoinsAmount);
        }
    }
}
