namespace Velnotia.Config.IAP
{
    /// <summary>
    /// Store product ids; the name is the sku sent to the store.
    /// </summary>
    public enum IAPKeys
    {
        three_thousand_coins,
        thirty_thousand_coins,
        thirty_five_thousand_coins,
        eighty_five_thousand_coins,
        two_hundred_thousand_coins,
        starter_bundle_new_sku,
        special_offer_default_new_sku,
        special_offer_200k_new_sku,
        doubler_sku
    }

    /// <summary>
    /// Names of the extra arguments of an IAP item.
    /// </summary>
    public enum IAPArgsKeys
    {
        multiplier
    }
}
