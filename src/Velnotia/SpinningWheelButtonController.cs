/*
 * Button handler that opens the fortune wheel window through WheelController.I. Awake publishes
 * the instance, which StarterBundleUIController uses to hide this button and later restore it.
 */
using UnityEngine;

namespace Velnotia
{
    public class SpinningWheelButtonController : MonoBehaviour
    {
        public static SpinningWheelButtonController Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void OnBtnClickAction()
        {
            WheelController.I.OpenWheelWindow();
        }
    }
}
