/*
 * Runs the fortune wheel: free spins, paid spins, rewards and a cooldown after a streak of spins.
 * Spin chooses between a free spin, a paid spin and the coins offer, then SpinInternal turns
 * FortuneWheelManager and starts the SpinningWheelController animation. When the wheel raises
 * OnSpinOver, GiveReward pays the sector's coins, and the streak logic may start a cooldown that
 * Update counts down. The free spin count, the refill time, the cooldown start and the total spin
 * count live in PlayerPrefs.
 */
using System;
using System.Collections;
using Velnotia;
using Velnotia.Config;
using Velnotia.Notifications;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityLogger;
using Random = UnityEngine.Random;

public class WheelController : AbstractUIConroller
{
    private const string
        FreeSpinCounterKey = "velnotia_free_spins",
        LastFreeSpinTime = "velnotia_spin_last_time",
        GameCountKey = "velnotia_spin_count",
        SpinStreakTimeKey = "velnotia_spin_streak";

    private const int
        SpinPrice = 100,
        LuckySpins = 4;

    private int FreeSpinReward = 3;

    public static WheelController I;
    private static ILog Log;

    /// <summary>
    /// The number of spins that make a full streak and start the cooldown. streakBoundsMinutes is
    /// the window that keeps spins in one streak, and minutesBetweenStreaks is the length of the
    /// cooldown.
    /// </summary>
    public int maxSpinsRaw = 5;
    public int streakBoundsMinutes = 2;
    public int minutesBetweenStreaks = 2;

    public Color enoughFundsColor;
    public Color lackingFundsColor;

    public Button spinButton;
    public Text priceLabel;
    public Text balanceLabel;
    public Text winCoinsLabel;
    public Text freeSpinCounterLabel;

    public FortuneWheelManager Wheel;
    public SpinningWheelController controller;
    public GameObject waitingWindow;
    public GameObject NoFreeSpinsWindow;
    public GameObject moreCoinsOfferWindow;

    public Text spinBtnTimerText;
    public Text cooldownWindowTimerText;

    /// <summary>
    /// Set when the last free spin is used, so that OnSpinOver shows the no-free-spins window once.
    /// </summary>
    private bool _freeSpinsEnded;
    /// <summary>
    /// True while the cooldown runs; Spin then shows the waiting window instead of turning the
    /// wheel.
    /// </summary>
    private bool streakIsDone;
    private long pivotSpinMilis;
    private long DayTimeSpan;
    private int spinStreakCount;
    private static int _numberOfSpins = 1;

    private float timerUpdFrequency = 0.5f;
    private float nextUpdTimer;

    /// <summary>
    /// Coins for each sector, indexed from 0, while the wheel reports sectors from 1. sectorLabels
    /// must have the same length, or Start stops with an error.
    /// </summary>
    [SerializeField] public int[] sectorWins;
    [SerializeField] public Text[] sectorLabels;

    static WheelController()
    {
        Log = LogManager.GetLogger("WheelController");
        Log.Level = LogLevel.DEBUG;
    }

    public WheelController()
    {
        TimeSpan ts = new TimeSpan(24, 0, 0);
        DayTimeSpan = (long) ts.TotalMilliseconds;
    }

    void Awake()
    {
        // The first instance is kept as I; a later duplicate destroys only this component, not its
        // GameObject.
        if (I != null && I != this)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    void Start()
    {
        if (sectorLabels.Length != sectorWins.Length)
        {
            Debug.LogError("Label length and sectors must be equal");
            return;
        }

        for (int i = 0; i < sectorLabels.Length; i++)
            sectorLabels[i].text = sectorWins[i].ToString();

        // Free spins are refilled to FreeSpinReward only after more than 24 hours since the stored
        // refill time. A missing time parses as 0, so the first run refills.
        if (CurrentTimeMilis() - LastSpinTimeMilis > DayTimeSpan)
        {
            LastSpinTimeMilis = CurrentTimeMilis();
            FreeSpinCount = FreeSpinReward;
        }

        // A cooldown saved earlier that has not yet elapsed is resumed.
        if (!StreakTimerIsOver())
        {
            streakIsDone = true;
        }
    }

    void OnEnable()
    {
        UpdateFundsLabel();

        Wheel.OnSpinOver += OnSpinOver;
        RpgData.OnBalanceChanged += UpdateFundsLabel;
    }

    void OnDisable()
    {
        Wheel.OnSpinOver -= OnSpinOver;
        RpgData.OnBalanceChanged -= UpdateFundsLabel;
    }

    void OnApplicationQuit()
    {
        MonoBehaviour[] scripts = FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour script in scripts)
        {
            script.enabled = false;
        }
    }

    void Update()
    {
        if (!Wheel.gameObject.activeSelf)
        {
            return;
        }

        // nextUpdTimer limits the countdown to one update every half second, and only while a
        // cooldown is active.
        if (CooldownTime())
        {
            nextUpdTimer = Time.time + timerUpdFrequency;
            SetTimer();
        }
    }

