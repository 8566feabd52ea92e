/*
 * Shows the player's experience progress. Open and Close only toggle the info window, and
 * SetPlayerXp feeds the bar and, optionally, a percent label.
 */
using UnityEngine.UI;

namespace Velnotia
{
    public class TotalProgressBarUIController : AbstractUIConroller
    {
        public static TotalProgressBarUIController Instance;
        public ProgressBar playerXpBar;
        public Text playerPerCentXp;

        void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            SetInfoWindow(true);
        }

        public override void Close()
        {
            SetInfoWindow(false);
        }

        public void SetPlayerXp(int current, int max, bool isShowPercent = false)
        {
            // The cast to float keeps the fraction, and the bar gets the remaining share: 30 of
            // 120 gives 0.25, so SetProgress receives 0.75. The percent label uses the RPG
            // system's own percentage instead.
            var percent = (float) current / max;
            playerXpBar.SetProgress(1 - percent);

            if (isShowPercent)
            {
                playerPerCentXp.gameObject.SetActive(true);
                playerPerCentXp.text = string.Format("{0}%", RpgPlayerController.Instance.RPGSYS.GetXpPercents() * 100);
            }
        }
    }
}
