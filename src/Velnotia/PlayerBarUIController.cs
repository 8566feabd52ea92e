/*
 * Player HUD bar showing level, health and mana as text and progress bars, plus a level-up
 * highlight. OpenCharacterWindow clears the highlight and, when a GameController exists, flags the
 * character screen, sets the animal camera and tabs to overlay 0, may show an interstitial after
 * the tutorial, and sets the player skin. It then plays a click, records analytics and opens the
 * character window when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class PlayerBarUIController : AbstractUIConroller
    {
        public static PlayerBarUIController Instance;

        public Text playerLevelLabel;

        public Text playerHpLabel;
        public ProgressBar playerHpBar;

        public Text playerManaLabel;
        public ProgressBar playerManaBar;

        [Space(5)]
        [Header("LevelUp")]
        public GameObject Paw;
        public GameObject OuterGlow;

        void Awake()
        {
            Instance = this;
        }

        public void SetPlayerLevel(int lvl)
        {
            playerLevelLabel.text = lvl.ToString();
        }

        public void SetPlayerHealth(int current, int max)
        {
            // The bar takes the ratio and the label the raw numbers: 30 of 120 gives 0.25 and
            // "30/120". Both operands are floats, so a max of zero gives infinity or NaN instead
            // of an exception.
            float progress = (float)current / (float)max;
            playerHpBar.SetProgress(progress);
            playerHpLabel.text = current + "/" + max;
        }

        public void SetPlayerMana(int current, int max)
        {
            // Same ratio as health, for example 50 of 200 gives 0.5 and "50/200".
            float progress = (float)current / (float)max;
            playerManaBar.SetProgress(progress);
            playerManaLabel.text = current + "/" + max;
        }

        public void TurnLevelUpHighlight(bool state)
        {
            Paw.SetActive(state);
            OuterGlow.SetActive(state);
        }

        public void OpenCharacterWindow()
        {
            TurnLevelUpHighlight(false);
            if (GameController.Instance != null)
            {
                GameController.Instance.IsOpenedCharacterScreen = true;
                // The camera and tabs are optional, so each one is set only when it is assigned.
                if (GeneralActions.Instance.Camera2Animals != null)
                {
                    GeneralActions.Instance.Camera2Animals.gameObject.SetActive(true);
                    GeneralActions.Instance.Camera2Animals.SetActiveOverlay(0);
                }
                if (GeneralActions.Instance.TabsActivator != null)
                {
                    GeneralActions.Instance.TabsActivator.SetActiveOverlay(0);
                }

                // The interstitial is offered only after the tutorial has ended.
                if (RpgData.IsGameTutorialEnded)
                {
                    GeneralActions.Instance.ShowInterstitialAdsOnSecondTime();
                }

                GeneralActions.Instance.SkinManagerSetPlayer();
            }

            GlobalAudioManager.PlaySound("click");
            AnalyticsController.StatsOpen();

            // The highlight, sound and analytics above run even when there is no character window
            // to open.
            if (CharacterWindowUIController.Instance != null)
            {
                CharacterWindowUIController.Instance.Open();
            }
        }

    }
}
