/*
 * Shows the home actions panel while the player stands inside this trigger and hides it when they
 * leave; both handlers skip when no HomeActionsUIController instance exists.
 */
using Velnotia;
using UnityEngine;

public class LayDownTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject) && HomeActionsUIController.Instance != null)
        {
            HomeActionsUIController.Instance.SetActionsPanel(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject) && HomeActionsUIController.Instance != null)
        {
            HomeActionsUIController.Instance.SetActionsPanel(false);
        }
    }
}
