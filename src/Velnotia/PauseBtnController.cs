/*
 * Pause button handler: it pauses the game and opens the pause menu only when a menu exists in the
 * scene, and otherwise only logs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{ 
    public class PauseBtnController : MonoBehaviour
    {
        public void OnCkickAction()
        {
            if (PauseMenuUIController.Instance != null)
            {
                GameController.Instance.PauseGame();
                PauseMenuUIController.Instance.Open();
            }
            else
            {
                Debug.Log("[PauseBtnController] there is no PauseMenuUIController in the scene");
            }
        }
    }
}
