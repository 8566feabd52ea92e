/*
 * Counts down the starter bundle offer on a label and hands control back to
 * StarterBundleUIController once the offer expires. The expiry is a millisecond timestamp read as
 * a string from RpgDataUtils, under the same key the UI controller writes. It is cached after the
 * first nonzero read, and the label refreshes at most every half second.
 */
using Velnotia;
using TMPro;
using UnityEngine;
using Velnotia.Notifications;

public class StarterBundleTimer : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI _timer;

    private float timerUpdFrequency = 0.5f;
    private float nextUpdTimer;
    private long _cachedTime;
    private Animator _animator;

    private const string BundleExpireTimeKey = "velnotia_starter_bundle_offered_time";

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }
    
    void OnEnable()
    {
        // Clearing the cache on each enable forces a fresh read of the stored expiry, which may
        // have been set or changed while this object was disabled.
        _cachedTime = 0;
        
        if (!IsBundleOfferAvailable())
        {
            DeactivateStarterBundleOffer();
        }
    }

    void Update()
    {
        if (Time.time < nextUpdTimer)
        {
            return;
        }

        if (IsBundleOfferAvailable())
        {
            nextUpdTimer = Time.time + timerUpdFrequency;
            UpdateTimerLabel();
        }
        else
        {
            DeactivateStarterBundleOffer();
        }
    }

    private void DeactivateStarterBundleOffer()
    {
        StarterBundleUIController.Instance.HideTimerShowOpenCasinoBtn();

        if (StarterBundleUIController.Instance.Root.activeSelf)
        {
            StarterBundleUIController.Instance.SetInfoWindow(false);
        }
    }

    private void UpdateTimerLabel()
    {
        // With a minute or less left, the label shows 00:ss. Otherwise it shows hours:minutes; for
        // example, 5,400,000 ms left gives 90 minutes, shown as 01:30.
        long timeMilis = BundleOfferDisappearTimeMilis - TimelineUtils.CurrentTimeMilis();
        long seconds;
        if (timeMilis <= 60000)
        {
            seconds = timeMilis / 1000;
            _timer.text = string.Format("00:{0:D2}", seconds);
            return;
        }

        int minutesInt = (int) timeMilis / 60000;
        int hours = minutesInt / 60;
        int minutes = minutesInt % 60;
        _timer.text = string.Format("{0:D2}:{1:D2}", hours, minutes);
    }

    private bool IsBundleOfferAvailable()
    {
        return BundleOfferDisappearTimeMilis > TimelineUtils.CurrentTimeMilis();
    }

    private long BundleOfferDisappearTimeMilis
    {
        get
        {
            // A stored 0 means there is no offer, so zero is never cached and is read again on
            // each call.
            if (_cachedTime != 0)
            {
                return _cachedTime;
            }

            _cachedTime = long.Parse(RpgDataUtils.GetString(BundleExpireTimeKey, "0"));
            return _cachedTime;
        }
    }

    public void DisableAnimator()
    {
        _animator.enabled = false;
    }
}
