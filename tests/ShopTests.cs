/*
 * Drives the monetisation features through their UI as a player would: the fortune wheel, the
 * real-money shop, the starter bundle and sale offers, the coin store, rewarded video ads and
 * analytics. Small builders create each feature's objects inactive, assign their fields, then
 * activate them and usually run a frame so Awake and Start see the finished wiring. Without
 * UnityPurchasing.PaysPurchases the store fails purchases; tests that need a paid purchase set it
 * and reset it in a finally block. Saved state is checked across Restart, and the shared Log is
 * searched for analytics events and error messages, with NoExceptions at the end of most tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Velnotia.Tests
{
    // Jobs 17-21: fortune wheel, real-money shop and offers, coin store, ads, analytics.
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Fails the test when any log line starts with "Exception", so an error the engine loop
        /// only logs still counts as a failure.
        /// </summary>
        private void NoExceptions()
        {
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }

        /// <summary>
        /// The parent is set before SetActive so that an inactive object keeps its later components
        /// from waking until the caller activates it; under an inactive parent, even an active
        /// object stays inactive in the hierarchy.
        /// </summary>
        private static GameObject Go(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// The object is active by default, so T's Awake runs right away unless the parent is
        /// inactive.
        /// </summary>
        private static T Add<T>(string name, GameObject parent = null) where T : Component
        {
            return Go(name, parent).AddComponent<T>();
        }


        /// <summary>
        /// Tests invoke onClick directly to stand in for a tap, so the action runs synchronously.
        /// </summary>
        private static Button ButtonTo(string name, UnityEngine.Events.UnityAction action, GameObject parent = null)
        {
            var button = Add<Button>(name, parent);
            button.onClick.AddListener(action);
            return button;
        }

        /// <summary>
        /// Builds the received-rewards popup with Root, Gold and Meat hidden until a reward shows
        /// them. The Localize component sits on the text, and the tests expect that text to hold a
        /// key such as VIDEO_FAILED_KEY.
        /// </summary>
        private static InfoAboutReceiveMoney BuildInfo()
        {
            var go = Go("InfoAboutReceiveMoney", null, false);
            var info = go.AddComponent<InfoAboutReceiveMoney>();
            info.Root = Go("InfoWindow", go, false);
            info.text = Add<Text>("Text", info.Root);
            info.text.gameObject.AddComponent<I2.Loc.Localize>();
            info.Gold = Go("Gold", info.Root, false);
            info.Meat = Go("Meat", info.Root, false);
            go.SetActive(true);
            return info;
        }

        // ---- fortune wheel (job 17) ----

        private WheelController BuildWheel(int[] wins, int labels = 8)
        {
            // The host stays inactive until every field is set, so WheelController's start-up code
            // sees them all. The labels argument defaults to the 8 sectors of the tests; a smaller
            // count is used to provoke the length-mismatch error.
            var host = Go("Casino", null, false);
            var wheel = host.AddComponent<WheelController>();
            var window = Go("WheelWindow", null, false);
            wheel.Wheel = window.AddComponent<FortuneWheelManager>();
            wheel.Root = window;
            wheel.spinButton = ButtonTo("SpinBtn", wheel.Spin, window);
            wheel.priceLabel = Add<Text>("Price", window);
            wheel.balanceLabel = Add<Text>("Balance", window);
            wheel.winCoinsLabel = Add<Text>("Win", window);
            wheel.freeSpinCounterLabel = Add<Text>("FreeSpins", window);
            wheel.spinBtnTimerText = Add<Text>("SpinTimer", window);
            wheel.cooldownWindowTimerText = Add<Text>("CooldownTimer", window);
            // The lamps object stays inactive until its own Animator and the three lamp animators
            // exist.
            var lamps = Go("Lamps", window, false);
            wheel.controller = lamps.AddComponent<SpinningWheelController>();
            lamps.AddComponent<Animator>();
            wheel.controller.topLamps = Add<Animator>("TopLamps", window);
            wheel.controller.botLamps = Add<Animator>("BotLamps", window);
            wheel.controller.greenArrow = Add<Animator>("Arrow", window);
            lamps.SetActive(true);
            wheel.waitingWindow = Go("Waiting", window, false);
            wheel.NoFreeSpinsWindow = Go("NoFreeSpins", window, false);
            wheel.moreCoinsOfferWindow = Go("MoreCoins", window, false);
            wheel.sectorWins = wins;
            // One separate Text per sector, numbered by labels, not by the length of wins.
            wheel.sectorLabels = Enumerable.Range(0, labels).Select(i => Add<Text>("Sector", window)).ToArray();
            host.SetActive(true);

            var openButton = Go("OpenCasinoBtn", null, false);
            // SpinningWheelButtonController.Instance, used by the tests, points at this open
            // button.
            openButton.AddComponent<Button>().onClick.AddListener(openButton.AddComponent<SpinningWheelButtonController>().OnBtnClickAction);
            openButton.SetActive(true);
            // This frame runs Start, which writes each sector's prize into its label, so label 7
            // reads "80".
            EngineLoop.Frame();
            return wheel;
        }

        /// <summary>
        /// The spin button is disabled while the wheel turns. RunUntil advances the loop until the
        /// button is enabled again and reports whether that happened. The prize is then parsed from
        /// winCoinsLabel, so that label must hold a plain integer.
        /// </summary>
        private int SpinAndWait(WheelController wheel)
        {
            wheel.spinButton.onClick.Invoke();
            Assert.False(wheel.spinButton.interactable);
            Assert.True(EngineLoop.RunUntil(() => wheel.spinButton.interactable));
            return int.Parse(wheel.winCoinsLabel.text);
        }

        [Fact]
        public void WheelButtonOpensTheWheelAndAFreeSpinPaysTheSectorPrize()
        {
            int[] wins = { 10, 20, 30, 40, 50, 60, 70, 80 };
            var wheel = BuildWheel(wins);
            Assert.Equal("80", wheel.sectorLabels[7].text);

            // The wheel opens through the button controller's Instance, as a tap on the casino
            // button would.
            SpinningWheelButtonController.Instance.GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();
            Assert.True(wheel.Wheel.gameObject.activeSelf);
            // A first run starts with 3 free spins, and while they last the price label shows a
            // localisation key, not a number.
            Assert.Equal("3", wheel.freeSpinCounterLabel.text);
            Assert.Equal("Free2Key", wheel.priceLabel.text);

            // Starting from 0 coins, the balance equals the prize and the free-spin count drops
            // from 3 to 2.
            int prize = SpinAndWait(wheel);
            Assert.Contains(prize, wins);
            Assert.Equal(prize, RpgData.CoinsAmount);
            Assert.Equal(prize.ToString(), wheel.balanceLabel.text);
            Assert.Equal("2", wheel.freeSpinCounterLabel.text);
            Assert.Contains(Log, l => l.Contains("Tapjoy event: JOYCASINO / free_spin = 1"));
            NoExceptions();
        }

        [Fact]
        public void AfterTheFreeSpinsASpinCosts100AndFiveQuickSpinsStartACooldownThatAVideoCannotSkipWithoutAds()
        {
            var info = BuildInfo();
            // 100 coins are exactly one paid spin once the free spins run out.
            RpgData.AddCoins(100);
            var wheel = BuildWheel(new[] { 0, 0, 0, 1000, 1000, 1000, 1000, 0 });
            wheel.OpenWheelWindow();
            EngineLoop.Frame();
            // The three free spins use up the counter, after which the price label shows the cost
            // of 100.
            for (int i = 0; i < 3; i++) SpinAndWait(wheel);
            Assert.Equal("100", wheel.priceLabel.text);
            // The no-free-spins notice appears only after a delay, so 1.1 seconds of loop time
            // pass first.
            EngineLoop.Run(1.1f);
            Assert.True(wheel.NoFreeSpinsWindow.activeSelf);

            // The first paid spin (4th spin ever) lands on one of the lucky sectors 4-7.
            int coins = RpgData.CoinsAmount;
            // Starting from 100 coins, for example, the paid spin leaves 100 - 100 + 1000 = 1000.
            Assert.Equal(1000, SpinAndWait(wheel));
            Assert.Equal(coins - 100 + 1000, RpgData.CoinsAmount);
            Assert.Contains(Log, l => l.Contains("JOYCASINO / paid_spin"));

            // The last free spin opened the streak; the 5th spin of it starts the cooldown.
            for (int i = 0; i < 3; i++) SpinAndWait(wheel);
            Assert.True(wheel.waitingWindow.activeSelf);
            EngineLoop.Frame();
            // After one frame the spin button's timer label has been filled from the remaining
            // cooldown.
            Assert.StartsWith("01: 5", wheel.spinBtnTimerText.text);
            coins = RpgData.CoinsAmount;
            // While the cooldown runs, a press only reopens the waiting window; the button stays
            // interactable and no coins are charged.
            wheel.waitingWindow.SetActive(false);
            wheel.spinButton.onClick.Invoke();
            Assert.True(wheel.waitingWindow.activeSelf);
            Assert.True(wheel.spinButton.interactable);
            Assert.Equal(coins, RpgData.CoinsAmount);

            // No AdsController exists in this test, so skipping closes the waiting window and
            // shows the video-failed popup without clearing the cooldown.
            wheel.SkipWithAds();
            Assert.False(wheel.waitingWindow.activeSelf);
            Assert.True(info.Root.activeSelf);
            Assert.Equal(AdsController.VIDEO_FAILED_KEY, info.text.text);

            // A relaunch a day later refills the free spins but keeps the cooldown.
            PlayerPrefs.SetString("velnotia_spin_last_time", (TimelineUtils.CurrentTimeMilis() - 25L * 3600 * 1000).ToString());
            Restart();
            wheel = BuildWheel(new[] { 0, 0, 0, 1000, 1000, 1000, 1000, 0 });
            wheel.OpenWheelWindow();
            Assert.Equal("3", wheel.freeSpinCounterLabel.text);
            wheel.spinButton.onClick.Invoke();
            Assert.True(wheel.waitingWindow.activeSelf);
            // The spin is refused by the cooldown, so the static free-spin count stays at 3.
            Assert.Equal(3, WheelController.FreeSpinCount);
            NoExceptions();
        }

        [Fact]
        public void WithoutFreeSpinsOrCoinsTheMoreCoinsOfferOpensOncePerRun()
        {
            // Marking the last spin as now keeps the free spins from refilling; with 0 coins the
            // price of 100 shows in lackingFundsColor.
            PlayerPrefs.SetString("velnotia_spin_last_time", TimelineUtils.CurrentTimeMilis().ToString());
            var wheel = BuildWheel(new int[8]);
            wheel.OpenWheelWindow();
            Assert.Equal("100", wheel.priceLabel.text);
            Assert.Equal(wheel.lackingFundsColor, wheel.priceLabel.color);
            wheel.spinButton.onClick.Invoke();
            Assert.True(wheel.moreCoinsOfferWindow.activeSelf);

            // After the offer window is closed, a second press does not reopen it within the same
            // run.
            wheel.moreCoinsOfferWindow.SetActive(false);
            wheel.spinButton.onClick.Invoke();
            Assert.False(wheel.moreCoinsOfferWindow.activeSelf);

            // A sector label missing in the scene is reported; the wheel still spins.
            Restart();
            // Seven labels for eight sectors logs the mismatch error. After Restart the offer
            // opens again, so its once-per-run flag does not survive a relaunch.
            wheel = BuildWheel(new int[8], 7);
            Assert.Contains("Error: Label length and sectors must be equal", Log);
            wheel.spinButton.onClick.Invoke();
            Assert.True(wheel.moreCoinsOfferWindow.activeSelf);
            NoExceptions();
        }

        // ---- real-money shop (job 18) ----

        private ShopUIController BuildShop(out Text price, bool start = true)
        {
            // The Purchaser starts on the next frame. Passing start as false lets a test act
            // before that frame, while the store is still uninitialised.
            Add<Purchaser>("Purchaser");
            var go = Go("Shop", null, false);
            var shop = go.AddComponent<ShopUIController>();
            shop.Root = Go("ShopWindow", go, false);
            shop.ScrollViewAnimator = Add<Animator>("ScrollView", shop.Root);
            // The animator starts disabled so the test can see that opening the shop enables it.
            shop.ScrollViewAnimator.enabled = false;
            price = Add<Text>("Price3000", shop.Root);
            // The placeholder price tells whether the store has written its own price; once
            // initialised, it writes "--".
            price.text = "0.99 $";
            // The private price list is filled through the Set helper and ties this label to the
            // three-thousand-coins product.
            Set(shop, "_pricesToLocalize", new List<PriceToLocalize>
            {
                new PriceToLocalize { ProductKey = Config.IAP.IAPKeys.three_thousand_coins, PriceLabel = price },
            });
            go.SetActive(true);
            if (start) EngineLoop.Frame();
            return shop;
        }

        [Fact]
        public void ShopShowsStorePricesAndAnUnpaidPurchaseGrantsNothing()
        {
            BuildInfo();
            var shop = BuildShop(out var price);
            var shopButton = Add<ShopButtonController>("ShopBtn");
            // Opening through ShopButtonController shows the shop window, enables its scroll
            // animator and fills the price from the initialised store.
            ButtonTo("OpenShop", shopButton.OpenShop).onClick.Invoke();
            Assert.True(shop.Root.activeSelf);
            Assert.True(shop.ScrollViewAnimator.enabled);
            Assert.Equal("--", price.text);

            // Both unpaid purchases fail. That gives two failure logs and two failed-shop
            // analytics events, no coins, a multiplier still at 1 and no real-money flag.
            ButtonTo("Buy3000", shop.ThreeThousand, shop.Root).onClick.Invoke();
            ButtonTo("BuyDoubler", shop.BuyDoubler, shop.Root).onClick.Invoke();
            EngineLoop.Frame();
            Assert.Equal(0, RpgData.CoinsAmount);
            Assert.Equal(1, RpgData.MultyplierCoinsAndExperience);
            Assert.False(RpgData.IsBuyForRealMoney);
            Assert.Equal(2, Log.Count(l => l.Contains("OnPurchaseFailed: FAIL")));
            Assert.Equal(2, Log.Count(l => l.Contains("Tapjoy event: Shop / Failed = 1")));
            NoExceptions();
        }

        [Fact]
        public void APaidPurchaseGrantsTheCoinsAndTheDoublerMultipliesLaterGainsAfterARelaunch()
        {
            var info = BuildInfo();
            var shop = BuildShop(out var price, false);
            UnityEngine.Purchasing.UnityPurchasing.PaysPurchases = true;
            try
            {
                // Before the purchaser's Start the store is not initialised: no price, no sale.
                shop.Open();
                // Before the Purchaser's Start a purchase only logs "Store not inited", and the
                // price keeps its placeholder.
                shop.ThreeThousand();
                Assert.Equal("0.99 $", price.text);
                Assert.Equal(0, RpgData.CoinsAmount);
                Assert.Contains(Log, l => l.Contains("Can't buy product three_thousand_coins. Store not inited"));

                // This frame runs the Purchaser's Start, so the next Open fills the price and
                // purchases go through.
                EngineLoop.Frame();
                shop.Open();
                Assert.Equal("--", price.text);
                shop.ThreeThousand();
                // The coins are credited and the reward popup opens with the gold icon.
                Assert.Equal(3000, RpgData.CoinsAmount);
                Assert.True(info.Gold.activeSelf);
                Assert.True(info.Root.activeSelf);
                shop.BuyDoubler();
            }
            finally
            {
                // The payment flag is reset even when an assert fails, so later tests still see
                // failing purchases.
                UnityEngine.Purchasing.UnityPurchasing.PaysPurchases = false;
            }
            Assert.True(RpgData.IsBuyForRealMoney);
            Restart();
            // The doubler persists across the relaunch: 3000 + 50 × 2 = 3100.
            Assert.Equal(2, RpgData.MultyplierCoinsAndExperience);
            RpgData.AddCoins(50);
            Assert.Equal(3100, RpgData.CoinsAmount);
            NoExceptions();
        }

        // ---- starter bundle and sale offer (job 18) ----

        private StarterBundleUIController _bundle;
        /// <summary>
        /// Offer objects built by BuildOffers; tests rebuild them after each Restart, so these
        /// fields always point at the newest scene.
        /// </summary>
        private SaleOfferUIController _sale;
        private Text _bundlePrice, _bundleCoins, _saleNew, _saleOld, _saleCoins;

        /// <summary>
        /// By default the Purchaser is created first. Passing purchaserLast adds it after the
        /// offers, so their Start runs before the store is initialised. The player object carries
        /// the skin changer that receives bundled skins, and the private price and coin labels are
        /// injected with Set.
        /// </summary>
        private void BuildOffers(bool purchaserLast = false)
        {
            if (!purchaserLast) Add<Purchaser>("Purchaser");
            Add<SpinningWheelButtonController>("OpenCasinoBtn");
            var player = Go("Player", null, false);
            player.AddComponent<ObjectId>().Id = "player";
            player.AddComponent<PlayerSkinChanger>();
            player.SetActive(true);
            var saleGo = Go("SaleOffer", null, false);
            _sale = saleGo.AddComponent<SaleOfferUIController>();
            _sale.Root = Go("SaleWindow", saleGo, false);
            _sale.SideView = Go("SaleTimer", saleGo, false);
            _sale.ReceivedRewardWindow = Go("RewardReceived", saleGo, false);
            Set(_sale, "_newPriceLabel", _saleNew = Add<Text>("New", _sale.Root));
            Set(_sale, "_oldPriceLabel", _saleOld = Add<Text>("Old", _sale.Root));
            Set(_sale, "_coinsLabel", _saleCoins = Add<Text>("Coins", _sale.Root));
            var bundleGo = Go("StarterBundle", null, false);
            _bundle = bundleGo.AddComponent<StarterBundleUIController>();
            _bundle.Root = Go("BundleWindow", bundleGo, false);
            _bundle.SideView = Go("BundleTimer", bundleGo, false);
            _bundle.SideView.AddComponent<StarterBundleTimer>()._timer = Add<TMPro.TextMeshProUGUI>("Time", _bundle.SideView);
            Set(_bundle, "_priceLabel", _bundlePrice = Add<Text>("Price", _bundle.Root));
            Set(_bundle, "_coinsLabel", _bundleCoins = Add<Text>("Coins", _bundle.Root));
            saleGo.SetActive(true);
            bundleGo.SetActive(true);
            if (purchaserLast) Add<Purchaser>("Purchaser");
            EngineLoop.Frame();
        }

        /// <summary>
        /// Counts the non-empty entries of the semicolon-separated skin list in the anti-cheat
        /// prefs; a missing value yields 0, and "a;b;" would count 2.
        /// </summary>
        private static int SkinsOwned()
        {
            return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("velnotia_skins_storage_player", "").Split(';').Count(x => x != "");
        }

        [Fact]
        public void TheFirstCubStartsTheStarterBundleOfferWhichBillingLeavesUnpaid()
        {
            BuildOffers();
            Assert.False(_bundle.Root.activeSelf);
            // The first cub starts the offer, which stays hidden at 15 seconds and is shown by
            // 15.5 seconds.
            CubSystem.AddCub("Leo", true);
            EngineLoop.Run(15f);
            Assert.False(_bundle.Root.activeSelf);
            EngineLoop.Run(0.5f);
            Assert.True(_bundle.Root.activeSelf);
            Assert.True(_bundle.SideView.activeSelf);
            EngineLoop.Frame();
            // One frame after opening, the side timer shows the 48-hour window less the seconds
            // already elapsed.
            Assert.Equal("47:59", _bundle.SideView.GetComponent<StarterBundleTimer>()._timer.text);
            Assert.Equal("--", _bundlePrice.text);
            // The bundle's coin amount is shown with a space as the thousands separator, and the
            // casino button is hidden while the offer runs.
            Assert.Equal("30 000", _bundleCoins.text);
            Assert.False(SpinningWheelButtonController.Instance.gameObject.activeSelf);
            Assert.Contains(Log, l => l.Contains("Tapjoy event: Starter_bundle / starter_bundle_offered"));

            // An unpaid purchase changes nothing: no coins, the window stays open, the offer stays
            // available and the failure names the bundle's product.
            _bundle.Buy();
            Assert.Equal(0, RpgData.CoinsAmount);
            Assert.True(_bundle.Root.activeSelf);
            Assert.True(_bundle.IsStarterBundleAvailable());
            Assert.Contains(Log, l => l.Contains("OnPurchaseFailed: FAIL. Product: 'starter_bundle_new_sku'"));

            // Relaunched, the running offer shows only its side timer.
            Restart();
            BuildOffers();
            Assert.False(_bundle.Root.activeSelf);
            Assert.True(_bundle.SideView.activeSelf);

            // Once the 48 hours are over, nothing is offered any more.
            RpgDataUtils.SetString("velnotia_starter_bundle_offered_time", (TimelineUtils.CurrentTimeMilis() - 1).ToString());
            Restart();
            BuildOffers();
            Assert.False(_bundle.SideView.activeSelf || _bundle.Root.activeSelf);
            Assert.True(SpinningWheelButtonController.Instance.gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void PaidBundleGrantsCoinsAndSkinsAndAnHourAfterARealPurchaseTheSaleOfferRuns()
        {
            BuildOffers();
            CubSystem.AddCub("Leo", true);
            // RunUntil waits for the offer window instead of a fixed delay.
            Assert.True(EngineLoop.RunUntil(() => _bundle.Root.activeSelf));
            UnityEngine.Purchasing.UnityPurchasing.PaysPurchases = true;
            try
            {
                // The paid bundle grants 30000 coins and 2 skins, closes the offer and shows the
                // reward window, which belongs to the sale offer object.
                _bundle.Buy();
                Assert.Equal(30000, RpgData.CoinsAmount);
                Assert.Equal(2, SkinsOwned());
                Assert.False(_bundle.Root.activeSelf);
                Assert.False(_bundle.SideView.activeSelf);
                Assert.True(SpinningWheelButtonController.Instance.gameObject.activeSelf);
                Assert.True(_sale.ReceivedRewardWindow.activeSelf);
                Assert.False(_bundle.IsStarterBundleAvailable());

                Restart();
                BuildOffers();
                // Right after a real purchase, the sale offer is not shown.
                Assert.False(_bundle.SideView.activeSelf || _sale.SideView.activeSelf || _sale.Root.activeSelf);
                // Back-dating the last purchase by 61 × 60 × 1000 = 3,660,000 ms puts it past the
                // hour, so the sale opens on the next relaunch.
                RpgDataUtils.SetString("velnotia_last_purchase_key", (TimelineUtils.CurrentTimeMilis() - 61L * 60 * 1000).ToString());
                Restart();
                BuildOffers();
                Assert.True(_sale.Root.activeSelf);
                Assert.Equal("--", _saleNew.text);
                Assert.Equal("--", _saleOld.text);
                Assert.Equal("200 000", _saleCoins.text);
                Assert.True(_sale.IsSaleOfferAvailable());

                // Started before the purchaser's Start, the offer's Start still fills the labels once the store is initialised.
                RpgDataUtils.SetString("velnotia_sale_disapper_time_key", "0");
                Restart();
                // The Purchaser is added last here, and the asserts show the labels still filled
                // after the frame.
                BuildOffers(true);
                Assert.Equal("--", _saleNew.text);
                Assert.Equal("200 000", _saleCoins.text);

                _sale.Buy();
                // The sale adds 200000 to the bundle's 30000 for 230000 coins, and 3 skins to the
                // earlier 2 for 5.
                Assert.Equal(230000, RpgData.CoinsAmount);
                Assert.Equal(5, SkinsOwned());
                Assert.False(_sale.Root.activeSelf);
                Assert.False(_sale.IsSaleOfferAvailable());
                Assert.True(_sale.ReceivedRewardWindow.activeSelf);
            }
            finally
            {
                UnityEngine.Purchasing.UnityPurchasing.PaysPurchases = false;
            }
            NoExceptions();
        }

        // ---- coin store (job 19) ----

        private StoreController BuildStore()
        {
            // The store stays inactive until its tabs and widgets are set. The message box starts
            // hidden, so a later assert can show a purchase message reactivates it.
            var go = Go("Store", null, false);
            var notif = go.AddComponent<StoreNotificationController>();
            notif.msgBoxAnim = Add<Animator>("MsgBox", go);
            notif.msgText = Add<Text>("Msg", notif.msgBoxAnim.gameObject);
            notif.msgBoxAnim.gameObject.SetActive(false);
            var store = go.AddComponent<StoreController>();
            // Three tabs, each with one canvas object and one world object, so ActivateTab can be
            // checked per index.
            store.tabs = Enumerable.Range(0, 3).Select(i => new StoreController.StoreTab
            {
                tabCanvasContent = Go("Tab" + i, go),
                tabWorldContent = new[] { Go("World" + i, go) },
            }).ToArray();
            store.BuyBtn = Add<Button>("Buy", go);
            store.UseBtb = Add<Button>("Use", go);
            store.priceLabel = Add<Text>("Price", go);
            store.priceObj = Go("PriceIcon", go);
            store.coinsAmount = Add<Text>("Coins", go);
            store.description = Add<Text>("Description", go);
            store.moreDescription = Add<Text>("More", go);
            go.SetActive(true);
            return store;
        }

        /// <summary>
        /// Builds one item button. ObjectId carries the id that identifies the item across
        /// relaunches, and the description is derived from the id. The Button is added before
        /// StoreButton, which exposes it as Btn. The caller runs a frame before using the button.
        /// </summary>
        private static StoreButton StoreItemButton<T>(string id, int price, Collectible.CollectibleType type, bool singleUse = true) where T : StoreItem
        {
            var go = Go(id, null, false);
            go.AddComponent<ObjectId>().Id = id;
            var item = go.AddComponent<T>();
            item.price = price;
            item.type = type;
            item.singleUse = singleUse;
            item.description = id + " description";
            go.AddComponent<Button>();
            var button = go.AddComponent<StoreButton>();
            go.SetActive(true);
            return button;
        }

        [Fact]
        public void StoreSellsAPotionOnlyForEnoughCoins()
        {
            var store = BuildStore();
            // A reusable potion costs 50 and gives 2 per purchase.
            var potion = StoreItemButton<StoreItemCollectible>("potion", 50, Collectible.CollectibleType.HEALTH_POTION, false);
            ((StoreItemCollectible)potion.item).count = 2;
            EngineLoop.Frame();
            // The buy button stays hidden until an item is selected.
            Assert.False(store.BuyBtn.gameObject.activeSelf);
            // 30 coins are below the price of 50, so buying shows "Not enough coins" and grants
            // nothing.
            RpgData.AddCoins(30);
            potion.Btn.onClick.Invoke();
            Assert.True(store.BuyBtn.gameObject.activeSelf);
            Assert.Equal("50", store.priceLabel.text);
            Assert.Equal("potion description", store.description.text);
            store.BuyBtn.onClick.Invoke();
            var notif = store.GetComponent<StoreNotificationController>();
            Assert.Equal("Not enough coins", notif.msgText.text);
            Assert.True(notif.msgBoxAnim.gameObject.activeSelf);
            Assert.Equal(0, RpgData.HealthPotionAmount);

            // The balance goes from 130 to 80 with 2 potions, then to 30 with 4; the buy button
            // stays because the item is not single-use.
            RpgData.AddCoins(100);
            store.BuyBtn.onClick.Invoke();
            Assert.Equal("Item bought", notif.msgText.text);
            Assert.Equal(80, RpgData.CoinsAmount);
            Assert.Equal("80", store.coinsAmount.text);
            Assert.Equal(2, RpgData.HealthPotionAmount);
            Assert.True(store.BuyBtn.gameObject.activeSelf);
            store.BuyBtn.onClick.Invoke();
            Assert.Equal(4, RpgData.HealthPotionAmount);
            Assert.Equal(30, RpgData.CoinsAmount);
            NoExceptions();
        }

        [Fact]
        public void ASingleUseItemStaysBoughtAfterARelaunchAndMoneyTabPricesReadAsDollars()
        {
            RpgData.AddCoins(500);
            var store = BuildStore();
            // A single-use item bought from 500 coins leaves 300, swaps Buy for Use and gives one
            // mana potion.
            var item = StoreItemButton<StoreItemCollectible>("mana", 200, Collectible.CollectibleType.MANA_POTION);
            EngineLoop.Frame();
            item.Btn.onClick.Invoke();
            store.BuyBtn.onClick.Invoke();
            Assert.False(store.BuyBtn.gameObject.activeSelf);
            Assert.True(store.UseBtb.gameObject.activeSelf);
            Assert.Equal(1, RpgData.ManaPotionAmount);

            Restart();
            store = BuildStore();
            item = StoreItemButton<StoreItemCollectible>("mana", 200, Collectible.CollectibleType.MANA_POTION);
            EngineLoop.Frame();
            // After relaunch the item still counts as bought: Purchase returns false and the coins
            // stay at 300.
            item.Btn.onClick.Invoke();
            Assert.False(store.BuyBtn.gameObject.activeSelf);
            Assert.True(store.UseBtb.gameObject.activeSelf);
            Assert.False(item.item.Purchase());
            Assert.Equal(300, RpgData.CoinsAmount);

            store.ActivateTab(2);
            Assert.True(store.tabs[2].tabCanvasContent.activeSelf);
            Assert.False(store.tabs[0].tabCanvasContent.activeSelf);
            // A coins item on the money tab treats its price as cents, so 1905 shows as "$ 19.05".
            StoreItemButton<StoreItemCollectible>("coins", 1905, Collectible.CollectibleType.COINS).Btn.onClick.Invoke();
            Assert.Equal("$ 19.05", store.priceLabel.text);

            // A single-use video reward item while no video ad is ready takes no coins and stays for sale.
            Add<AdsController>("Ads");
            var video = StoreItemButton<StoreItemCollectible>("video", 100, Collectible.CollectibleType.WATCH_VIDEO);
            store.ActivateTab(0);
            video.Btn.onClick.Invoke();
            store.BuyBtn.onClick.Invoke();
            Assert.Equal(300, RpgData.CoinsAmount);
            Assert.False(video.item.IsPurchased());
            NoExceptions();
        }

        // ---- ads (job 20) ----

        // The ad SDK's callbacks as a device raises them for a video played to its end, its reward granted or not.
        private static void ShowVideo(bool awarded)
        {
            // Callbacks run in device order, and the award callback decides the reward before
            // close.
            KsyunAdSdk.onShowSuccess("slot");
            KsyunAdSdk.onADComplete("slot");
            (awarded ? KsyunAdSdk.onADAwardSuccess : KsyunAdSdk.onADAwardFailed)("slot");
            KsyunAdSdk.onADClose("slot");
        }

        [Fact]
        public void FreeCoinsAndFreeFoodPayTheVideoWatchedToItsEndAndNothingWithoutAnAd()
        {
            var info = BuildInfo();
            Add<AdsController>("Ads");
            Add<GeneralActions>("GeneralActions");
            var shop = BuildShop(out _);
            shop.Open();
            var freeCoins = ButtonTo("FreeCoins", shop.FreeCoins, shop.Root);
            // With no ad loaded, free coins shows the video-failed popup and grants nothing.
            freeCoins.onClick.Invoke();
            Assert.True(info.Root.activeSelf);
            Assert.Equal(AdsController.VIDEO_FAILED_KEY, info.text.text);
            Assert.False(AdsController.Instance.IsVideoAdsAvailable());
            Assert.Equal(0, RpgData.CoinsAmount);

            // The SDK is initialised with an empty slot list, then one loaded ad makes a video
            // available.
            KsyunAdSdk.initSdkSuccess("{\"adSlots\":[]}");
            KsyunAdSdk.onAdLoaded("slot1");
            freeCoins.onClick.Invoke();
            // A video with its reward granted pays 100 coins and puts the success key in the
            // popup.
            ShowVideo(true);
            Assert.Equal(100, RpgData.CoinsAmount);
            Assert.Equal("VideoCoinsResultSuccessKey", info.text.text);

            // Window is the base class's builder for the out-of-food window.
            var food = Window<OutOfFoodUIController>("OutOfFood");
            var freeFood = ButtonTo("FreeFood", food.OnGetFreeFoodBtnAction, food.Root);
            // A fresh ad is loaded before each show.
            KsyunAdSdk.onAdLoaded("slot2");
            freeFood.onClick.Invoke();
            // A video without its reward grants no meat; the next, rewarded video grants 5 meat
            // and leaves the coins at 100.
            ShowVideo(false);
            Assert.Equal(0, RpgData.MeatCount);
            KsyunAdSdk.onAdLoaded("slot3");
            freeFood.onClick.Invoke();
            ShowVideo(true);
            Assert.Equal(5, RpgData.MeatCount);
            Assert.Equal(100, RpgData.CoinsAmount);
            Assert.True(info.Root.activeSelf);
            // The popup hides itself once its LifeTime has passed.
            EngineLoop.Run(InfoAboutReceiveMoney.LifeTime + 0.1f);
            Assert.False(info.Root.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void StartAdsWaitForTheLevelAndShowEverySecondStartWhileNoAdIsReady()
        {
            Add<AdsController>("Ads");
            Add<ShowAdsOnStart>("AdsOnStart");
            Add<StartAdsController>("StartAds");
            // Below level 3 the start ads only log the level requirement, and the first-time flag
            // stays set.
            EngineLoop.Run(2.1f);
            Assert.Contains(Log, l => l.Contains("Must reach level 3 to see ads"));
            Assert.True(RpgData.IsFirstTimeLoadedGame);

            // With ads allowed and a real purchase made, the first start clears the first-time
            // flag and shows nothing.
            RpgData.IsAllowedToShowAds = true;
            RpgData.IsBuyForRealMoney = true;
            Add<ShowAdsOnStart>("AdsOnStart");
            Add<StartAdsController>("StartAds");
            EngineLoop.Run(2.1f);
            Assert.DoesNotContain(Log, l => l.Contains("no ad ready"));
            Assert.False(RpgData.IsFirstTimeLoadedGame);
            // The next start tries a video and logs that no ad is ready.
            Add<ShowAdsOnStart>("AdsOnStart");
            EngineLoop.Frame();
            Assert.Contains(Log, l => l.Contains("Unity Ads: no ad ready for placement video"));
            NoExceptions();
        }

        // ---- analytics (job 21) ----

        [Fact]
        public void AnalyticsEventsReachTheTapjoyLogWithTheirCategoryNameAndValue()
        {
            // Each call is expected as one exact log line that fixes the category, the event name
            // and the format of the value, so changing any of them breaks these asserts.
            AnalyticsController.KillEnemy("Hyena");
            AnalyticsController.PurchaseSkins(3);
            AnalyticsController.AverageSceneFps("StartSceneIsland", QualityController.LevelOfQuality.HIGH, 42);
            AnalyticsController.SetUserLevel(4);
            Assert.Contains("Log: Tapjoy event: Desert / kill_Hyena = 1", Log);
            Assert.Contains("Log: Tapjoy event: Skins / Skins : 3", Log);
            Assert.Contains("Log: Tapjoy event: Game_perfomance / StartSceneIsland:HIGH quality : 42", Log);
            Assert.Contains("Log: Tapjoy user level: 4", Log);
        }
    }
}
