/*
 * Opens the scene list from BundleListViewController whenever the player enters this trigger;
 * leaving it has no effect.
 */
using UnityEngine;

namespace Velnotia
{
    public class TakeToHomeTrigger : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            if (RpgUtils.IsPlayer(other.gameObject))
            {
                BundleListViewController.I.ShowSceneList();
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (RpgUtils.IsPlayer(other.gameObject))
            {
            }
        }
    }
}