    public override void Close()
    {
        Debug.LogFormat("[{0}] : Close", name);
        base.Close();
        GlobalAudioManager.StopSound("spinning_wheel");
    }

    private bool CooldownTime()
    {
        return streakIsDone && Time.time > nextUpdTimer;
    }

    /// <summary>
    /// Clears both the stored cooldown start and the in-memory streak, so the next counted spin
    /// begins a fresh streak.
    /// </summary>
    public void ResetTimer()
    {
        SpinStreakTimeMilis = 0;
        streakIsDone = false;
        pivotSpinMilis = 0;
        spinStreakCount = 0;

        spinBtnTimerText.text = "SPIN";
        waitingWindow.SetActive(false);
    }

    private bool StreakTimerIsOver()
    {
        // Zero means no cooldown was recorded, or it was reset.
        if (SpinStreakTimeMilis == 0)
        {
            return true;
        }

        return GetTimerSecondsLeft() <= 0;
    }

    private int GetTimerSecondsLeft()
    {
        long timePastMilis = CurrentTimeMilis() - SpinStreakTimeMilis;
        // For example, with a 2-minute cooldown and 45 s elapsed, 120 - 45 = 75 seconds remain.
        int timerLeft = (minutesBetweenStreaks * 60) - GetSecondsFromMilis(timePastMilis);
        return timerLeft;
    }

    private void SetTimer()
    {
        int secondsLeft = GetTimerSecondsLeft();
        // With 75 seconds left, the label shows 01: 14. Once one second or less remains, the
        // cooldown is reset.
        secondsLeft--;

        if (secondsLeft <= 0)
        {
            ResetTimer();
            return;
        }

        int minutes = secondsLeft / 60;
        string timerString = minutes.ToString("D2") + ": " + (secondsLeft % 60).ToString("D2");

        spinBtnTimerText.text = timerString;
        cooldownWindowTimerText.text = timerString;
    }

    public void Spin()
    {
        // During the cooldown, no coins are spent and the wheel does not turn.
        if (streakIsDone)
        {
            if (waitingWindow != null)
                waitingWindow.SetActive(true);
            return;
        }

        // Free spins come before coins. Using the last one clears the streak state and flags the
        // no-free-spins window.
        if (FreeSpinCount > 0)
        {
            FreeSpinCount--;
            if (FreeSpinCount == 0)
            {
                pivotSpinMilis = 0;
                spinStreakCount = 0;
                _freeSpinsEnded = true;
            }

            UpdateSpinsCountLabel();
            AnalyticsController.TrackFreeSpin();
            SpinInternal();
        }
        else if (HasMoney())
        {
            priceLabel.color = enoughFundsColor;
            RpgData.ReduceCoins(SpinPrice);

            // Until GeneralSpinCount reaches LuckySpins, paid spins are forced onto a sector index
            // from 4 to 7, because the int Random.Range excludes its upper bound. The count
            // includes free spins, since SpinInternal increments it for every spin.
            if (GeneralSpinCount < LuckySpins)
            {
                int LuckySectorIndex = Random.Range(4, 8);
                SpinInternal(LuckySectorIndex);
            }
            else
            {
                SpinInternal();
            }

            AnalyticsController.TrackPaidSpin();
        }
        else
        {
            priceLabel.color = lackingFundsColor;
            // The coins offer opens at most once while the static OfferWindowOpened stays set, and
            // this class never clears it.
            if (!OfferWindowOpened)
            {
                OfferWindowOpened = true;
                moreCoinsOfferWindow.SetActive(true);
            }
        }

        CheckPriceLabel();
    }

    private void SpinInternal(int index = -1)
    {
        Wheel.TurnWheel(index);
        // The button stays disabled until OnSpinOver re-enables it, which blocks a second spin
        // while the wheel turns.
        spinButton.interactable = false;
        controller.StartSpinning();
        GeneralSpinCount += 1;

        GlobalAudioManager.StopSound("spinning_wheel");
        GlobalAudioManager.PlaySound("spinning_wheel");
    }

    public override void OnOpened()
    {
        UpdateSpinsCountLabel();
        CheckPriceLabel();
        if (HasMoney())
        {
            priceLabel.color = enoughFundsColor;
        }
        else
        {
            priceLabel.color = lackingFundsColor;
        }
    }

    public void OpenWheelWindow()
    {
        Wheel.gameObject.SetActive(true);
        UpdateSpinsCountLabel();
        CheckPriceLabel();

        if (HasMoney())
        {
            priceLabel.color = enoughFundsColor;
        }
        else
        {
            priceLabel.color = lackingFundsColor;
        }
    }

    private void CheckPriceLabel()
    {
        if (FreeSpinCount > 0)
        {
            priceLabel.text = I2.Loc.LocalizationManager.GetTermTranslation("Free2Key");
        }
        else
        {
            priceLabel.text = SpinPrice.ToString();
        }
    }

