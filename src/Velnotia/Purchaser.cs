/*
 * Connects the game to Unity IAP: it initializes the store, starts purchases for named products
 * and grants rewards when the store reports a purchase. One instance survives scene loads, later
 * duplicates destroy themselves, and IsInitialized checks the static controller and extension
 * fields. Start registers GameConfig.IAPItems through InitializePurchasing, then initializes again
 * with the default product catalog, either directly or, for the UnityChannel store, after
 * StoreService reports success. OnInitialized stores the controller and raises
 * OnInitializedSuccessful. ProcessPurchase matches the bought ID against GameConfig.IAPItems and
 * pays out coins, skins or a multiplier.
 */
using System;
using System.Linq;
using Velnotia.Config;
using Velnotia.Config.IAP;
using Velnotia.SimEngine;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Store;
using UnityLogger;

namespace Velnotia
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        private static ILog Log = LogManager.GetLogger("Purchaser");

        public static Purchaser Instance { get; private set; }
        /// <summary>
        /// Raised from OnInitialized after the controller is stored, so handlers can already read
        /// prices. It is not raised when initialization fails.
        /// </summary>
        public System.Action OnInitializedSuccessful = null;
        /// <summary>
        /// Being static, the controller is shared by every Purchaser and stays null until
        /// OnInitialized runs.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        private bool m_IsUnityChannelSelected = false;
        private bool m_IsLoggedIn = false;

        // Used to handle Xiaomi Unity Channel responses.
        private UnityChannelLoginHandler unityChannelLoginHandler;

        void Awake()
        {
            // A second Purchaser destroys its whole GameObject, so only the first one keeps
            // receiving store callbacks.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            SimEngine.Utils.DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            // InitializePurchasing also returns early when the store is already initialized. The
            // catalog-based initialization below runs whatever the result of this check.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }

            var module = StandardPurchasingModule.Instance();
            // The FakeStore supports: no-ui (always succeeding), basic ui (purchase pass/fail), and 
            // developer ui (initialization, purchase, failure code setting). These correspond to 
            // the FakeStoreUIMode Enum values passed into StandardPurchasingModule.useFakeStoreUIMode.

            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

            var builder = ConfigurationBuilder.Instance(module);
            // The channel path is taken only on Android with the module's app store set to
            // AppStore.XiaomiMiPay.
            m_IsUnityChannelSelected = Application.platform == RuntimePlatform.Android
                  && module.appStore == AppStore.XiaomiMiPay;

            ConfigXiaomi( builder );

            // Wrapping the call lets the channel path defer it until StoreService reports success,
            // still using this builder with the catalog products.
            Action initIAP = () =>
            {
                UnityPurchasing.Initialize(this, builder);
            };

            if (m_IsUnityChannelSelected)
            {
                Log.Info("Xiaomi part");
                var appInfo = new AppInfo
                {
                    appId = "YOUR_APP_ID",
                    appKey = "YOUR_APP_KEY",
                    // These two keys are required only if you have implemented the "RedirectURLMiXiaomiAccount" login flow varation
                    // You can omit them if you are not using it.
                    clientId = "YOUR_CLIENT_ID",
                    clientKey = "YOUR_CLIENT_KEY",
                    debug = false
                };
                unityChannelLoginHandler = new UnityChannelLoginHandler
                {
                    initializeFailedAction = (string message) =>
                    {
                        // On a channel failure only an error is logged, and initIAP is not called.
                        Debug.LogError("Failed to initialize and login to UnityChannel: " + message);
                    },
                    initializeSucceededAction = () =>
                    {
                        Log.Info(">>>Success login to xiomi");
                        initIAP();
                    }
                };
                StoreService.Initialize(appInfo, unityChannelLoginHandler);
            }
            else
            {
                initIAP();
            }
        }

        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Each product is registered under the text of its IAPKeys SKU, which is the same text
            // BuyProductID and ProcessPurchase compare against.
            foreach (var item in GameConfig.IAPItems)
            {
                builder.AddProduct(item.Sku.ToString(), item.ProductType);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            // OnInitialized sets both fields together, so either one being null means
            // initialization has not succeeded.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        static void ConfigXiaomi( ConfigurationBuilder builder )
        {
            var catalog = ProductCatalog.LoadDefaultCatalog();

            foreach (var product in catalog.allProducts)
            {
                // Products with store-specific IDs are registered with an IDs map from each store
                // to its ID. The others are registered with the catalog ID alone.
                if (product.allStoreIDs.Count > 0)
                {
                    var ids = new IDs();

                    foreach (var storeID in product.allStoreIDs)
                    {
                        ids.Add(storeID.id, storeID.store);

                        Log.InfoF("{0}, {1}", storeID.id, storeID.store);
                    }

                    Log.InfoF("AddProduct {0}, {1}, {2}", product.id, product.type, ids);

                    builder.AddProduct(product.id, product.type, ids);
                }
                else
                {
                    Log.InfoF("AddProduct {0}, {1}", product.id, product.type);

                    builder.AddProduct(product.id, product.type);
                }
            }
        }

        public Product GetProduct(string gameSku)
        {
            // Returns null rather than throwing, so callers must check the result.
            if (!IsInitialized())
            {
                Log.ErrF("Can't get product {0}. Store not inited", gameSku);
                return null;
            }

            return m_StoreController.products.WithID(gameSku);
        }

        /// <summary>
        /// FreeCoins plays the click sound and hands off to GeneralActions' reward video prompt,
        /// with no store purchase involved.
        /// </summary>
        public void FreeCoins()
        {
            GlobalAudioManager.PlaySound("click");
            GeneralActions.Instance.ShowWatchVideoForMoney();
        }

        /// <summary>
        /// Each button method turns one IAPKeys value into its SKU text and buys it through
        /// BuyProductID.
        /// </summary>
        public void ThreeThousand()
        {
            var item = IAPKeys.three_thousand_coins.ToString();
            BuyProductID(item);
        }

        public void ThirtyThousand()
        {
            var item = IAPKeys.thirty_thousand_coins.ToString();
            BuyProductID(item);
        }

        public void ThirtyFiveThousand()
        {
            var item = IAPKeys.thirty_five_thousand_coins.ToString();
            BuyProductID(item);
        }

        public void EightyFiveThousand()
        {
            var item = IAPKeys.eighty_five_thousand_coins.ToString();
            BuyProductID(item);
        }

        public void TwoHandredThousands()
        {
            var item = IAPKeys.two_hundred_thousand_coins.ToString();
            BuyProductID(item);
        }

        public void StarterBundle()
        {
            var item = IAPKeys.starter_bundle_new_sku.ToString();
            BuyProductID(item);
        }

        public void SaleOffer()
        {
            var item = IAPKeys.special_offer_default_new_sku.ToString();
            BuyProductID(item);
        }

        public void BuyDoubler()
        {
            var item = IAPKeys.doubler_sku.ToString();
            BuyProductID(item);
        }

        public ProductMetadata GetProductMetaData(IAPKeys productKey)
        {
            // m_StoreController is read directly, so the store must be initialized.
            // SaleOfferUIController.SetSaleInfo calls this only after IsInitialized or from
            // OnInitializedSuccessful.
            Product p = m_StoreController.products.WithID(productKey.ToString());

            if (p == null)
            {
                Log.Err("Trying to localize price for non existing productKey: " + productKey);
                return null;
            }

            return p.metadata;
        }

        private void BuyProductID(string item)
        {
            if (!IsInitialized())
            {
                Log.ErrF("Can't buy product {0}. Store not inited", item);
                return;
            }

            Log.InfoF("BuyProduct gameSku {0}", item);

            Product product = GetProduct(item);
            // Login is tried on any purchase while m_IsLoggedIn is false, and XiaomiLogin returns
            // at once unless the channel store is selected. m_IsLoggedIn changes only inside the
            // login callbacks, and the purchase below starts in this same call.
            if (!m_IsLoggedIn)
            {
                XiaomiLogin();
            }

            // A product that is absent or unavailable is only logged, and nothing is reported back
            // to the caller.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product, "aDemoDeveloperPayload");
            }
            else
            {
                Log.ErrF("Product with game sku [{0}] not found or not available to purcahse", item);
            }
        }

        public void RestorePurchases()
        {
            // The analytics event is sent even when the store is not initialized and nothing is
            // restored.
            AnalyticsController.RestorePurchase();

            if (!IsInitialized())
            {
                return;
            }

            // Only Apple platforms get an explicit restore, and its result callback ignores the
            // outcome.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions(result => { });
            }
        }

        // IStoreListener
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Both fields are set before the event fires, so handlers see IsInitialized as true.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            if (OnInitializedSuccessful != null)
            {
                OnInitializedSuccessful();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Failure is only logged, and OnInitializedSuccessful is not raised.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Complete is returned on every path that does not throw, so each transaction is finished
        /// with the store even when nothing was granted.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // The bought ID is compared ordinally with each item's SKU text, so the case must
            // match exactly.
            foreach (IAPItem iAPItem in GameConfig.IAPItems)
            {
                if (string.Equals(args.purchasedProduct.definition.id, iAPItem.Sku.ToString(), StringComparison.Ordinal))
                {
                    UnityLogger.Log.InfoF("[{0}] : Purchase {3} {1} : reward {2} ", this.name, iAPItem.Sku.ToString(),
                        iAPItem.Reward, iAPItem.ProductType);

                    // The starter bundle and the sale offer are checked before the product type.
                    // They pay their SpecialOfferData rewards instead of the plain coin reward and
                    // notify their UI controllers.
                    if (iAPItem.Sku == IAPKeys.starter_bundle_new_sku)
                    {
                        SpecialOfferData data = GameConfig.StarterBundleData;
                        GiveSpecialReward(data);

                        StarterBundleUIController.Instance.StarterBundleReceived();
                        
                        RpgData.IsBuyForRealMoney = true;
                        
                        return PurchaseProcessingResult.Complete;
                    }
                    if (iAPItem.Sku == IAPKeys.special_offer_default_new_sku)
                    {
                        SpecialOfferData data = GameConfig.SaleOfferData;
                        GiveSpecialReward(data);

                        SaleOfferUIController.Instance.SaleOfferSuccessPurchased();

                        RpgData.IsBuyForRealMoney = true;

                        return PurchaseProcessingResult.Complete;
                    }

                    switch (iAPItem.ProductType)
                    {
                        case ProductType.Consumable:
                            RpgData.AddCoins(iAPItem.Reward);
                            
                            RpgData.IsBuyForRealMoney = true;
                            
                            if (InfoAboutReceiveMoney.Instance != null)
                                InfoAboutReceiveMoney.Instance.ShowNotificationRealMoney(iAPItem.Reward);
                            else
                                Log.Err("Instance not found: InfoAboutReceiveMoney");
                            
                            GlobalAudioManager.PlaySound("coins_drop");
                            
                            return PurchaseProcessingResult.Complete;
                        
                        case ProductType.NonConsumable:
                            // The multiplier comes from the item's args entry keyed
                            // IAPArgsKeys.multiplier. When it is missing, the switch breaks, the
                            // loop moves on, and the method ends at the unrecognized-product log.
                            var key = iAPItem.args.Find(s => s.Key == IAPArgsKeys.multiplier);
                            
                            if (key == null)
                            {
                                Log.ErrF("[{0}] : havent found key  multiplier", this.name);
                            }
                            else
                            {
                                RpgData.MultyplierCoinsAndExperience = key.Value;
                                RpgData.IsBuyForRealMoney = true;
                                
                                return PurchaseProcessingResult.Complete;
                            }
                            break;
                        
                        case ProductType.Subscription:
                            // Subscriptions grant nothing and also end at the unrecognized-product
                            // log.
                            break;
                        
                        default:
                            // Any other product type throws out of ProcessPurchase.
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            // Or ... an unknown product has been purchased by this user. Fill in additional products here....
            Log.ErrF("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }

        private void GiveSpecialReward(SpecialOfferData data)
        {
            RpgData.AddCoins(data.moneyReward);

            // Skins go to each AbstractSkinChanger found in the scene at purchase time, while
            // coins are added once. With 3 characters and freeSkinsAmount 2, GiveFreeRandomSkin
            // runs 6 times.
            AbstractSkinChanger[] characters = GameObject.FindObjectsOfType<AbstractSkinChanger>();
            foreach (var skinChanger in characters)
            {
                for (int i = 0; i < data.freeSkinsAmount; ++i)
                {
                    SkinManager.GiveFreeRandomSkin(skinChanger.Id);
                }
            }
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            AnalyticsController.FailedToPurchase();
            // Logs the store-specific ID rather than the game SKU.
            Log.ErrF("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason);
        }

        // Custom method to login to Xiaomi store.
        void XiaomiLogin()
        {
            // unityChannelLoginHandler is created only on the channel path of Start, so this check
            // comes before any use of it.
            if (!m_IsUnityChannelSelected)
            {
                Debug.Log("Login is only required for the Xiaomi store");
                return;
            }

            // The login delegates are replaced on each call, and their results only update
            // m_IsLoggedIn and the log.
            this.unityChannelLoginHandler.loginSucceededAction = (UserInfo userInfo) =>
            {
                m_IsLoggedIn = true;
                Debug.LogFormat("Succeeded logging into UnityChannel. channel {0}, userId {1} ", userInfo.channel, userInfo.userId);
            };

            this.unityChannelLoginHandler.loginFailedAction = (string message) =>
            {
                m_IsLoggedIn = false;
                Debug.LogError("Failed logging into UnityChannel. " + message);
            };

            StoreService.Login(this.unityChannelLoginHandler);
        }

        private void LogProducts()
        {
            // Only products available to purchase are logged, with their fields joined by " - ".
            // m_StoreController is read directly, so the store must be initialized.
            foreach (var product in m_StoreController.products.all)
            {
                if (product.availableToPurchase)
                {
                    Log.Info(string.Join(" - ",
                        new[]{
                            product.metadata.localizedTitle,
                            product.metadata.localizedDescription,
                            product.metadata.isoCurrencyCode,
                            product.metadata.localizedPrice.ToString(),
                            product.metadata.localizedPriceString,
                            product.transactionID,
                            product.receipt}));
                }
            }
        }

        /// <summary>
        /// Forwards StoreService's listener callbacks to four delegates, each invoked without a
        /// null check. Each one must be set before its callback arrives: the init ones in Start and
        /// the login ones in XiaomiLogin.
        /// </summary>
        private class UnityChannelLoginHandler : ILoginListener
        {
            internal Action initializeSucceededAction;

            internal Action<string> initializeFailedAction;

            internal Action<UserInfo> loginSucceededAction;

            internal Action<string> loginFailedAction;

            public void OnInitialized()
            {
                this.initializeSucceededAction();
            }

            public void OnInitializeFailed(string message)
            {
                this.initializeFailedAction(message);
            }

            public void OnLogin(UserInfo userInfo)
            {
                this.loginSucceededAction(userInfo);
            }

            public void OnLoginFailed(string message)
            {
                this.loginFailedAction(message);
            }
        }
    }
}
