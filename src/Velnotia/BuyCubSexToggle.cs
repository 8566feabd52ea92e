/*
 * Styles a sex-choice toggle in the cub purchase window, shrinking and dimming it when it is off,
 * and reports the chosen sex to BuyCubParentController when it turns on.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Velnotia;

namespace Velnotia
{
    public class BuyCubSexToggle : MonoBehaviour
    {
        public Sex sex;
        private Toggle _toggle;
        private Image _image;

        public Color Active;
        public Color InActive;

        private void Start()
        {
            _toggle = GetComponent<Toggle>();
            _image = GetComponent<Image>();

            // Applies the starting state once before listening, so the look and IsBoy match the
            // initial toggle.
            OnValeChanged(_toggle.isOn);
            _toggle.onValueChanged.AddListener(OnValeChanged);
        }

        private void OnDestroy()
        {
            _toggle.onValueChanged.RemoveListener(OnValeChanged);
        }

        private void OnValeChanged(bool state)
        {
            // An off toggle shrinks to 90% scale.
            gameObject.transform.localScale = !state ? new Vector3(0.9f, 0.9f, 0.9f) : Vector3.one;
            _image.color = !state ? InActive : Active;
            // Only the toggle that is on sets IsBoy: the Boy toggle to true, the Girl toggle to false.
            if (state) BuyCubParentController.I.IsBoy = sex == Sex.Boy;
        }
    }
}
