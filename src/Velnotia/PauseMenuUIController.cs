/*
 * Pause menu with restart, resume and main-menu buttons. Each of the three resumes the game before
 * closing, so none leaves the game paused; restart and main menu also ask GeneralActions to show
 * ads.
 */
using UnityEngine;

namespace Velnotia
{ 
    public class PauseMenuUIController : AbstractUIConroller
    {
        public static PauseMenuUIController Instance;

        void Awake()
        {
            Instance = this;
        }

        public void RestartBtnAction()
        {
            GlobalAudioManager.PlaySound("click");
            GameController.Instance.RestartGame();
            // Resuming after the restart keeps a game restarted from the pause menu from staying
            // paused.
            GameController.Instance.ResumeGame();
            GeneralActions.Instance.ShowAds();
            Close();
        }

        public void ResumeBtnAction()
        {
            GlobalAudioManager.PlaySound("click");
            GameController.Instance.ResumeGame();
            Close();
        }

        public void MainMenuBtnAction()
        {
            if (LoadingSceneController.IsMultiplayerScene)
            {
                // In multiplayer, leaving the Photon room takes the place of loading the main
                // scene here.
                PhotonNetwork.LeaveRoom();
            }
            else
            {
                GameController.Instance.LoadMainScene();
            }
            
            GlobalAudioManager.PlaySound("click");
            GameController.Instance.ResumeGame();
            GeneralActions.Instance.ShowAds();
            Close();
        }
    }
}