    void OnSpinOver(int sector)
    {
        GiveReward(sector);

        if (_freeSpinsEnded)
        {
            _freeSpinsEnded = false;
            StartCoroutine(ShowFreeSpinTimeWindow());
        }

        // Spins that end while free spins remain do not count toward the streak; the spin that
        // used the last free spin does count.
        if (FreeSpinCount == 0)
        {
            IncreaseSpinStreak();
        }

        // Reaching exactly maxSpinsRaw stores the cooldown start and blocks further spins; with 5,
        // the fifth counted spin inside the streak window triggers it.
        if (spinStreakCount == maxSpinsRaw)
        {
            SpinStreakTimeMilis = CurrentTimeMilis();
            streakIsDone = true;
        }

        spinButton.interactable = true;

        if (CooldownTime() && waitingWindow != null)
        {
            waitingWindow.SetActive(true);
        }
    }

    public void SkipWithAds()
    {
        if (AdsController.Instance != null && AdsController.Instance.IsVideoAdsAvailable())
        {
            Debug.Log("Showing video and skipping waiting");
            // The cooldown is cleared right after the video is requested, and the waiting window
            // closes in either branch.
            AdsController.Instance.ShowRewardedVideo();
            ResetTimer();
            AnalyticsController.TrackSkipWithVideo();
        }
        else
        {
            InfoAboutReceiveMoney.Instance.ShowNotification(AdsController.Reward.NONE, "VideoResultFailKey");
        }
        waitingWindow.SetActive(false);
    }

    private int GetSecondsFromMilis(long milis)
    {
        return (int) (milis / 1000);
    }

    private void IncreaseSpinStreak()
    {
        long currentTimeMilis = CurrentTimeMilis();
        // A spin at least streakBoundsMinutes after the streak's first spin restarts the count at
        // 1. With a 2-minute bound, spins at 0:00, 1:30 and 2:10 count 1, 2, then 1. A pivot of 0
        // makes the first counted spin start a streak.
        long spinsDuration = currentTimeMilis - pivotSpinMilis;

        if (GetMinutesFromMilis(spinsDuration) >= streakBoundsMinutes)
        {
            pivotSpinMilis = currentTimeMilis;
            spinStreakCount = 1;
        }
        else
        {
            spinStreakCount++;
        }
    }

    private int GetMinutesFromMilis(long milis)
    {
        return (int) (milis / 1000 / 60);
    }

    IEnumerator ShowFreeSpinTimeWindow()
    {
        yield return new WaitForSeconds(1);

        NoFreeSpinsWindow.SetActive(true);
    }

    void GiveReward(int sector)
    {
        // Sector numbers start at 1, so sector 3 pays sectorWins[2].
        sector--;
        var reward = sectorWins[sector];

        winCoinsLabel.text = reward.ToString();
        RpgData.AddCoins(reward);
    }

    bool HasMoney()
    {
        return RpgData.CoinsAmount >= SpinPrice;
    }

    void UpdateFundsLabel()
    {
        balanceLabel.text = RpgData.CoinsAmount.ToString();
    }

    void UpdateSpinsCountLabel()
    {
        Log.InfoF("Free spins left: {0}", FreeSpinCount);
        freeSpinCounterLabel.text = FreeSpinCount.ToString();
    }

    #region //Spins storage

    /// <summary>
    /// Static and not stored, so it is shared by all instances and lasts only for the current app
    /// run.
    /// </summary>
    private static bool OfferWindowOpened = false;

    /// <summary>
    /// Public and static, and it reads and writes PlayerPrefs directly, so it works without an
    /// instance.
    /// </summary>
    public static int FreeSpinCount
    {
        get { return PlayerPrefs.GetInt(FreeSpinCounterKey, 0); }
        set { PlayerPrefs.SetInt(FreeSpinCounterKey, value); }
    }

    private long LastSpinTimeMilis
    {
        // The millisecond longs are stored as strings because PlayerPrefs has no long accessor; a
        // missing key reads as 0.
        get { return Int64.Parse(PlayerPrefs.GetString(LastFreeSpinTime, "0")); }
        set { PlayerPrefs.SetString(LastFreeSpinTime, value.ToString()); }
    }

    private long SpinStreakTimeMilis
    {
        get { return Int64.Parse(PlayerPrefs.GetString(SpinStreakTimeKey, "0")); }
        set { PlayerPrefs.SetString(SpinStreakTimeKey, value.ToString()); }
    }

    private int GeneralSpinCount
    {
        get { return PlayerPrefs.GetInt(GameCountKey, 0); }
        set { PlayerPrefs.SetInt(GameCountKey, value); }
    }

    #endregion

    private long CurrentTimeMilis()
    {
        return TimelineUtils.CurrentTimeMilis();
    }

    public void OpenShop()
    {
        if (ShopUIController.Instance != null)
        {
            ShopUIController.Instance.Open();
        }
    }

}
