/*
 * Runs the window for buying a new cub. It checks coins and a non-empty name, adds the cub,
 * charges the current price and raises it by PriceDelta, then opens the love window. Opening the
 * window before a mate is found shows a tutorial hint instead. On enable it subscribes, after a
 * delay, to the middle and end events of the love effect. The middle event previews love in the
 * world and may later reopen the love window, while the end event may ask for a rating;
 * _isShowLove decides between these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Random = UnityEngine.Random;

namespace Velnotia
{
    public class BuyCubParentController : AbstractUIConroller
    {
        public const string NoMoneyKey = "NotEnoughMoneyKey";
        public const string NoNameKey = "InputNameHintKey";

        /// <summary>
        /// Singleton; a duplicate destroys only its own component.
        /// </summary>
        public static BuyCubParentController I;

        public GameObject NotEnoughMoney;
        public InputField name;
        public Text price;
        /// <summary>
        /// Added to RpgData.PriceForCub after each purchase, for example 1000 then 1500 then 2000.
        /// </summary>
        public const int PriceDelta = 500;
        private const float TimeToShowLovePreview = 8f;
        /// <summary>
        /// Set by Open and cleared after the preview timer. When it is set, the love effect
        /// previews in the world; when it is clear, the end of the effect can lead to the rate
        /// prompt.
        /// </summary>
        private bool _isShowLove = false;
        private bool _isBoy = true;

        public bool IsBoy
        {
            get { return _isBoy; }
            set { _isBoy = value; }
        }

        private void OnEnable()
        {
            SubscribeWithDelay(0.3f);
        }

        private void OnDisable()
        {
            Unsubscribe();
        }

        private void Awake()
        {
            if (I != null && I != this)
            {
                Destroy(this);
            }
            else
            {
                I = this;
            }
        }

        private void Start()
        {
            price.text = RpgData.PriceForCub + string.Empty;
            NotEnoughMoney.SetActive(false);
        }

        public override void Open()
        {
            // Set before the mate check, so it is true even when only the tutorial hint appears.
            _isShowLove = true;
            if (!RpgData.FindMate)
            {
                HomeTutorialUIController.Instance.ShowFindMateFirst();
            }
            else
            {
                base.Open();
            }
        }

        public void BuyCub()
        {
            // Having exactly enough coins passes, for example 500 - 500 = 0.
            if ((RpgData.CoinsAmount - RpgData.PriceForCub) >= 0)
            {
                // The name is checked only after money, so a player short of coins with no name
                // sees the money message.
                if (String.IsNullOrEmpty(name.text))
                {
                    ShowNotification(NoNameKey);
                    return;
                }
                //disable this window and then close will be faster, there is no need to wait for animator 
                Root.SetActive(false);
                CubSystem.AddCub(name.text, IsBoy);
                RpgData.ReduceCoins(RpgData.PriceForCub);
                AnalyticsController.BuyCub();
                AnalyticsController.SaveCubName(name.text);
                // The price rises only after the cub is added and paid for, and the label is
                // refreshed afterwards.
                RpgData.PriceForCub += PriceDelta;
                name.text = String.Empty;
                Close();
                MakeLoveUIController.Instance.Open();
                price.text = RpgData.PriceForCub + string.Empty;
                NotEnoughMoney.SetActive(false);
            }
            else
            {
                ShowNotification(NoMoneyKey);
                AnalyticsController.NotEnoughMoneyBuyCub();
            }
        }

        /// <summary>
        /// Turning the object off and on again re-runs its enable handling, so the message shows
        /// again even if it is already visible.
        /// </summary>
        private void ShowNotification(string strKey)
        {
            NotEnoughMoney.GetComponent<Localize>().SetTerm(strKey);
            NotEnoughMoney.SetActive(false);
            NotEnoughMoney.SetActive(true);
        }

        /// <summary>
        /// With the flag clear, it turns the preview off and stops. Otherwise it previews for the
        /// given time, opens the love window only if the flag is still set, and then clears the
        /// flag.
        /// </summary>
        private IEnumerator showPreviewInTheWorld(float time)
        {
            if (!_isShowLove)
            {
                GeneralActions.Instance.PreviewLove(false);
                yield break;
            }
            GeneralActions.Instance.PreviewLove(true);
            yield return new WaitForSeconds(time);

            if (_isShowLove)
            {
                MakeLoveUIController.Instance.Open();
            }
            _isShowLove = false;
        }

        /// <summary>
        /// If MakeLoveUIController has no instance after the delay, nothing is subscribed.
        /// </summary>
        private IEnumerator Subscribe(float time)
        {
            yield return new WaitForSeconds(time);
            if (MakeLoveUIController.Instance != null)
            {
                MakeLoveUIController.Instance.OnLoveEffectMiddle += OnLoveEffectMiddle;
                MakeLoveUIController.Instance.OnLoveEffectFinished += AskToRateTheGame;
            }
        }

        private void Unsubscribe()
        {
            if (MakeLoveUIController.Instance != null)
            {
                MakeLoveUIController.Instance.OnLoveEffectMiddle -= OnLoveEffectMiddle;
                MakeLoveUIController.Instance.OnLoveEffectFinished -= AskToRateTheGame;
            }
        }

        private void OnLoveEffectMiddle()
        {
            MakeLoveController.Instance.ShowLove(_isShowLove);
            StartCoroutine(showPreviewInTheWorld(TimeToShowLovePreview));
        }

        private void SubscribeWithDelay(float time)
        {
            StartCoroutine(Subscribe(time));
        }

        /// <summary>
        /// Prompts only outside the preview path, when the game is not yet rated and the starter
        /// bundle window is not showing.
        /// </summary>
        private void AskToRateTheGame()
        {
            if (!_isShowLove)
            {
                if (RpgData.IsRated)
                {
                    return;
                }

                if (StarterBundleUIController.Instance != null && StarterBundleUIController.Instance.Root.activeSelf)
                {
                    return;
                }

                if (RateUsUIController.Instance != null)
                {
                    RateUsUIController.Instance.Open();
                }
            }
        }
    }
}
