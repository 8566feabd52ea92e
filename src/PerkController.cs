/*
 * Grants a resource of kind Type once every SecondsPerPerk seconds of wall-clock time, counting
 * time that passed between sessions. It does this by keeping the last-granted timestamp in
 * PlayerPrefs under a key built from Id. On Start the perk registers with PerksManager, which
 * calls UpdateTimers periodically. UpdateTimers counts the whole periods that have elapsed, passes
 * the count to AddPerk, and advances the stored timestamp by exactly those periods so any
 * remainder carries over. OnPerkAdded fires after a grant.
 */
using UnityEngine;

public class PerkController : MonoBehaviour
{
    public System.Action OnPerkAdded;
    /// <summary>
    /// Keys the stored timestamp, so two perks with the same Id share one timer.
    /// </summary>
    public string Id;


    /// <summary>
    /// Must be positive, because UpdateTimers divides by it.
    /// </summary>
    public int SecondsPerPerk;

    public PerkType Type;

    // Use this for initialization
    private void Start()
    {
        PerksManager.Instance.AddPerk(this);

        // With nothing stored, the getter returns 0, so the timer starts now instead of granting
        // perks for all the time since the epoch.
        if (LastCheckedTime == 0)
        {
            LastCheckedTime = Velnotia.TimelineUtils.CurrentTimeMilis();
        }
    }

    private long LastCheckedTime
    {
        get
        {
            // A millisecond timestamp needs 64 bits, so it is stored as a string and parsed back.
            var lastTimeString = PlayerPrefs.GetString("perk_last_time_" + Id, "0");
            var lastTimeChecked = System.Convert.ToInt64(lastTimeString);
            return lastTimeChecked;
        }
        set
        {
            var lastTimeString = value.ToString("G");
            PlayerPrefs.SetString("perk_last_time_" + Id, lastTimeString);
        }
    }

    public void UpdateTimers()
    {
        var currentTime = Velnotia.TimelineUtils.CurrentTimeMilis();
        if (currentTime > LastCheckedTime)
        {
            var secondsDifference = (currentTime - LastCheckedTime) / 1000f;
            // For example, 125 s elapsed with SecondsPerPerk 60 grants 2 perks and advances the
            // timestamp by 120000 ms, leaving 5 s toward the next one.
            int numberOfPerks = (int) secondsDifference / SecondsPerPerk;

            if (numberOfPerks > 0)
            {
                AddPerk(numberOfPerks);
                LastCheckedTime += (long) numberOfPerks * SecondsPerPerk * 1000;
            }
        }
    }

    private void AddPerk(int numberOfPerks)
    {
        switch (Type)
        {
            
            case PerkType.MEAT:
                // Meat is added only below the cap, but UpdateTimers still advances the timestamp,
                // so periods spent at the cap are consumed.
                if (RpgData.MeatCount < RpgData.MeatCountMax)
                {
                    RpgData.AddMeat(numberOfPerks);
                    if (OnPerkAdded != null) OnPerkAdded();
                }
            
                break;
            case PerkType.COINS:
                RpgData.AddCoins(numberOfPerks);
                if (OnPerkAdded != null) OnPerkAdded();
                break;
            case PerkType.XP:
                Velnotia.RpgPlayerController.Instance.RPGSYS.IncXp(numberOfPerks);
                if (OnPerkAdded != null) OnPerkAdded();
                break;
            case PerkType.ENERGY:
                Velnotia.RpgPlayerController.Instance.RPGSYS.ManaPts += numberOfPerks;
                if (OnPerkAdded != null) OnPerkAdded();
                break;
            case PerkType.HEALTH:
                Velnotia.RpgPlayerController.Instance.RPGSYS.HealthPts += numberOfPerks;
                if (OnPerkAdded != null) OnPerkAdded();
                break;
            case PerkType.ATTACK:
                Velnotia.RpgPlayerController.Instance.RPGSYS.AttackPts += numberOfPerks;
                if (OnPerkAdded != null) OnPerkAdded();
                break;
        }
    }


    public enum PerkType
    {
        MEAT,
        COINS,
        XP,
        ENERGY,
        HEALTH,
        ATTACK
    }
}
