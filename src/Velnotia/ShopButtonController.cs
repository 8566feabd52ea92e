/*
 * Opens the shop from a button through ShopUIController.Instance, and only logs when no shop
 * instance exists.
 */
using UnityEngine;

namespace Velnotia
{
    public class ShopButtonController : MonoBehaviour
    {
        public void OpenShop()
        {
            if (ShopUIController.Instance != null)
            {
                ShopUIController.Instance.Open();
            }
            else
            {
                Debug.Log("[ShopButtonController] no shop Instance found");
            }
        }
    }
}
