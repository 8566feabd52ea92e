// Game's own skin windows' shared part: the shown skin's price, and choosing or buying a skin, which
// the object in game wears at once when WornInGame says so.
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public abstract class SkinWindowUIController : AbstractUIConroller
    {
        public GameObject SkinPrice;
        public Text SkinPriceLabel;

        protected abstract bool WornInGame { get; }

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

        public void ChangeSkin(int index)
        {
            SkinManager.Instance.ChangeSkin(index, WornInGame);
        }

        public void BuySkin()
        {
            GlobalAudioManager.PlaySound("click");
            SkinManager.Instance.BuySkin(WornInGame);
        }
    }
}
