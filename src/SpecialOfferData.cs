/// <summary>
/// A time-limited offer: the coins and random free skins it gives, and how long it is shown.
/// </summary>
[System.Serializable]
public class SpecialOfferData
{
    public int moneyReward;
    public int freeSkinsAmount;
    public int offerDurationHours;
}
