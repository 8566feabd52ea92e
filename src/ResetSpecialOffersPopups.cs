/*
 * On Start, sets both special-offer popup flags to zero through RpgDataUtils.
 */
using UnityEngine;

public class ResetSpecialOffersPopups : MonoBehaviour
{
    private void Start()
    {
        Velnotia.RpgDataUtils.SetInt("velnotia_starter_bundle_popup_shown", 0);
        Velnotia.RpgDataUtils.SetInt("velnotia_sale_offer_popup_shown", 0);
    }
}
