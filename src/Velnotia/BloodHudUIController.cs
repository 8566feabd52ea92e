/*
 * Blood-effect overlay whose open, close and max-alpha calls act only when RpgData.IsBloodMode is
 * set; otherwise each call does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnotia;

namespace Velnotia
{
    public class BloodHudUIController : AbstractUIConroller
    {
        public static BloodHudUIController Instance;

        private void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            if (RpgData.IsBloodMode)
            {
                SetInfoWindow(true);
            }
        }

        public override void Close()
        {
            if (RpgData.IsBloodMode)
            {
                SetInfoWindow(false);
            }
        }

        /// <summary>
        /// Writes the limit onto the SpriteFader attached to the root object.
        /// </summary>
        public void SetBloodMaxAlpha(float maxAlpha)
        {
            if (RpgData.IsBloodMode)
            {
                Root.GetComponent<SpriteFader>().maxAlpha = maxAlpha;
            }
        }
    }
}
