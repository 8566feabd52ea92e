/*
 * Controls the starter bundle offer: its popup, its side-view timer and its price and coin labels.
 * The offer's life is a stored expiry timestamp in milliseconds, where 0 means it never started.
 * The first cub starts it, unless a sale offer is running, in which case a stored flag defers it
 * to a later Start. While the expiry lies in the future, the offer shows as a popup the first time
 * and as the side view after that. The casino button stays hidden until HideTimerShowOpenCasinoBtn
 * restores it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Velnotia;
using Velnotia.Config;
using Velnotia.Config.IAP;
using Velnotia.Notifications;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityLogger;

public class StarterBundleUIController : AbstractUIConroller
{
    public static StarterBundleUIController Instance;
    public GameObject SideView;
	
    private const string BundleExpireTimeKey = "velnotia_starter_bundle_offered_time";
	
    private bool _isSubscribedCubBirth,
        _isSubscribedPurchaserInit;

    [SerializeField] private Text _priceLabel;
    [SerializeField] private Text _coinsLabel;

    private static ILog Log = LogManager.GetLogger("StarterBundleUIController");
    private GameObject _openCasinoBtn;
	
    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // Only a never-started offer listens for a new cub, because OnFirstCubAdded is what sets
        // the first expiry time.
        if (BundleOfferExpireTimeMilis == 0)
        {
            _isSubscribedCubBirth = true;
            CubSystem.OnCubAdded += OnFirstCubAdded;
        }

        // While the offer runs, the labels are filled once the purchaser finishes initializing;
        // Start handles the case where it is already initialized.
        if (IsStarterBundleAvailable())
        {
            _isSubscribedPurchaserInit = true;
            FindObjectOfType<Purchaser>().OnInitializedSuccessful += SetStarterBundleInfo;
        }
    }

    void OnDisable()
    {
        // These flags record which handlers OnEnable actually attached, so only those handlers are
        // detached.
        if (_isSubscribedCubBirth)
        {
            _isSubscribedCubBirth = false;
            CubSystem.OnCubAdded -= OnFirstCubAdded;
        }

        if (_isSubscribedPurchaserInit)
        {
            _isSubscribedPurchaserInit = false;
            Purchaser.Instance.OnInitializedSuccessful -= SetStarterBundleInfo;
        }
    }

    void Start()
    {
        // A deferred offer starts here only when a SaleOfferUIController exists and reports that
        // its sale has ended. Otherwise Start returns and nothing is shown this time.
        if (WaitForSaleToFinish)
        {
            SaleOfferUIController saleOfferUIController = SaleOfferUIController.Instance;
            if (saleOfferUIController != null && !saleOfferUIController.IsSaleOfferAvailable())
            {
                SetBundleDisappearTime();
                WaitForSaleToFinish = false;
            }
            else
            {
                return;
            }
        }

        if (IsStarterBundleAvailable())
        {
            if (Purchaser.Instance.IsInitialized())
            {
                SetStarterBundleInfo();
            }

            ShowStarterBundleOffer();
        }
    }

    void OnApplicationQuit()
    {
    }


    private void SetStarterBundleInfo()
    {
        ProductMetadata metadata = Purchaser.Instance.GetProductMetaData(IAPKeys.starter_bundle_new_sku);
        _priceLabel.text = metadata.localizedPriceString;

        // A custom group separator prints the reward with spaces; for example, 25000 becomes "25
        // 000".
        NumberFormatInfo setWithSeparator = new NumberFormatInfo()
        {
            NumberGroupSeparator = " "
        };
        _coinsLabel.text = GameConfig.StarterBundleData.moneyReward.ToString("n0", setWithSeparator);
    }

    private void ShowStarterBundleOffer()
    {
        // The full popup opens only while the stored shown flag is unset; after that, only the
        // side view appears.
        if (PopupWasShownThisSession)
        {
            SideView.SetActive(true);
        }
        else
        {
            Open();
            PopupWasShownThisSession = true;
        }
        // The button reference is kept so HideTimerShowOpenCasinoBtn can restore it. Until this
        // runs the reference is null, and the restore is skipped.
        _openCasinoBtn = SpinningWheelButtonController.Instance.gameObject;
        _openCasinoBtn.SetActive(false);
    }

    public void HideTimerShowOpenCasinoBtn()
    {
        SideView.SetActive(false);

        if (_openCasinoBtn != null)
        {
            _openCasinoBtn.SetActive(true);
        }
    }

    public bool IsStarterBundleAvailable()
    {
        return BundleOfferExpireTimeMilis > TimelineUtils.CurrentTimeMilis();
    }

    private void OnFirstCubAdded(CubData data)
    {
        // While a sale runs, the offer is deferred through WaitForSaleToFinish and picked up by a
        // later Start.
        if (SaleOfferUIController.Instance.IsSaleOfferAvailable())
        {
            WaitForSaleToFinish = true;
            return;
        }
        // Only the first cub starts the offer. The expiry is set at once, while the display waits
        // in ShowBundleWithDelay.
        if (CubDatabase.CubCounter == 1)
        {
            SetBundleDisappearTime();
            StartCoroutine(ShowBundleWithDelay());
        }
    }

    private System.Collections.IEnumerator ShowBundleWithDelay()
    {
        yield return new WaitForSeconds(15.3f);
        if (Purchaser.Instance.IsInitialized())
        {
            SetStarterBundleInfo();
        }

        ShowStarterBundleOffer();
    }

    private void SetBundleDisappearTime()
    {
        // The expiry is the current time plus the configured hours; for example, 24 hours adds
        // 86,400,000 ms.
        long timeMilis = (long) TimeSpan.FromHours(GameConfig.StarterBundleData.offerDurationHours).TotalMilliseconds;
        BundleOfferExpireTimeMilis = TimelineUtils.CurrentTimeMilis() + timeMilis;
        AnalyticsController.StarterBundleOffered();
    }

    public void OnTimerClick()
    {
        Open();
        AnalyticsController.StarterBundleTimerClick();
    }

    public override void Close()
    {
        base.Close();
        AnalyticsController.StarterBundleCloseBtn();
    }

    public override void Open()
    {
        base.Open();
        if (!SideView.activeSelf)
        {
            SideView.SetActive(true);
        }
    }


    #region //Actions

    public void StarterBundleReceived()
    {
        SetInfoWindow(false);
        HideTimerShowOpenCasinoBtn();
        // Setting the expiry to the current time makes IsStarterBundleAvailable false from then
        // on, which ends the offer after the purchase.
        BundleOfferExpireTimeMilis = TimelineUtils.CurrentTimeMilis();
        AnalyticsController.StarterBundleSuccessPurchase();
        SaleOfferUIController.Instance.ShowRewardReceivedWindow();
    }

    public void Buy()
    {
        Purchaser purchaser = Purchaser.Instance;
        if (purchaser == null)
        {
            Log.Err("Purchaser instance not found in scene");
            return;
        }
        AnalyticsController.StarterBundleBuyBtn();
        purchaser.StarterBundle();
    }

    #endregion

    /// <summary>
    /// The value is kept as a string so the full long millisecond value round-trips. A missing key
    /// parses as 0, the never-started state.
    /// </summary>
    private long BundleOfferExpireTimeMilis
    {
        get { return Int64.Parse(RpgDataUtils.GetString(BundleExpireTimeKey, "0")); }
        set { RpgDataUtils.SetString(BundleExpireTimeKey, value.ToString()); }
    }

    private const string PopupWasShownKey = "velnotia_starter_bundle_popup_shown";
    private const string WaitForSaleToFinishKey = "velnotia_starter_bundle_wait_sale_finish";

    private bool PopupWasShownThisSession
    {
        get { return RpgDataUtils.GetInt(PopupWasShownKey, 0) == 1; }
        set { RpgDataUtils.SetInt(PopupWasShownKey, value ? 1 : 0); }
    }

    private bool WaitForSaleToFinish
    {
        get { return RpgDataUtils.GetInt(WaitForSaleToFinishKey, 0) == 1; }
        set { RpgDataUtils.SetInt(WaitForSaleToFinishKey, value ? 1 : 0); }
    }
}
