/*
 * Grants a bought item according to its type. Potions add count straight to RpgData. COINS starts
 * a purchase through OpenIABHandler and adds count coins only when the success callback arrives.
 * WATCH_VIDEO asks AdsController to show a rewarded video. Because Purchase returns true once this
 * hook returns, the store reports a COINS item as bought before the payment result is known.
 */
using UnityEngine;
using UnityEngine.UI;
using Velnotia;


public class StoreItemCollectible : StoreItem
{
    public int count = 1;

    /// <summary>
    /// Removes both handlers after the success callback so that one purchase adds coins only once
    /// and later purchases do not reuse this subscription.
    /// </summary>
    private void AddCoins()
    {
        RpgData.AddCoins( this.count );
        OpenIABHandler.Instance.OnPurchaseSucceeded -= AddCoins;
        OpenIABHandler.Instance.OnPurchaseFailed -= OnFailed;
    }

    /// <summary>
    /// On failure no coins are added; both handlers are still removed for the same reason as in
    /// AddCoins.
    /// </summary>
    private void OnFailed()
    {
        OpenIABHandler.Instance.OnPurchaseSucceeded -= AddCoins;
        OpenIABHandler.Instance.OnPurchaseFailed -= OnFailed;
    }

    public override void OnItemPurcahsed()
    {
        switch (type)
        {
            case Collectible.CollectibleType.HEALTH_POTION:
                RpgData.HealthPotionAmount += count;
                break;
            case Collectible.CollectibleType.MANA_POTION:
                RpgData.ManaPotionAmount += count;
                break;
            case Collectible.CollectibleType.COINS:
                // Both handlers are attached before PurchaseProduct, so a callback raised during
                // that call still reaches them.
                OpenIABHandler.Instance.OnPurchaseSucceeded += AddCoins;
                OpenIABHandler.Instance.OnPurchaseFailed += OnFailed;
                OpenIABHandler.Instance.PurchaseProduct( price );
                break;
            case Collectible.CollectibleType.WATCH_VIDEO:
                {
                    // The coins are given by AdsController once the video's reward is granted.
                    if (AdsController.Instance.IsVideoAdsAvailable())
                    {
                        AdsController.Instance.ShowAdsAndReward(count);
                        Debug.Log("Show video ads and give coins");
                    }
                    else
                    {
                        Debug.Log(name + " : Video is not available now");
                    }
                    break;
                }
        }
        // Logged for every type, including COINS whose coins arrive later, if at all, and a video
        // that was not shown.
        Debug.Log("You got: " + count + " of " + type.ToString());
    }


    public override void FormDescription()
    {
        switch (type)
        {
            case Collectible.CollectibleType.HEALTH_POTION:
                break;
            case Collectible.CollectibleType.MANA_POTION:
                break;
            case Collectible.CollectibleType.COINS:
                break;
        }
    }
}
