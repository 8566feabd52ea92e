/*
 * Tests the skin and home-island features end to end through the test game loop. Each test builds
 * a small scene from bare GameObjects and components and wires the UI fields those components
 * read. It then calls the same handlers a player's taps would reach and checks coins, worn
 * materials and which objects are active. Helpers build the shared pieces: hidden window roots,
 * the player with its skin manager, a skin grid, the player's menu copy and the home island with
 * every buyable element. Several tests call Restart and rebuild the scene to check that purchases
 * come back from saved data. Shared skin config is changed only inside try/finally.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.Skins;
using Xunit;

namespace Velnotia.Tests
{
    /// <summary>Jobs 15 (skins: preview, buy, apply) and 16 (building home-island elements).</summary>
    public class SkinHomeTests : GameTest
    {
        private static GameObject Window(AbstractUIConroller ui)
        {
            // The root starts inactive, so a later activeSelf check on it shows whether the
            // controller opened its window.
            ui.Root = new GameObject(ui.name + "Root");
            ui.Root.SetActive(false);
            return ui.Root;
        }

        /// <summary>A game scene with the player's animal, the skin manager and the out-of-money window.</summary>
        private static GameObject BuildPlayer()
        {
            // The skin manager and the out-of-money window are created before SpawnPlayer, so the
            // player appears in a scene that already holds them.
            Ui<SkinManager>("SkinManager");
            Window(Ui<OutOfMoneyUIController>("OutOfMoney"));
            return SpawnPlayer().gameObject;
        }

        /// <summary>A skin window's grid (tab and button prefabs, scroll area, name label) under the window's root.</summary>
        private static TGrid Grid<TGrid, TButton>(GameObject root) where TGrid : AbstractChangeColorController where TButton : AbstractChangeSkinButtonController
        {
            // The grid sits under the window root, so hiding the root also hides the grid.
            var grid = Ui<TGrid>("Colors", root.transform);
            grid.TabPrefab = new GameObject("TabPrefab");
            // The button prefab gets an icon image and a selection glow as children; the tests
            // later read BtnImage.sprite and SelectedGlow on each clone made from it.
            grid.ButtonPrefab = Ui<TButton>("ButtonPrefab");
            grid.ButtonPrefab.BtnImage = Ui<Image>("Icon", grid.ButtonPrefab.transform);
            grid.ButtonPrefab.SelectedGlow = Ui<Image>("Glow", grid.ButtonPrefab.transform);
            // Buttons are spawned into ScrollArea, which is why the tests count its children and
            // search it for button controllers.
            grid.ScrollArea = new GameObject("ScrollArea");
            grid.ScrollArea.transform.SetParent(root.transform);
            grid.SkinNameLocalize = Ui<I2.Loc.Localize>("SkinName", root.transform);
            // A Text is added beside the Localize component, and the tests read that Text for the
            // shown skin name.
            grid.SkinNameLocalize.gameObject.AddComponent<Text>();
            return grid;
        }

        /// <summary>
        /// Reads the sharedMaterial of the renderer held by the object's skin changer, which tells
        /// which skin material is on. It throws if the object has no AbstractSkinChanger.
        /// </summary>
        private static Material Worn(GameObject go) { return go.GetComponent<AbstractSkinChanger>().MeshRenderer.sharedMaterial; }

        // The player's menu copy and the character window with its skin grid.
        private static GameObject PlayerMenu(out CharacterWindowUIController window, out PlayerChangeColorUIController grid)
        {
            var menu = new GameObject("PlayerMenu");
            // The menu copy gets the player's model id, the same id the saved skin is stored
            // under.
            menu.AddComponent<ObjectId>().Id = RpgData.ModelId;
            menu.AddComponent<PlayerSkinChanger>().MeshRenderer = Ui<SkinnedMeshRenderer>("MenuBody", menu.transform);
            // Registering the copy on GeneralActions is how the character window finds the object
            // it previews skins on.
            GeneralActions.Instance.PlayerMenuGO = menu;
            window = Ui<CharacterWindowUIController>("CharacterWindow");
            grid = Grid<PlayerChangeColorUIController, PlayerChangeSkinButtonController>(Window(window));
            // SkinPrice is the price panel the tests expect to show only while an unowned skin is
            // previewed. SkinPriceLabel holds its number.
            window.SkinPrice = new GameObject("SkinPrice");
            window.SkinPriceLabel = Ui<Text>("SkinPriceLabel");
            window.FreePointsLabel = Ui<Text>("FreePoints");
            return menu;
        }

        [Fact]
        public void PlayerPreviewsBuysAndWearsASkinThatStaysAfterRestart()
        {
            // Coins: 2500 at the start, 2000 for skin 1 leaves 500, and skin 2 costs more than
            // that.
            var skins = SkinsConfig.SkinsData;
            RpgData.AddCoins(2500);
            var player = BuildPlayer();
            var menu = PlayerMenu(out var window, out var grid);
            // With IsUnlited set, the menu copy shows the materialUnlited variant of each skin,
            // while the player in the world keeps materialReal.
            menu.GetComponent<PlayerSkinChanger>().IsUnlited = true;
            // After one frame the player wears skin 0 because nothing is saved yet.
            EngineLoop.Frame();
            Assert.Same(skins[0].materialReal, Worn(player));

            PlayerBarUIController.Instance.OpenCharacterWindow();
            EngineLoop.Frame();
            var buttons = grid.ScrollArea.GetComponentsInChildren<PlayerChangeSkinButtonController>();
            // One button per configured skin, three in this config, and their icons follow the
            // config's order.
            Assert.Equal(3, grid.ScrollArea.transform.childCount);
            Assert.Equal(skins.Select(k => k.Image), buttons.Select(b => b.BtnImage.sprite));

            // A priced skin not owned is previewed on the menu copy, with its price.
            buttons[1].OnChangeBtnAction();
            // Tapping the button for skin 1 shows its price, name and glow. The skin goes only on
            // the menu copy, and the player still wears skin 0.
            Assert.True(window.SkinPrice.activeSelf);
            Assert.Equal("2000", window.SkinPriceLabel.text);
            Assert.Equal("Skin1", grid.SkinNameLocalize.GetComponent<Text>().text);
            Assert.True(buttons[1].SelectedGlow.gameObject.activeSelf);
            Assert.Same(skins[1].materialUnlited, Worn(menu));
            Assert.Same(skins[0].materialReal, Worn(player));

            // Buying takes the 2000 and puts the skin on the player at once: 2500 − 2000 = 500
            // left, and the price panel hides because the skin is now owned.
            window.BuySkin();
            Assert.Equal(500, RpgData.CoinsAmount);
            Assert.False(window.SkinPrice.activeSelf);
            Assert.Same(skins[1].materialReal, Worn(player));

            // Too few coins for the next one: the out-of-money window, nothing taken.
            buttons[2].OnChangeBtnAction();
            // Skin 2 needs more than the 500 left, so the buy opens the out-of-money window and
            // leaves the coins untouched.
            window.BuySkin();
            Assert.True(OutOfMoneyUIController.I.Root.activeSelf);
            Assert.Equal(500, RpgData.CoinsAmount);

            // Closing the window puts the bought skin back on the preview.
            window.Close();
            // Closing drops the unbought preview of skin 2. The menu copy goes back to the owned
            // skin 1 in its unlit variant.
            Assert.False(window.SkinPrice.activeSelf);
            Assert.Same(skins[1].materialUnlited, Worn(menu));

            // Restart drops the scene, and BuildPlayer makes a new player. The player's skin 1 can
            // only come from saved data.
            Restart();
            player = BuildPlayer();
            EngineLoop.Frame();
            Assert.Same(skins[1].materialReal, Worn(player));
        }

        [Fact]
        public void ASkinIsSavedAndPutBackByItsIdWhereverItStandsInTheList()
        {
            // The list is the shared static config, so the swap below is undone in finally even if
            // an assertion fails.
            var skins = SkinsConfig.SkinsData;
            skins.Reverse(1, 2); // skin id 2 at list place 1, skin id 1 at place 2
            // After the swap, list place and skin id differ. The checks pass only if saving and
            // loading go by id, not by index.
            try
            {
                RpgData.AddCoins(3000);
                SkinManager.SetLastSkinById(RpgData.ModelId, 99); // a saved skin that this config no longer has
                var player = BuildPlayer();
                var menu = PlayerMenu(out var window, out var grid);
                // The saved id 99 is missing from the config, and loading must not log an error.
                // The player then falls back to a default skin.
                EngineLoop.Frame();
                NoErrors();

                PlayerBarUIController.Instance.OpenCharacterWindow();
                EngineLoop.Frame();
                // Button 1 now shows the config entry at list place 1, the skin with id 2. The
                // 3000 coins cover its price.
                grid.ScrollArea.GetComponentsInChildren<PlayerChangeSkinButtonController>()[1].OnChangeBtnAction();
                window.BuySkin();
                // No IsUnlited here, so after closing the menu copy wears materialReal of the
                // bought skin.
                window.Close();
                Assert.False(window.SkinPrice.activeSelf);
                Assert.Same(skins[1].materialReal, Worn(menu));
                Assert.Same(skins[1].materialReal, Worn(player));

                // After the restart, the player again wears the same list entry. Its saved id led
                // back to it at place 1.
                Restart();
                player = BuildPlayer();
                EngineLoop.Frame();
                Assert.Same(skins[1].materialReal, Worn(player));
            }
            finally
            {
                // Reverse(1, 2) again swaps places 1 and 2 back, which restores the config for
                // other tests.
                skins.Reverse(1, 2);
            }
        }

        [Fact]
        public void CubWearsTheSkinBoughtInItsWindowOnEveryModelItSwitchesTo()
        {
            var skins = SkinsConfig.SkinsData;
            // 3000 coins buy skin 2 exactly, which leaves 0.
            RpgData.AddCoins(3000);
            BuildPlayer();
            // Adds a cub named Kit to the saved family. Its id links the scene cub, the family row
            // and the saved skin.
            var data = CubSystem.AddCub("Kit", true);
            var menuCub = new GameObject("CubMenu");
            // The shared cub menu object starts inactive. The skin window shows previews on it
            // even so.
            menuCub.SetActive(false);
            menuCub.AddComponent<CubSkinChanger>().MeshRenderer = Ui<SkinnedMeshRenderer>("MenuBody", menuCub.transform);
            GeneralActions.Instance.SharedCubMenuGO = menuCub;
            // The cub's skin window uses the same grid helper as the player's, with cub button and
            // grid types.
            var window = Ui<CubSkinChangerUIController>("CubSkinWindow");
            var grid = Grid<CubChangeColorUIController, CubChangeSkinButtonController>(Window(window));
            window.SkinPrice = new GameObject("SkinPrice");
            window.SkinPriceLabel = Ui<Text>("SkinPriceLabel");

            // The cub in the scene, with a near and a far model.
            var cub = new GameObject("Cub");
            // The cub stays inactive until its models, LOD list and skin changer are set, so its
            // controllers start with all of them present.
            cub.SetActive(false);
            cub.AddComponent<CubIdHolder>().Id = data.id.ToString();
            // Two LODs: the near model up to a distance of 10 and the far model up to 1000.
            var lods = new[] { 10f, 1000f }.Select(d => new CubController.LodGroup { Model = new GameObject("Lod" + d), MaxDistance = d }).ToArray();
            // Each Body renderer is created under its LOD model, and that model is then parented
            // to the cub.
            foreach (var lod in lods) Ui<SkinnedMeshRenderer>("Body", lod.Model.transform).transform.parent.SetParent(cub.transform);
            cub.AddComponent<CubController>().LodGroups = lods;
            // The skin changer starts on the near model's renderer. The far model gets the skin
            // only through the LOD switch checked at the end.
            cub.AddComponent<CubSkinChanger>().MeshRenderer = lods[0].Model.GetComponentInChildren<SkinnedMeshRenderer>();
            cub.SetActive(true);

            // The cub's row in the family list opens its skin window.
            var row = new GameObject("Row");
            // The row is built inactive so FamilyItemView starts with its member id and bars
            // already set.
            row.SetActive(false);
            var view = row.AddComponent<FamilyItemView>();
            view.memberId = data.id;
            view.memberName = Ui<Text>("Name");
            // All four bars share one ProgressBarGradient, which needs only a fill image.
            view.generalProgressBar = view.hungerBar = view.happinessBar = view.healthBar = Ui<ProgressBarGradient>("Bar");
            view.generalProgressBar.progressBar = Ui<Image>("Fill");
            row.SetActive(true);
            EngineLoop.Frame();
            // Opening the skin view from the row must show the cub skin window for this member.
            view.ShowChangeSkinView();
            EngineLoop.Frame();
            Assert.True(window.Root.activeSelf);

            var buttons = grid.ScrollArea.GetComponentsInChildren<CubChangeSkinButtonController>();
            // Skin 2 is previewed on the shared menu cub with its materialReal, since this menu
            // object has no IsUnlited flag set.
            buttons[2].OnChangeBtnAction();
            Assert.Equal("3000", window.SkinPriceLabel.text);
            Assert.Same(skins[2].materialReal, Worn(menuCub));
            // 3000 − 3000 = 0 coins. The skin goes on the scene cub and is saved under the cub's
            // id string.
            window.BuySkin();
            Assert.Equal(0, RpgData.CoinsAmount);
            Assert.Same(skins[2].materialReal, Worn(cub));
            Assert.Same(skins[2].materialReal, SkinManager.GetLastSkinById(data.id.ToString()).materialReal);

            // Moving away switches the cub to its far model, which wears the saved skin too.
            cub.transform.position = new Vector3(0, 0, 100);
            // At z = 100 the cub is past the near model's 10 but within the far model's 1000. The
            // near model hides, and the far one must wear the saved skin.
            EngineLoop.Frame();
            Assert.False(lods[0].Model.activeSelf);
            Assert.Same(skins[2].materialReal, lods[1].Model.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial);
        }

        /// <summary>
        /// Space-separated pairs of fieldName:suffix. The field name must match a public
        /// ElementToBuy field on BuyableObjectsController, and "ISLAND_" + suffix must name a
        /// HomeItemType value. GetField returns null for an unknown name, and Enum.Parse throws for
        /// an unknown value.
        /// </summary>
        private const string Elements = "skeleton:DECOR_SKELETON laguna:DECOR_LAGUNA statueOfMasterChee:STATUE_OF_MASTER_CHEE "
            + "decoration1:DECOR_1 decoration2:DECOR_2 decoration3:DECOR_3 decoration4:DECOR_4 magicTree:MAGIC_TREE "
            + "LockWallToBeach:LOCK_WALL_BEACH rock:ROCK house2:HOUSE_2 boat:BOAT chickens:CHICKENS trailer:TRAILER "
            + "decoration5:DECOR_5 goldenFish:GOLDEN_FISH LockWallToTheIsland:LOCK_WALL_ISLAND Totem1:TOTEM_1 "
            + "Totem2:TOTEM_2 Totem3:TOTEM_3 rockIsland:ROCK_ISLAND fishNet:FISH_NET BridgeSecondFloor:BRIDGE_SECOND_FLOOR";

        /// <summary>The home island: player, badge notice, ads and money notice, info window, cut scenes, and every buyable element with its trigger and timer.</summary>
        private static BuyableObjectsController BuildHome()
        {
            // The home island needs the player, badges, ads, the money notice, the info window and
            // the cut scenes to exist first, since buying and building reach all of them.
            BuildPlayer();
            Ui<BadgesController>("Badges");
            var badge = Ui<BadgeUIController>("BadgeNotice");
            Window(badge);
            // These Text components sit beside Localize components, so localized terms are written
            // into Text the tests can read.
            badge.badgeMainText = Ui<I2.Loc.Localize>("BadgeMain").gameObject.AddComponent<Text>();
            badge.badgeDescriptionText = Ui<I2.Loc.Localize>("BadgeDesc").gameObject.AddComponent<Text>();
            badge.badgeImage = Ui<Image>("BadgeImage");
            Ui<AdsController>("Ads");
            var money = Ui<InfoAboutReceiveMoney>("ReceiveMoney");
            Window(money);
            money.text = Ui<I2.Loc.Localize>("MoneyText").gameObject.AddComponent<Text>();
            // Gold and Meat share one icon object, enough for the notice to toggle.
            money.Gold = money.Meat = new GameObject("Icons");

            var info = Ui<InfoAboutBuyaleController>("InfoAboutBuyable");
            Window(info);
            info.Photo = Ui<Image>("Photo");
            info.Description = Ui<I2.Loc.Localize>("Description").gameObject.AddComponent<Text>();
            info.Title = Ui<I2.Loc.Localize>("Title").gameObject.AddComponent<Text>();
            info.Price = Ui<Text>("Price");
            info.ConstructionTimerText = Ui<Text>("ConstructionTimer");
            info.InfoBtn = new GameObject("InfoBtn");
            // The info button starts hidden. Offer checks that entering a trigger turns it on.
            info.InfoBtn.SetActive(false);
            info.BuyButton = new GameObject("BuyBtn");
            info.SkipButton = new GameObject("SkipBtn");

            // The cut-scene phrase keys are registered first, and then the dialogs that use them.
            // StatueInfo is the dialog the statue purchase is checked against.
            CutScenes("HomeIntroPhrase", "StatueInfoPhrase");
            Ui<HomeCutSceneController>("HomeCutScene").dialogs = new[]
            {
                new CutSceneDialog { dialogName = "HomeIntro", phraseKeys = new[] { "HomeIntroPhrase" } },
                new CutSceneDialog { dialogName = "StatueInfo", phraseKeys = new[] { "StatueInfoPhrase" } },
            };

            var home = new GameObject("BuyableObjects");
            // The home object stays inactive while every element is filled in. In Unity, the
            // controller's Awake and OnEnable run only when it becomes active, so they see
            // complete data.
            home.SetActive(false);
            var buyable = home.AddComponent<BuyableObjectsController>();
            foreach (var pair in Elements.Split(' ').Select(e => e.Split(':')))
            {
                var e = new BuyableObjectsController.ElementToBuy
                {
                    homeItemType = (HomeItemType)System.Enum.Parse(typeof(HomeItemType), "ISLAND_" + pair[1]),
                    nameKey = pair[0] + "Name", descriptionKey = pair[0] + "Desc", photo = new Sprite(),
                    model = new GameObject(pair[0]), trigger = new GameObject(pair[0] + "Trigger"),
                    previewCamera = new GameObject(pair[0] + "PreviewCamera"),
                };
                // Lock wall models start active, because the wall stands until bought. Every other
                // model starts hidden until built.
                e.model.SetActive(pair[0].StartsWith("LockWall"));
                e.previewCamera.SetActive(false);
                var trigger = e.trigger.AddComponent<ElementToBuyTrigger>();
                // The trigger knows its element's model and type, so entering it can offer that
                // element.
                trigger.elementToBuy = e.model;
                trigger.itemType = e.homeItemType;
                trigger.elementIcon = new GameObject(pair[0] + "Icon");
                e.constructionTimer = new GameObject(pair[0] + "Timer");
                // The timer sits under the trigger, so it goes away with the trigger once the
                // element is built.
                e.constructionTimer.transform.SetParent(e.trigger.transform);
                e.constructionTimer.AddComponent<HomeElementTimer>().timer = Ui<TMPro.TextMeshPro>("TimerLabel", e.constructionTimer.transform);
                // Each element is stored by reflection into the public field named like it. The
                // tests then read elements as buyable.laguna and the like.
                typeof(BuyableObjectsController).GetField(pair[0]).SetValue(buyable, e);
            }
            // Only these elements get prices or a build time. The others keep their default
            // fields.
            buyable.statueOfMasterChee.price = 1000;
            // 90 here is shown as "01:30:00", that is 90 minutes.
            buyable.statueOfMasterChee.timeToConstruct = 90;
            buyable.LockWallToBeach.price = 500;
            buyable.laguna.price = 300;
            home.SetActive(true);
            return buyable;
        }

        /// <summary>The player walks into the element's trigger and taps the info button.</summary>
        private static InfoAboutBuyaleController Offer(BuyableObjectsController.ElementToBuy e)
        {
            // The trigger receives the player's collider as if the player walked in. This must
            // show the info button before Open can be called.
            EngineLoop.Send(e.trigger, "OnTriggerEnter", RpgPlayerController.Instance.GetComponent<Collider>());
            Assert.True(InfoAboutBuyaleController.Instance.InfoBtn.activeSelf);
            InfoAboutBuyaleController.Instance.Open();
            return InfoAboutBuyaleController.Instance;
        }

        private static string TimerLabel(BuyableObjectsController.ElementToBuy e)
        {
            // Reads the countdown text shown over the element's trigger.
            return e.constructionTimer.GetComponent<HomeElementTimer>().timer.text;
        }

        [Fact]
        public void BuyingHomeElementsBuildsThemAndTheirStateComesBackAfterRestart()
        {
            // Coins: 2000 − 1000 statue − 500 wall − 300 laguna = 200, plus the laguna badge
            // reward.
            RpgData.AddCoins(2000);
            var home = BuildHome();
            // Two seconds let the home scene and its cut scenes settle before the first offer.
            EngineLoop.Run(2);
            var statue = home.statueOfMasterChee;

            // The offer: what it is, its price and its build time.
            var info = Offer(statue);
            Assert.True(info.Root.activeSelf);
            // The element's floating icon hides while its offer is open.
            Assert.False(statue.trigger.GetComponent<ElementToBuyTrigger>().elementIcon.activeSelf);
            // Title and description show the element's keys as they are, since no translation data
            // is present.
            Assert.Equal("statueOfMasterCheeName", info.Title.text);
            Assert.Equal("statueOfMasterCheeDesc", info.Description.text);
            Assert.Same(statue.photo, info.Photo.sprite);
            Assert.Equal("1000", info.Price.text);
            Assert.Equal("01:30:00", info.ConstructionTimerText.text);

            // The preview shows the element through its own camera, until it is closed.
            info.Preview();
            // The preview shows the model through its own camera and turns off the player camera
            // and the info window. ClosePreview undoes all three.
            Assert.True(statue.model.activeSelf);
            Assert.True(statue.previewCamera.activeSelf);
            Assert.False(GameController.Instance.PlayerCamera.gameObject.activeSelf);
            Assert.False(info.Root.activeSelf);
            info.ClosePreview();
            Assert.False(statue.model.activeSelf);
            Assert.True(GameController.Instance.PlayerCamera.gameObject.activeSelf);
            Assert.True(info.Root.activeSelf);

            // Bought: coins taken, the build counts down, the statue's dialog is told.
            info.Buy();
            // 2000 − 1000 = 1000. Skip replaces Buy while the build runs.
            Assert.Equal(1000, RpgData.CoinsAmount);
            Assert.True(info.SkipButton.activeSelf);
            Assert.False(info.BuyButton.activeSelf);
            // The build counts down by the real clock: "01:2" allows a slow run ten minutes.
            EngineLoop.Run(3);
            // Three seconds into 90 minutes gives 01:29:57. The trigger's timer and the info
            // window show the same countdown.
            Assert.StartsWith("01:2", TimerLabel(statue));
            Assert.StartsWith("01:2", info.ConstructionTimerText.text);
            Assert.False(statue.model.activeSelf);
            // Trailing spaces and underscores are trimmed before comparing the dialog text with
            // the phrase key.
            Assert.Equal("StatueInfoPhrase", CutSceneController.I.boxText.text.TrimEnd(' ', '_'));

            // Elements with no build time: a lock wall comes down, a decoration shows, once their timers end.
            Offer(home.LockWallToBeach).Buy();
            // The lock wall has no build time, so its timer ends right away. The wall model hides
            // and its trigger goes with it. Coins: 1000 − 500 = 500.
            Assert.True(EngineLoop.RunUntil(() => !home.LockWallToBeach.model.activeSelf));
            Assert.False(home.LockWallToBeach.trigger.activeSelf);
            // Previewed with its preview camera left empty: the player camera and the info window still switch.
            home.laguna.previewCamera = null;
            // With previewCamera null, Preview must still show the model and switch off the player
            // camera.
            Offer(home.laguna).Preview();
            Assert.True(home.laguna.model.activeSelf);
            Assert.False(GameController.Instance.PlayerCamera.gameObject.activeSelf);
            info.ClosePreview();
            Assert.True(info.Root.activeSelf);
            // 500 − 300 = 200 coins. Opening the laguna also completes the OPEN_LAGUNA badge,
            // whose coin reward is added on top.
            info.Buy();
            Assert.True(EngineLoop.RunUntil(() => home.laguna.model.activeSelf));
            Assert.False(home.laguna.trigger.activeSelf);
            Assert.Equal(200 + BadgeConfig.Data.Single(b => b.type == MissionType.OPEN_LAGUNA).coins, RpgData.CoinsAmount);

            // An element whose trigger field is left empty shows once built, and again after a restart.
            Offer(home.decoration1);
            // The trigger is nulled after the offer opened and before Buy. Building must then
            // finish without a trigger to hide.
            home.decoration1.trigger = null;
            info.Buy();
            Assert.True(EngineLoop.RunUntil(() => home.decoration1.model.activeSelf));

            Restart();
            // The rebuilt island gets its state only from saved data. decoration1's trigger is
            // nulled again so the scene matches the first run.
            home = BuildHome();
            home.decoration1.trigger = null;
            EngineLoop.Run(1);
            Assert.True(home.decoration1.model.activeSelf);
            Assert.False(home.LockWallToBeach.model.activeSelf);
            Assert.False(home.LockWallToBeach.trigger.activeSelf);
            Assert.True(home.laguna.model.activeSelf);
            Assert.False(home.laguna.trigger.activeSelf);
            Assert.False(home.statueOfMasterChee.model.activeSelf);
            // The statue is still under construction after the restart. Its countdown follows the
            // real clock, not the restart.
            Assert.StartsWith("01:2", TimerLabel(home.statueOfMasterChee));
        }

        [Fact]
        public void TooFewCoinsOrNoVideoLeaveTheBuildAsItWas()
        {
            // 600 is short of the statue's 1000. The 1000 added later makes 1600, enough.
            RpgData.AddCoins(600);
            var statue = BuildHome().statueOfMasterChee;
            EngineLoop.Frame();
            var info = Offer(statue);
            // Failing for money opens the out-of-money window. It takes no coins, starts no build
            // and leaves the Buy button showing.
            info.Buy();
            Assert.True(OutOfMoneyUIController.I.Root.activeSelf);
            Assert.Equal(600, RpgData.CoinsAmount);
            Assert.False(RpgData.IsHomeElementUnderConstruction(HomeItemType.ISLAND_STATUE_OF_MASTER_CHEE));
            Assert.True(info.BuyButton.activeSelf);

            // No video to watch off-device: the skip is refused with a notice and the build goes on.
            RpgData.AddCoins(1000);
            // This Buy succeeds and starts the 90-minute build. Skipping needs a rewarded video,
            // which is not available here.
            info.Buy();
            info.SkipElementConstruction();
            Assert.True(InfoAboutReceiveMoney.Instance.Root.activeSelf);
            // The notice shows the ads controller's video-failed key as the text.
            Assert.Equal(AdsController.VIDEO_FAILED_KEY, InfoAboutReceiveMoney.Instance.text.text);
            EngineLoop.Run(1);
            // A failed skip leaves the build running with its countdown unchanged.
            Assert.True(RpgData.IsHomeElementUnderConstruction(HomeItemType.ISLAND_STATUE_OF_MASTER_CHEE));
            Assert.StartsWith("01:2", TimerLabel(statue));
        }
    }
}
