/*
 * Base class for a skin-choice button. SetUp stores the button's index and sprites, SetGlowState
 * switches between the highlighted and dimmed looks, and subclasses define what a click does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia.Skins
{
    public abstract class AbstractChangeSkinButtonController : MonoBehaviour
    {
        public const float HighlightedScale = 0.8f;
        public const float NormalScale = 0.7f;
        /// <summary>
        /// Gray level used for all three channels of a dimmed button, with full alpha.
        /// </summary>
        public const float InActiveColor = 0.745f;

        public Image BtnImage;
        public Image SelectedGlow;

        /// <summary>
        /// Position in SkinsConfig.SkinsData assigned by SetUp; subclasses pass it back to their
        /// window.
        /// </summary>
        protected int index;

        private Vector3 _higlightedScale;
        private Vector3 _normalScale;
        private Color _inactiveColor;

        /// <summary>
        /// These values are built here, so they hold their zero defaults until Start has run.
        /// </summary>
        private void Start()
        {
            _higlightedScale = new Vector3(HighlightedScale, HighlightedScale, HighlightedScale);
            _normalScale = new Vector3(NormalScale, NormalScale, NormalScale);
            _inactiveColor = new Color(InActiveColor, InActiveColor, InActiveColor, 1f);
        }

        public void SetUp(int index, Sprite image, Sprite selected)
        {    
            this.index = index;
            SelectedGlow.sprite = selected;
            BtnImage.sprite = image;
        }

        /// <summary>
        /// Highlights the button whose index equals selectedIndex and dims all others, and returns whether
        /// this one is selected. Passing -1 dims every button.
        /// </summary>
        public bool SetGlowState(int selectedIndex)
        {
            bool isActive = selectedIndex == index;
            SelectedGlow.gameObject.SetActive(isActive);

            // The selected button gets 0.8 scale and white; every other button gets 0.7 scale and
            // gray.
            if (selectedIndex == index)
            {
                transform.localScale = _higlightedScale;
                BtnImage.color = Color.white;
            }
            else
            {
                transform.localScale = _normalScale;
                BtnImage.color = _inactiveColor;
            }
                
            return isActive;
        }

        public abstract void OnChangeBtnAction();
    }
}
