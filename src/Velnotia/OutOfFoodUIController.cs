/*
 * Out-of-food window: the free-food button asks GeneralActions to offer a food video when it
 * exists, then hides the window without a click sound. Later copies destroy their component in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{ 
    public class OutOfFoodUIController : AbstractUIConroller
    {
        public static OutOfFoodUIController I;

        void Awake()
        {
            if (I != null && I != this)
            {
                Destroy(this);
                return;
            }
            I = this;
        }

        public void OnGetFreeFoodBtnAction()
        {
            if (GeneralActions.Instance != null)
            {
                GeneralActions.Instance.ShowWatchVideoForFood();
            }

            SetInfoWindow(false);
        }
    }
}
