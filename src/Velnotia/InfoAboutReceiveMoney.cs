/*
 * Short-lived notification of a reward: it shows a gold or meat icon with a localized message,
 * opens, and closes itself after LifeTime seconds. Closing stops pending coroutines and, when the
 * extra-coins window still has unclaimed bonuses and is under its show limit, requests a web page
 * to check connectivity and opens that window if the request succeeds.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Velnotia
{
    public class InfoAboutReceiveMoney : AbstractUIConroller
    {
        public const float LifeTime = 3.0f;
        public const string RealMoneyTerm = "RealMoneyKey";

        public static InfoAboutReceiveMoney Instance;

        public Text text;
        public GameObject Gold;
        public GameObject Meat;

        void Awake()
        {
            Instance = this;
        }

        public void ShowNotification(AdsController.Reward reward, string term)
        {
            // An enum value with no case here leaves both icons as they were.
            switch (reward)
            {
                case AdsController.Reward.COINS:
                    Gold.SetActive(true);
                    Meat.SetActive(false);
                    GlobalAudioManager.PlaySound("coins_drop");
                    break;
                case AdsController.Reward.MEAT:
                    Meat.SetActive(true);
                    Gold.SetActive(false);
                    break;
                case AdsController.Reward.NONE:
                    Meat.SetActive(false);
                    Gold.SetActive(false);
                    break;
            }

            text.GetComponent<I2.Loc.Localize>().SetTerm(term);

            StartCoroutine(showNotification(LifeTime));
        }

        public void ShowNotificationRealMoney(int amount)
        {
            Gold.SetActive(true);
            Meat.SetActive(false);

            text.GetComponent<I2.Loc.Localize>().SetTerm(RealMoneyTerm);
            // The localized text is used as a format string, so a text holding {0} with an amount
            // of 50 shows 50 in its place; this relies on SetTerm having already filled text.
            text.text = String.Format(text.text, amount);

            GlobalAudioManager.PlaySound("coins_drop");

            // A second notification within LifeTime is closed when the first timer ends, since
            // Close stops every coroutine on this object.
            StartCoroutine(showNotification(LifeTime));
        }

        IEnumerator showNotification(float time)
        {
            // The window closes by itself after LifeTime, unless Close ran first and stopped this.
            Open();
            yield return new WaitForSeconds(time);
            Close();
        }

        public override void Close()
        {
            base.Close();

            // The connectivity check below starts after this call, so it is not cancelled along
            // with the display timer.
            StopAllCoroutines();

            ExtraCoinsUIController extraCoinsUI = ExtraCoinsUIController.Instance;

            if (extraCoinsUI == null)
            {
                return;
            }

            if (extraCoinsUI.ExtraCoinsItemsAvailable() && !extraCoinsUI.IsUserAnnoyed())
            {
                OpenExtraCoinsWindow();
            }
        }

        /// <summary>
        /// The window opens only if the request succeeds; a failure opens nothing and shows no
        /// message.
        /// </summary>
        private void OpenExtraCoinsWindow()
        {
            StartCoroutine(CheckInternetConnection((isConnected) => {

                if (isConnected)
                {
                    AnalyticsController.ExtraCoinsWindowOpened();
                    ExtraCoinsUIController.Instance.Open();
                }
            }));
        }

        private IEnumerator CheckInternetConnection(Action<bool> action)
        {
            WWW www = new WWW("http://google.com");
            yield return www;
            // A non-null error counts as offline; the request is disposed after the callback runs.
            if (www.error != null)
            {
                action(false);
            }
            else
            {
                action(true);
            }
            www.Dispose();
        }

    }
}
