/*
 * Purchase zone for one home element: it disables itself at Start once the item is bought, and
 * while unbought it makes its model the controller's current object when the player enters, shows
 * the info button unless the info window is already open, and hides the icon. Leaving clears the
 * current model, hides the button and shows the icon again.
 */
using Velnotia;
using UnityEngine;

public class ElementToBuyTrigger : MonoBehaviour
{
    public GameObject elementToBuy;

    public GameObject elementIcon;

    public HomeItemType itemType;

    private void Start()
    {
        if (IsBought())
        {
            gameObject.SetActive(false);
        }
    }

    private bool IsBought()
    {
        return RpgData.IsHomeElementUnlocked(itemType);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject) && !IsBought())
        {
            BuyableObjectsController.Instance.CurrentModelObject = elementToBuy;

            if (InfoAboutBuyaleController.Instance != null && !InfoAboutBuyaleController.Instance.IsOpened)
            {
                InfoAboutBuyaleController.Instance.SetInfoButton(true);
            }

            if (!IsBought() && elementIcon != null)
            {
                elementIcon.SetActive(false);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (RpgUtils.IsPlayer(other.gameObject) && !IsBought())
        {
            // Clearing the model does not reset the controller's selected element, which keeps
            // pointing at this one.
            BuyableObjectsController.Instance.CurrentModelObject = null;

            if (InfoAboutBuyaleController.Instance != null)
            {
                InfoAboutBuyaleController.Instance.SetInfoButton(false);
            }

            if (!IsBought() && elementIcon != null)
            {
                elementIcon.SetActive(true);
            }
        }
    }
}
