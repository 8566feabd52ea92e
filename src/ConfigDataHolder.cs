/*
 * Main game settings asset, read through GameConfig. It groups store and link fields, the level
 * values for ads, DLC, swimming and a second child, the starter and sale offers with their timing,
 * and the list of purchasable items.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using Velnotia.Config.IAP;

[System.Serializable]
[CreateAssetMenu(fileName = "GameConfig", menuName = "Scriptables/Game config", order = 3)]
public class ConfigDataHolder : ScriptableObject
{
    [Header("Build data")]
    public string AppleGameId;
    public string MoreAppsUrl;
    public string CrossPromoUrl;

    [Header("Game data")]
    public int minDlcLevel;
    public int LevelToShowAds;
    public int minSwimLevel;
    public int minSecondChildLevel;

    [Header("Special offers")]
    public SpecialOfferData starterBundle;
    public SpecialOfferData saleOffer;
    public int daysToWaitBeforeSale;
    public int minutesBeforeSaleAfterIAP;

    [Space(10)]
    [Header("IAP")]
    public List<Velnotia.Config.IAP.IAPItem> IAPItems;
}
