// Game's own character window: skins with their price and buy button, and the achievements tab.
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class CharacterWindowUIController : AbstractUIConroller
    {
        public static CharacterWindowUIController Instance;

        public GameObject AchievementsWindow;
        public GameObject AchievementDetails;
        public GameObject SkinPrice;
        public Text SkinPriceLabel;

        private void Awake()
        {
            Instance = this;
        }

        public override void Close()
        {
            base.Close();
            if (GameController.Instance != null)
            {
                GameController.Instance.IsOpenedCharacterScreen = false;
            }
            if (GeneralActions.Instance != null && GeneralActions.Instance.Camera2Animals != null)
            {
                GeneralActions.Instance.Camera2Animals.gameObject.SetActive(false);
            }
        }

        public void SetStateSkinPrice(bool state)
        {
            SkinPrice.SetActive(state);
        }

        public void SetPriceForSkin(int price)
        {
            SkinPriceLabel.text = price.ToString();
        }

        /// <summary>
        /// The player's skin is worn in game as soon as it is owned.
        /// </summary>
        public void ChangeSkin(int index)
        {
            SkinManager.Instance.ChangeSkin(index, true);
        }

        public void BuySkin()
        {
            GlobalAudioManager.PlaySound("click");
            SkinManager.Instance.BuySkin(true);
        }
    }
}
