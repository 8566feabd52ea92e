/*
 * Drives the eat and grab panel. Open is ignored in multiplayer scenes. OpenGrabOnly and
 * CloseGrabOnly show or hide only the grab button and swap places with the home actions panel.
 * Grab tells GeneralActions to grab, presses the button sprite and flips _isGrabbing, so
 * successive calls alternate between starting and ending a grab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class EatUIController : AbstractUIConroller
    {
        public static EatUIController Instance;
        public SpriteChanger GrabButton;
        public GameObject EatGroup;

        /// <summary>
        /// _isGrabbing starts false and flips on every Grab call; _isGrabbingTheCub marks grab-only
        /// mode, where the eat group stays hidden.
        /// </summary>
        bool _isGrabbing = false;
        bool _isGrabbingTheCub = false;

        void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            if (LoadingSceneController.IsMultiplayerScene)
            {
                return;
            }

            // Clearing the grab-only flag here lets Grab show the eat group again after a grab
            // ends.
            _isGrabbingTheCub = false;
            SetInfoWindow(true);
        }

        public override void Close()
        {
            _isGrabbingTheCub = false;
            SetInfoWindow(false);
        }

        public void OpenGrabOnly()
        {
            _isGrabbingTheCub = true;
            EatGroup.SetActive(false);
            GrabButton.gameObject.SetActive(true);
            if (HomeActionsUIController.Instance != null)
            {
                HomeActionsUIController.Instance.Close();
            }

            SetInfoWindow(true);

        }

        public void CloseGrabOnly()
        {
            _isGrabbingTheCub = true;
            EatGroup.SetActive(false);
            GrabButton.gameObject.SetActive(false);
            if (HomeActionsUIController.Instance != null)
            {
                HomeActionsUIController.Instance.Open();
            }

            SetInfoWindow(false);
        }

        public void Grab()
        {
            if (GeneralActions.Instance != null)
            {
                GeneralActions.Instance.PlyerGrabTheVictim();
            }

            if (GrabButton != null)
            {
                GrabButton.Press();
            }

            // This uses the value from before the toggle below. On the first call (false) the eat
            // group is hidden and _isGrabbing becomes true; on the second it is shown unless
            // grab-only mode is set, and _isGrabbing returns to false.
            EatGroup.SetActive(!_isGrabbingTheCub && _isGrabbing);

            _isGrabbing = !_isGrabbing;
        }

    }
}
