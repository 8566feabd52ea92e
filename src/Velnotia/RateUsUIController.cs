/*
 * Shows the rate-the-game prompt and records the player's answer. Accepting opens the store page
 * and closes the window, rejecting only closes it, and both set RpgData.IsRated.
 */
using UnityEngine;

namespace Velnotia
{
    public class RateUsUIController : AbstractUIConroller
    {
        public static RateUsUIController Instance;

        public GameObject[] windowElements;

        /// <summary>
        /// This static version opens the store page without closing the window.
        /// </summary>
        public static void OpenMarketLink()
        {
            RpgData.IsRated = true;
            AnalyticsController.RateGame();
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        private void Start()
        {
            // Instance is assigned in Start, so it is null for callers that run before this Start.
            Instance = this;
        }
      
        public override void Open()
        {
			SetInfoWindow (true);
            AnalyticsController.RateWindowShown();
            foreach (var t in windowElements)
                t.SetActive(true);
        }

        public void HideRateWindow()
        {
            foreach (var t in windowElements)
                t.SetActive(false);
        }

        public void OpenPlayMarketLink()
        {
            RpgData.IsRated = true;
            AnalyticsController.RateGame();
            Application.OpenURL("market://details?id=" + Application.identifier);
            Close();
        }

        public void RejectToRate()
        {
            AnalyticsController.DontRateGame();
            RpgData.IsRated = true;
            Close();
        }
    }
}
