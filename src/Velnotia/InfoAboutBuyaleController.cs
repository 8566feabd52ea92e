/*
 * Info window for a buyable home element, showing its picture, localized title and description,
 * price, and either its build time or a live countdown while it is under construction.
 * BuyableObjectsController fills it through SetBuyableObjectDescription. Buy asks GeneralActions
 * to purchase and, if construction started, swaps Buy for Skip and starts the countdown. Skip
 * plays a rewarded video whose finish cancels the timer, and IsOpened stays true during a preview
 * even while the window is hidden.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Velnotia
{
    public class InfoAboutBuyaleController : AbstractUIConroller
    {
        public static InfoAboutBuyaleController Instance;

        public Image Photo;
        public Text Description;
        public Text Title;
        public Text Price;
        public Text ConstructionTimerText;

        public GameObject NotEnoughMoneyHint;
        public GameObject InfoBtn;
        public GameObject PreviewButton;

        public GameObject BuyButton;
        public GameObject SkipButton;

        /// <summary>
        /// Drives the countdown in Update; it is cleared on Close, on each new description and once
        /// the end time has passed.
        /// </summary>
        bool _isUnderConstruction = false;
        bool _isUnderPreview;
        /// <summary>
        /// End of construction in milliseconds from RpgData, compared against
        /// TimelineUtils.CurrentTimeMilis in Update.
        /// </summary>
        long _timerTime;
        HomeItemType _homeItemType;

        public bool IsOpened { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            // Unlike the base Open, this shows the window before the click and never calls
            // OnOpened; the content comes from BuyableObjectsController afterwards.
            SetInfoWindow(true);

            GlobalAudioManager.PlaySound("click");

            BuyableObjectsController.Instance.ShowInfoCurrentObject();
        }

        public override void Close()
        {
            _isUnderConstruction = false;
            // Removing the handler means a video that finishes after the window closes no longer
            // cancels the timer.
            AdsController.Instance.OnRewardedVideoFinished -= SkipTimer;
            base.Close();
        }

        public override void SetInfoWindow(bool state)
        {
            base.SetInfoWindow(state);

            // For example, hiding the window while a preview is active leaves IsOpened true.
            IsOpened = state || _isUnderPreview;
        }

        public void Buy()
        {
            GlobalAudioManager.PlaySound("click");

            GeneralActions.Instance.BuyHomeElement();
            // Buttons and countdown change only if the purchase actually put the element under
            // construction; otherwise Buy stays visible.
            if (RpgData.IsHomeElementUnderConstruction(_homeItemType))
            {
                BuyButton.SetActive(false);
                SkipButton.SetActive(true);
                _timerTime = RpgData.GetElementConstructionTime(_homeItemType);
                _isUnderConstruction = true;
            }
        }

        public void SkipElementConstruction()
        {
            GlobalAudioManager.PlaySound("click");

            if (AdsController.Instance.IsVideoAdsAvailable())
            {
                // Subscribed just before the video and removed in SkipTimer or Close, so each skip
                // covers one video; a tap repeated before the video ends does not add it twice.
                AdsController.Instance.OnRewardedVideoFinished -= SkipTimer;
                AdsController.Instance.OnRewardedVideoFinished += SkipTimer;
                AdsController.Instance.ShowRewardedVideo();
            }
            else
            {
                // Without a video, a notification with no icon shows the failure term instead.
                InfoAboutReceiveMoney.Instance.ShowNotification(AdsController.Reward.NONE, "VideoResultFailKey");
            }
        }

        void SkipTimer()
        {
            BuyableObjectsController.Instance.CancelTimer();

            AnalyticsController.TrackSkipConstructionVideo();

            // Unsubscribing here makes SkipTimer run once per video.
            AdsController.Instance.OnRewardedVideoFinished -= SkipTimer;
        }

        public void Preview()
        {
            // The flag affects IsOpened only at the next SetInfoWindow call, not at once.
            _isUnderPreview = true;
            GlobalAudioManager.PlaySound("click");
            GeneralActions.Instance.PreviewHomeElement();
        }

        public void ClosePreview()
        {
            _isUnderPreview = false;
            GlobalAudioManager.PlaySound("click");
            GeneralActions.Instance.ClosePreview();
        }

        public void SetBuyableObjectDescription(BuyableObjectsController.ElementToBuy elementToBuy)
        {
            _homeItemType = elementToBuy.homeItemType;
            // Reset first so a countdown from the previously shown element does not keep running.
            _isUnderConstruction = false;

            Photo.sprite = elementToBuy.photo;
            Description.GetComponent<Localize>().SetTerm(elementToBuy.descriptionKey);
            Title.GetComponent<Localize>().SetTerm(elementToBuy.nameKey);
            Price.text = elementToBuy.price.ToString();

            if (RpgData.IsHomeElementUnderConstruction(elementToBuy.homeItemType))
            {
                // This branch leaves the timer text alone; Update writes the remaining time on the
                // next frame.
                _timerTime = RpgData.GetElementConstructionTime(elementToBuy.homeItemType);
                ConstructionTimerText.gameObject.SetActive(true);
                _isUnderConstruction = true;
                BuyButton.SetActive(false);
                SkipButton.SetActive(true);
            }
            else if (elementToBuy.constructionTimer != null)
            {
                // timeToConstruct is in minutes, turned into a time of day for formatting: 90
                // gives "01:30:00". Because HH wraps at 24 hours, 1500 minutes (25 hours) shows
                // "01:00:00".
                var time = new System.TimeSpan(0, elementToBuy.timeToConstruct, 0);
                var clock = new System.DateTime(time.Ticks);
                ConstructionTimerText.text = clock.ToString("HH:mm:ss");
                BuyButton.SetActive(true);
                SkipButton.SetActive(false);
                ConstructionTimerText.gameObject.SetActive(true);
            }
            else
            {
                BuyButton.SetActive(true);
                SkipButton.SetActive(false);
                ConstructionTimerText.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            // Runs every frame while counting down; for example 3,723,000 ms left shows
            // "01:02:03".
            if (_isUnderConstruction)
            {
                var timeNow = TimelineUtils.CurrentTimeMilis();
                if (_timerTime >= timeNow)
                {
                    var time = System.TimeSpan.FromMilliseconds(_timerTime - timeNow);
                    var clock = new System.DateTime(time.Ticks);
                    ConstructionTimerText.text = clock.ToString("HH:mm:ss");
                }
                else
                {
                    // Once the end time has passed, updates stop and the text keeps its last
                    // value; the Skip button stays as it was.
                    _isUnderConstruction = false;
                }
            }
        }

        public void SetInfoButton(bool state)
        {
            InfoBtn.SetActive(state);
        }

        public void SetPreviewButton(bool state)
        {
            PreviewButton.SetActive(state);
        }

        public void ShowNotEnoughMoneyHint()
        {
            // The not-enough-money case is shown through the out-of-money window.
            OutOfMoneyUIController.I.Open();
        }
    }
}
