// Game's own cub skin window: the shared menu cub previews, the cub in the scene wears.
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class CubSkinChangerUIController : AbstractUIConroller
    {
        public static CubSkinChangerUIController Instance;

        public GameObject SkinPrice;
        public Text SkinPriceLabel;

        private void Awake()
        {
            Instance = this;
        }

        public override void Close()
        {
            base.Close();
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
        /// Worn in game only when the cub's model is in the scene.
        /// </summary>
        public void ChangeSkin(int index)
        {
            SkinManager.Instance.ChangeSkin(index, SkinManager.Instance.IsCubAndInstantiated());
        }

        public void BuySkin()
        {
            GlobalAudioManager.PlaySound("click");
            SkinManager.Instance.BuySkin(SkinManager.Instance.IsCubAndInstantiated());
        }
    }
}
