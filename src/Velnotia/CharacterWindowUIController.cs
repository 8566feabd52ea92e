// Game's own character window: the player's skins, worn in game as soon as owned, the
// achievements tab, and the free stat points that its "+" buttons spend.
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class CharacterWindowUIController : SkinWindowUIController
    {
        /// <summary>
        /// Set in Awake, so it holds the last window that woke.
        /// </summary>
        public static CharacterWindowUIController Instance;

        public GameObject AchievementsWindow;
        public GameObject AchievementDetails;
        public Text FreePointsLabel;

        /// <summary>
        /// Always true here, so skins picked in this window go onto the player in game, not only
        /// the menu copy.
        /// </summary>
        protected override bool WornInGame
        {
            get { return true; }
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Redraws the free points each time the window opens, since points can change while it is
        /// closed.
        /// </summary>
        public override void OnOpened()
        {
            ShowFreePoints();
        }

        /// <summary>
        /// Each "+" button spends through the player's RPG system, then rereads FreePts so the
        /// label shows the count after the spend.
        /// </summary>
        public void IncHealthPts()
        {
            RpgPlayerController.Instance.RPGSYS.IncHealthPts();
            ShowFreePoints();
        }

        public void IncManaPts()
        {
            RpgPlayerController.Instance.RPGSYS.IncManaPts();
            ShowFreePoints();
        }

        public void IncAttackPts()
        {
            RpgPlayerController.Instance.RPGSYS.IncAttackPts();
            ShowFreePoints();
        }

        private void ShowFreePoints()
        {
            FreePointsLabel.text = RpgPlayerController.Instance.RPGSYS.FreePts.ToString();
        }

        /// <summary>
        /// The flag is cleared only when a GameController exists, so closing still works in scenes
        /// without one.
        /// </summary>
        public override void Close()
        {
            base.Close();
            if (GameController.Instance != null)
            {
                GameController.Instance.IsOpenedCharacterScreen = false;
            }
        }
    }
}
