/*
 * Decides when the timed sale offer starts, shows it and ends it. Start does nothing while the
 * starter bundle is available. With no expiry stored, it arms one after a set delay since the
 * first real-money purchase, or after enough days since the first game entry. An unexpired sale
 * fills its price labels once the Purchaser store is initialized, opens the popup or only the side
 * view, and hides the casino button. The expiry key is shared with SaleOfferSideTimer, and a
 * successful purchase sets it to now, which ends the offer without rearming it.
 */
using System;
using System.Globalization;
using Velnotia;
using Velnotia.Config;
using Velnotia.Config.IAP;
using UnityEngine;
using UnityEngine.UI;
using UnityLogger;

public class SaleOfferUIController : AbstractUIConroller
{
    public static SaleOfferUIController Instance;

    public GameObject SideView;
    public GameObject ReceivedRewardWindow;

    private const string saleExpireTimeKey = "velnotia_sale_disapper_time_key";
    private const string buyRealMoneyTimeKey = "velnotia_last_purchase_key";

    private bool _isSubscribedRealMoney = false;
    private bool _isSubscribedPurchaserInit = false;

    [SerializeField] private Text _newPriceLabel;
    [SerializeField] private Text _oldPriceLabel;
    [SerializeField] private Text _coinsLabel;

    private GameObject _openCasinoBtn;
    private static ILog Log = LogManager.GetLogger("SaleOfferUIController");

    /// <summary>
    /// Stored through RpgDataUtils as 1 or 0. Once it is set, later calls to ShowSaleOffer open
    /// only the side view instead of the popup.
    /// </summary>
    private bool PopupWasShownThisSession
    {
        get { return RpgDataUtils.GetInt("velnotia_sale_offer_popup_shown", 0) == 1; }
        set { RpgDataUtils.SetInt("velnotia_sale_offer_popup_shown", value ? 1 : 0); }
    }

    private long FirstGameEnterMilis
    {
        get { return long.Parse(RpgDataUtils.GetString("velnotia_first_game_enter_before_sale", "0")); }
        set { RpgDataUtils.SetString("velnotia_first_game_enter_before_sale", value.ToString()); }
    }

    public long SaleExpireTimeMilis
    {
        get { return long.Parse(RpgDataUtils.GetString(saleExpireTimeKey, "0")); }
        private set { RpgDataUtils.SetString(saleExpireTimeKey, value.ToString()); }
    }

    public long BuyRealMoneyTimeMilis
    {
        get { return long.Parse(RpgDataUtils.GetString(buyRealMoneyTimeKey, "0")); }
        private set { RpgDataUtils.SetString(buyRealMoneyTimeKey, value.ToString()); }
    }

    private void OnEnable()
    {
        // Purchase tracking is only needed before any purchase time is recorded and before a sale
        // is armed, because the first purchase's time drives CanShowSaleAfterRealPurchase.
        if (BuyRealMoneyTimeMilis == 0 && SaleExpireTimeMilis == 0)
        {
            _isSubscribedRealMoney = true;
            RpgData.OnBuyForRealMoney += OnBuyForRealMoney;
        }

        // OnEnable runs before Start, so on a first run no expiry is stored yet and Start does the
        // subscribing. The flag keeps Start from subscribing a second time.
        if (IsSaleOfferAvailable())
        {
            _isSubscribedPurchaserInit = true;
            FindObjectOfType<Purchaser>().OnInitializedSuccessful += SetSaleInfo;
        }
    }

