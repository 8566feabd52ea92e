/*
 * Offers to double a claimed quest reward in exchange for a rewarded video. When the quest system
 * reports a claim and a video is available, the coins and XP are stored, shown and the window
 * opens. While it is open, a finished video grants the stored coins and XP again, records
 * analytics and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnotia.Notifications;

namespace Velnotia
{
    public class DoubleQuestRewardUIController : AbstractUIConroller
    {
        public static DoubleQuestRewardUIController I;

        public Text Coins;
        public Text XP;

        private int _coinsReward;
        private int _xpReward;

        void Start()
        {
            I = this;
            SimpleQuestSystem.Instance.OnQuestClaimend += OnQuestClaimed;
        }

        void OnDestroy() {
            SimpleQuestSystem.Instance.OnQuestClaimend -= OnQuestClaimed;
        }

        public override void Open() {
            base.Open();

            AnalyticsController.WatchForDoubleQuestOpened();
            // Subscribed only while open, so a rewarded video watched from another screen never
            // pays out this doubled reward; once only, though a second claim opens it again.
            AdsController.Instance.OnRewardedVideoFinished -= OnRewardedVideoFinished;
            AdsController.Instance.OnRewardedVideoFinished += OnRewardedVideoFinished;
        }

        public override void Close()
        {
            base.Close();

            AdsController.Instance.OnRewardedVideoFinished -= OnRewardedVideoFinished;
        }

        public void OnWatchBtn() {
            if (AdsController.Instance.IsVideoAdsAvailable()) {
                AdsController.Instance.ShowAdsAndReward(_coinsReward, AdsController.Reward.NONE);
            }
        }

        void OnQuestClaimed(int coins, int xp) {
            if (AdsController.Instance.IsVideoAdsAvailable()) {
                PrepareViewAndOpen(coins, xp);
            }
        }

        /// <summary>
        /// This pays the amounts stored by PrepareViewAndOpen, so it adds the same coins and XP
        /// that the quest claim reported.
        /// </summary>
        void OnRewardedVideoFinished() {
            RpgData.AddCoins(_coinsReward);
            RpgPlayerController.Instance.RPGSYS.IncXp(_xpReward);

            AnalyticsController.WatchForDoubleQuest();

            // Close also removes this handler, so later videos pay nothing here until another
            // claim opens the window.
            Close();
        }

        private void PrepareViewAndOpen(int coins, int xp) {
            // These must be stored before Open, because the video handler that Open subscribes
            // reads them when it pays out.
            _coinsReward = coins;
            _xpReward = xp;

            Coins.text = coins.ToString();
            XP.text = xp.ToString();

            Open();
        }

    }
}
