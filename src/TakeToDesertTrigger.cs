/*
 * Opens the scene list from BundleListViewController when the player enters the trigger. SetView
 * opens or closes the progress bar, coins and player bar panels together, skipping any whose
 * instance is missing, so a single flag toggles all three.
 */
using Velnotia;
using UnityEngine;

public class TakeToDesertTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
            // BundleListViewController.I must exist here, as it is used without a null check.
            BundleListViewController.I.ShowSceneList();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject))
        {
        }
    }

    private void SetView(bool state)
    {
        if (state)
        {
            if (TotalProgressBarUIController.Instance != null)
            {
                TotalProgressBarUIController.Instance.Open();
            }

            if (CoinsUIController.Instance != null)
            {
                CoinsUIController.Instance.Open();
            }

            if (PlayerBarUIController.Instance != null)
            {
                PlayerBarUIController.Instance.Open();
            }
        }
        else
        {
            if (TotalProgressBarUIController.Instance != null)
            {
                TotalProgressBarUIController.Instance.Close();
            }

            if (CoinsUIController.Instance != null)
            {
                CoinsUIController.Instance.Close();
            }

            if (PlayerBarUIController.Instance != null)
            {
                PlayerBarUIController.Instance.Close();
            }
        }
    }
}
