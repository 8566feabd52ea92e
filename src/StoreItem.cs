/*
 * A store item configured in the inspector: price, descriptions, collectible type and whether it
 * is bought only once. Its bought state is a PlayerPrefs int of 1 under "is_purchased_" plus the
 * ObjectId on the same GameObject. Purchase checks CanBePurchased, takes coins except for COINS
 * items, records the flag for single-use items and then calls OnItemPurcahsed. Subclasses override
 * OnItemPurcahsed, UseItem and FormDescription, which are empty here.
 */
using Velnotia;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ObjectId))]
public class StoreItem : MonoBehaviour
{
    public int price;
    public string description;
    public string additionalDescription;
    public Collectible.CollectibleType type;

    private ObjectId _id;

    public bool singleUse = true;

    /// <summary>
    /// Uses _id, so it is valid only after Awake has run.
    /// </summary>
    public bool IsPurchased()
    {
        return PlayerPrefs.GetInt("is_purchased_" + _id.Id, 0) == 1;
    }

    void Awake()
    {
        _id = GetComponent<ObjectId>();
    }


    void Start()
    {
        FormDescription();
    }

    /// <summary>
    /// COINS items skip every check, including the purchased flag. For the rest, price 100 with 99
    /// coins gives false and with 100 coins true, as long as the item is not already bought.
    /// </summary>
    public bool CanBePurchased()
    {
        if (type == Collectible.CollectibleType.COINS)
        {
            return true;
        }
        // A video reward item is sold only while a video ad is ready to give it.
        if (type == Collectible.CollectibleType.WATCH_VIDEO && !AdsController.Instance.IsVideoAdsAvailable())
        {
            return false;
        }
        return !IsPurchased() && ! (RpgData.CoinsAmount < price );
    }

    public bool Purchase()
    {
        if ( CanBePurchased() )
        {
            // COINS items cost no coins; StoreItemCollectible sends their price to
            // OpenIABHandler.PurchaseProduct instead.
            if( type != Collectible.CollectibleType.COINS )
            {
                RpgData.ReduceCoins(price);
            }

            // Items with singleUse false are never flagged, so they stay purchasable.
            if( singleUse )
            {
                PlayerPrefs.SetInt("is_purchased_" + _id.Id, 1);
            }

            OnItemPurcahsed();

            return true;
        }
        return false;
    }

    public virtual void OnItemPurcahsed()
    {

    }

    public virtual void UseItem()
    {

    }

    public virtual void FormDescription()
    {

    }
}
