/*
 * Counts down the sale offer and ends its side display when time runs out. The expiry is read from
 * the key SaleOfferUIController writes, cached once nonzero, and checked against
 * TimelineUtils.CurrentTimeMilis twice a second. On expiry, SaleOfferUIController.Instance swaps
 * the timer for the casino button.
 */
using Velnotia;
using TMPro;
using UnityEngine;

public class SaleOfferSideTimer : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI _timer;

    private float nextUpdTimer;
    private long _cachedTime;
    private const string saleExpireTimeKey = "velnotia_sale_disapper_time_key";

    private Animator _animator;
    float timerUpdFrequency = 0.5f;

    private void Awake()
    {
        _animator = this.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // Clearing the cache makes the next read parse the stored expiry again, so an expiry
        // written while this object was disabled is picked up.
        _cachedTime = 0;

        if (!IsSaleAvailable())
        {
            DeactivateSaleOffer();
        }
    }

    void Update()
    {
        // Once the sale is over, nextUpdTimer stops advancing, so DeactivateSaleOffer repeats on
        // each frame.
        if (Time.time < nextUpdTimer) return;
    
        if (IsSaleAvailable())
        {
            nextUpdTimer = Time.time + timerUpdFrequency;
            UpdateTimerLabel();
        }
        else
        {
            DeactivateSaleOffer();
        }
    }

    private void DeactivateSaleOffer()
    {
        SaleOfferUIController.Instance.HideTimerShowOpenCasinoBtn();

        if (SaleOfferUIController.Instance.Root.activeSelf)
        {
            SaleOfferUIController.Instance.SetInfoWindow(false);
        }
    }

    private void UpdateTimerLabel()
    {
        long milisecsLeft = SaleExpireTimeMilis - TimelineUtils.CurrentTimeMilis();

        // Under a minute the label shows seconds: 45,500 ms gives "00:45". Otherwise it shows
        // hours and minutes: 3,725,000 ms gives 62 minutes, shown as "01:02".
        if (milisecsLeft < 60 * 1000)
        {
            long secs = milisecsLeft / 1000;
            _timer.text = string.Format("00:{0:D2}", secs);
        }
        else
        {
            long minutesLeft = milisecsLeft / 1000 / 60;
            int hours = (int)minutesLeft / 60;
            int minutes = (int)minutesLeft % 60;

            _timer.text = string.Format("{0:D2}:{1:D2}", hours, minutes);
        }
    }

    private bool IsSaleAvailable()
    {
        return SaleExpireTimeMilis > TimelineUtils.CurrentTimeMilis();
    }

    private long SaleExpireTimeMilis
    {
        get
        {
            // A stored "0" is never cached, so the key is parsed again on each call.
            if (_cachedTime != 0) return _cachedTime;

            _cachedTime = long.Parse(RpgDataUtils.GetString(saleExpireTimeKey, "0"));
            return _cachedTime;
        }
    }

    public void DisableAnimator()
    {
        _animator.enabled = false;
    }
}
