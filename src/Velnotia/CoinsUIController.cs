// Game's own coins and meat counter on the HUD, flashing an icon when a perk pays it.
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class CoinsUIController : AbstractUIConroller
    {
        /// <summary>
        /// Trigger name that both icon animators must define for the flash.
        /// </summary>
        private const string HighlightTrigger = "Highlight";

        public static CoinsUIController Instance;

        public Text CoinsLabel;
        public Text MeatLabel;
        public Animator CoinIcon;
        public Animator MeatIcon;

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            // Subscribing on enable and redrawing at once keeps the labels right after changes
            // made while the bar was off.
            RpgData.OnBalanceChanged += UpdateCoins;
            RpgData.OnMeatCountChanged += UpdateMeat;
            UpdateCoins();
            UpdateMeat();
        }

        /// <summary>
        /// Unsubscribes so that a disabled bar gets no updates and the static events don't keep
        /// calling it.
        /// </summary>
        private void OnDisable()
        {
            RpgData.OnBalanceChanged -= UpdateCoins;
            RpgData.OnMeatCountChanged -= UpdateMeat;
        }

        /// <summary>
        /// A HUD bar: shown and hidden without the click sound.
        /// </summary>
        public override void Open()
        {
            SetInfoWindow(true);
        }

        public override void Close()
        {
            SetInfoWindow(false);
        }

        /// <summary>
        /// Each call sets the trigger once, so the flash plays once per payment.
        /// </summary>
        public void HiglightCoinIcon()
        {
            CoinIcon.SetTrigger(HighlightTrigger);
        }

        public void HiglightMeatIcon()
        {
            MeatIcon.SetTrigger(HighlightTrigger);
        }

        private void UpdateCoins()
        {
            // Reads the balance from RpgData each time, not from the event.
            CoinsLabel.text = RpgData.CoinsAmount.ToString();
        }

        private void UpdateMeat()
        {
            // Shows meat as current over capacity, e.g. 3 and 10 give "3/10".
            MeatLabel.text = RpgData.MeatCount + "/" + RpgData.MeatCountMax;
        }
    }
}
