/*
 * Drinking spot: when the player enters, it shows the drink UI, hides the home actions panel at
 * the home location, and hooks EatButtonController.OnEatCompleted to
 * GeneralActions.CompleteDrinkWater; leaving undoes all three. At the home location, entry and
 * exit both act only once the laguna home element is unlocked, so the spot stays inactive until
 * then. The drink window is opened or closed only while the player is not grabbing.
 */
using Velnotia;
using TMPro;
using UnityEngine;

namespace Velnotia {
    public class WatterTrigger : MonoBehaviour
    {
        public bool IsHomeLocation;

        private EatButtonController _eatButtonController;

        private void OnTriggerEnter(Collider other)
        {
            if (RpgUtils.IsPlayer(other.gameObject))
            {
                if (IsHomeLocation)
                {
                    if (RpgData.IsHomeElementUnlocked(HomeItemType.ISLAND_DECOR_LAGUNA))
                    {
                        ShowDrinkWater();
                    }
                }
                else
                {
                    ShowDrinkWater();
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (RpgUtils.IsPlayer(other.gameObject))
            {
                if (IsHomeLocation)
                {
                    // Repeating the entry check on exit keeps the two sides paired, so the panel
                    // is restored only where it was hidden.
                    if (RpgData.IsHomeElementUnlocked(HomeItemType.ISLAND_DECOR_LAGUNA))
                    {
                        HideDrinkWater();
                    }
                }
                else
                {
                    HideDrinkWater();
                }
            }
        }

        private void HideDrinkWater()
        {
            if (IsHomeLocation && HomeActionsUIController.Instance != null)
            {
                HomeActionsUIController.Instance.SetActionsPanel(true);
            }

            if (RpgPlayerController.Instance.IsGrabbing == false)
            {
                DrinkUIController.Instance.Close();
            }
            
            if (_eatButtonController != null)
            {
                _eatButtonController.OnEatCompleted -= GeneralActions.Instance.CompleteDrinkWater;
            }
        }

        private void ShowDrinkWater()
        {
            if (IsHomeLocation && HomeActionsUIController.Instance != null)
            {
                HomeActionsUIController.Instance.SetActionsPanel(false);
            }

            if (RpgPlayerController.Instance.IsGrabbing == false)
            {
                DrinkUIController.Instance.Open();
            }

            // Looked up again on each show and kept, so the matching hide removes the handler from
            // the same instance it was added to.
            _eatButtonController = FindObjectOfType<EatButtonController>();

            if (_eatButtonController != null)
            {
                _eatButtonController.OnEatCompleted += GeneralActions.Instance.CompleteDrinkWater;
            }
        }
    }
}