    private void OnDisable()
    {
        if (_isSubscribedRealMoney)
        {
            _isSubscribedRealMoney = false;
            RpgData.OnBuyForRealMoney -= OnBuyForRealMoney;
        }

        if (_isSubscribedPurchaserInit)
        {
            _isSubscribedPurchaserInit = false;
            Purchaser.Instance.OnInitializedSuccessful -= SetSaleInfo;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        //don't frame special if starter bundle opened
        StarterBundleUIController scr = StarterBundleUIController.Instance;
        if (scr != null && scr.IsStarterBundleAvailable())
            return;
            
        if (SaleExpireTimeMilis == 0)
        {
            // The || short-circuits, so when the purchase delay has passed the day check is
            // skipped and the first entry time is not recorded in this call.
            if (CanShowSaleAfterRealPurchase() || CanShowSaleAfterDaysPassed())
            {
                SetSaleExpireTime();
            }
        }

        if (IsSaleOfferAvailable())
        {
            // Prices can only be read from an initialized store, so otherwise the labels wait for
            // OnInitializedSuccessful.
            if (Purchaser.Instance.IsInitialized())
            {
                SetSaleInfo();
            }
            else if (!_isSubscribedPurchaserInit)
            {
                _isSubscribedPurchaserInit = true;
                Purchaser.Instance.OnInitializedSuccessful += SetSaleInfo;
            }

            ShowSaleOffer();
        }
    }

    void OnApplicationQuit()
    {
    }

    public void HideTimerShowOpenCasinoBtn()
    {
        SideView.SetActive(false);
        if (_openCasinoBtn != null) _openCasinoBtn.SetActive(true);
    }

    private void ShowSaleOffer()
    {
        if (!PopupWasShownThisSession)
        {
            Open();
            PopupWasShownThisSession = true;
        }
        else
        {
            SideView.SetActive(true);
        }

        // The button's object is kept so that HideTimerShowOpenCasinoBtn can show it again.
        _openCasinoBtn = SpinningWheelButtonController.Instance.gameObject;
        _openCasinoBtn.SetActive(false);
    }

    private void SetSaleInfo()
    {
        // The new price comes from the default offer SKU and the old price from the 200k SKU, both
        // as store-localized strings.
        _newPriceLabel.text = Purchaser.Instance.GetProductMetaData(IAPKeys.special_offer_default_new_sku).localizedPriceString;
        _oldPriceLabel.text = Purchaser.Instance.GetProductMetaData(IAPKeys.special_offer_200k_new_sku).localizedPriceString;

        // Only the group separator changes, so a reward of 200000 prints as "200 000".
        NumberFormatInfo nf = new NumberFormatInfo() { NumberGroupSeparator = " " };
        _coinsLabel.text = GameConfig.SaleOfferData.moneyReward.ToString("n0", nf);
    }

    private bool CanShowSaleAfterRealPurchase()
    {
        bool notBoughtBefore = (BuyRealMoneyTimeMilis == 0);
        if (notBoughtBefore) return false;

        long millisPassed = TimelineUtils.CurrentTimeMilis() - BuyRealMoneyTimeMilis;
        // Minutes are truncated, so 89,999 ms passed counts as 1 minute.
        int minutesPassed = (int)TimeSpan.FromMilliseconds(millisPassed).TotalMinutes;

        return minutesPassed >= GameConfig.MinutesBeforeSaleAfterIAP;
    }

    private bool CanShowSaleAfterDaysPassed()
    {
        if (FirstGameEnterMilis == 0)
        {
            FirstGameEnterMilis = TimelineUtils.CurrentTimeMilis();
        }

        // Both timestamps are cut to whole-day counts. A first entry at day 19000.9 and now at day
        // 19002.1 differ by 2, though only 1.2 days passed.
        int firstTimeDays = (int)TimeSpan.FromMilliseconds(FirstGameEnterMilis).TotalDays;

        int currentTimeDays = (int)TimeSpan.FromMilliseconds(TimelineUtils.CurrentTimeMilis()).TotalDays;
        return (currentTimeDays - firstTimeDays) >= GameConfig.DaysToWaitForSale;
    }

    public bool IsSaleOfferAvailable()
    {
        // The comparison is strictly greater, so an expiry equal to now already counts as ended.
        return SaleExpireTimeMilis > TimelineUtils.CurrentTimeMilis();
    }

    private void OnBuyForRealMoney()
    {
        if (BuyRealMoneyTimeMilis == 0)
        {
            BuyRealMoneyTimeMilis = TimelineUtils.CurrentTimeMilis();
        }
    }

    public void OnTimerClick()
    {
        Open();
        AnalyticsController.SpecialOfferTimerClick();
    }

    public override void Open()
    {
        base.Open();

        if (!SideView.activeSelf)
            SideView.SetActive(true);
    }

    public override void Close()
    {
        base.Close();

        AnalyticsController.SpecialOfferCloseBtn();
    }

    private void SetSaleExpireTime()
    {
        // With offerDurationHours of 24, this adds 86,400,000 ms to now.
        long offerDurationMilis = (long)TimeSpan.FromHours(GameConfig.SaleOfferData.offerDurationHours).TotalMilliseconds;
        SaleExpireTimeMilis = TimelineUtils.CurrentTimeMilis() + offerDurationMilis;
        AnalyticsController.SpecialOfferShown();
    }

    public void Buy()
    {
        Purchaser purchaser = Purchaser.Instance;

        if (purchaser == null)
        {
            Log.Err("Purchaser instance not found in scene");
            return;
        }

        AnalyticsController.SpecialOfferBuyBtn();
        purchaser.SaleOffer();
    }

    public void ShowRewardReceivedWindow()
    {
        ReceivedRewardWindow.SetActive(true);
    }

    public void SaleOfferSuccessPurchased()
    {
        SetInfoWindow(false);
        HideTimerShowOpenCasinoBtn();
        // An expiry of now makes IsSaleOfferAvailable false. Because the value is nonzero, Start
        // will not arm a new sale.
        SaleExpireTimeMilis = TimelineUtils.CurrentTimeMilis();
        AnalyticsController.SpecialOfferSuccessPurchase();

        ShowRewardReceivedWindow();
    }
}
