/*
 * Handles the choice after death. Closing declines and restarts normally, while RessurectWithFull
 * requests a video ad and restarts with full HP.
 */
namespace Velnotia
{
    public class RessurectFullHpUIController : AbstractUIConroller
    {
        public static RessurectFullHpUIController Instance;

        private void Awake()
        {
            Instance = this;
        }

        public override void Close()
        {
            base.Close();
            AnalyticsController.DontWatchVideoAfterDeath();
            if (GameController.Instance != null)
                GameController.Instance.RestartGame();
        }

        public void RessurectWithFull()
        {
            // Calling base.Close skips the override above, so the decline event and normal restart
            // do not happen here.
            base.Close();
            AnalyticsController.WatchVideoAfterDeath();
            if (GeneralActions.Instance != null)
                GeneralActions.Instance.ShowVideoAds();
            if (GameController.Instance != null)
                GameController.Instance.RestartGameWithFullHp();
        }
    }
}
