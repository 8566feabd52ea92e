/*
 * Home-screen action panel: Open and Close toggle Root without the base click sound, and separate
 * setters toggle the actions panel and the desert button. The lay down, sleep and roar handlers
 * ignore taps while the player is jumping and otherwise play a click and forward the action to the
 * player controller. The two desert handlers only play the click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Velnotia
{ 
    public class HomeActionsUIController : AbstractUIConroller
    {
        public static HomeActionsUIController Instance;
        public GameObject ActionsPanel;
        public GameObject GoToDesert;

        void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            SetInfoWindow(true);
        }

        public override void Close()
        {
            SetInfoWindow(false);
        }

        public void SetGoToDesert(bool state)
        {
            GoToDesert.SetActive(state);
        }

        public void SetActionsPanel(bool state)
        {
            ActionsPanel.SetActive(state);
        }

        public void OnLayDown()
        {
            // Returning before the sound means a tap during a jump gives no audio feedback either.
            if (RpgPlayerController.Instance.BEHAVIOR.IsJumping)
            {
                return;
            }

            GlobalAudioManager.PlaySound("click");
            RpgPlayerController.Instance.LayDown();
        }

        public void OnSleep()
        {
            if (RpgPlayerController.Instance.BEHAVIOR.IsJumping)
            {
                return;
            }

            GlobalAudioManager.PlaySound("click");
            RpgPlayerController.Instance.Sleep();
        }

        public void OnRoar()
        {
            if (RpgPlayerController.Instance.BEHAVIOR.IsJumping)
            {
                return;
            }

            GlobalAudioManager.PlaySound("click");
            RpgPlayerController.Instance.Roar();
        }
        public void OnGoToDesertAlone()
        {
            GlobalAudioManager.PlaySound("click");
        }
        public void OnGoToDesertWithFamily()
        {
            GlobalAudioManager.PlaySound("click");
        }
    }
}
