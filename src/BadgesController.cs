/*
 * Awards badges for missions by listening to static events that RpgData raises. When mission stats
 * change, it checks that mission's completion condition. On kill events it checks only the
 * first-kill and twenty-kill thresholds against the total kill count. For a completed mission it
 * looks up the matching BadgeData taken from BadgeConfig.Data in Awake, grants its coins and
 * experience, shows the badge popup, and refreshes the achievements screen if one exists.
 * Subscriptions follow enable and disable, so a disabled controller awards nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Velnotia;

public class BadgesController : MonoBehaviour
{
    public const int KILL_NUMBER = 10;

    /// <summary>
    /// Set in Awake with no duplicate check, so the last controller to wake becomes the instance.
    /// </summary>
    public static BadgesController Instance;

    /// <summary>
    /// Replaced in Awake by BadgeConfig.Data; GetBadgetData searches it in order.
    /// </summary>
    private List<BadgeData> BadgeDatas = new List<BadgeData>();

    private void OnEnable()
    {
        RpgData.OnMissionStatsChanged += OnMissionStatsChanged;
        RpgData.OnKillEnemy += OnKillEnemy;
    }

    private void OnDisable()
    {
        RpgData.OnMissionStatsChanged -= OnMissionStatsChanged;
        RpgData.OnKillEnemy -= OnKillEnemy;
    }

    private void Awake()
    {
        Instance = this;
        BadgeDatas = BadgeConfig.Data;
    }

    /// <summary>
    /// The reward, popup and achievements refresh run only when IsCompleted reports the mission's
    /// condition as met.
    /// </summary>
    private void OnMissionStatsChanged(MissionType missionType)
    {
        if (IsCompleted(missionType))
        {
            var data = GetBadgetData(missionType);
            RewardForCompletion(data);
            Velnotia.BadgeUIController.Instance.ShowBadgeNotification(data);
            if (AchievementsUIManager.Instance != null)
            {
                AchievementsUIManager.Instance.UpdateBadgeData(data);
            }
        }
    }

    private void OnKillEnemy(MissionType missionType, int totalNumber)
    {
        // Exact equality means this fires only on the event where TotalKilled is exactly 1; an
        // event arriving at 2 kills does not trigger it. The totalNumber argument is not read.
        if (missionType == MissionType.KILLED_FIRST && RpgData.TotalKilled == 1)
        {
            var data = GetBadgetData(MissionType.KILLED_FIRST);
            RewardForCompletion(data);
            Velnotia.BadgeUIController.Instance.ShowBadgeNotification(data);
            if (AchievementsUIManager.Instance != null)
            {
                AchievementsUIManager.Instance.UpdateBadgeData(data);
            }
        }

        // Likewise exact: 19 kills gives no badge, 20 gives it, and 21 does not.
        if (missionType == MissionType.KILLED_20 && RpgData.TotalKilled == 20)
        {
            var data = GetBadgetData(MissionType.KILLED_20);
            RewardForCompletion(data);
            Velnotia.BadgeUIController.Instance.ShowBadgeNotification(data);
            if (AchievementsUIManager.Instance != null)
            {
                AchievementsUIManager.Instance.UpdateBadgeData(data);
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first entry whose type matches, or null when none does;
    /// callers pass the result straight to RewardForCompletion, which reads its fields.
    /// </summary>
    public BadgeData GetBadgetData(MissionType type)
    {
        foreach (var data in BadgeDatas)
        {
            if (data.type == type)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// The level cases also set the RpgData reached-level flags as a side effect, so checking
    /// REACHED_50 or REACHED_100 writes state. Mission types not listed return false.
    /// </summary>
    public bool IsCompleted(MissionType missionType)
    {
        switch (missionType)
        {
            case MissionType.REACHED_50:
                if (Velnotia.RpgPlayerController.Instance.RPGSYS.CurrentLevel >= 50)
                {
                    RpgData.IsAlreadyReached50Lvl = true;
                    return true;
                }
                else return false;
            case MissionType.REACHED_100:
                if (Velnotia.RpgPlayerController.Instance.RPGSYS.CurrentLevel >= 100)
                {
                    RpgData.IsAlreadyReached100Lvl = true;
                    return true;
                }
                else return false;
            // True only while the count equals exactly 1, so a second cub makes this false again.
            case MissionType.RISE_CUB:
                return RpgData.TotalCubsRised == 1;
            case MissionType.RELEASE_CUB:
                return RpgData.TotalCubsReleased == 1;
            // An island element counts as opened as soon as construction starts, not only once it
            // is unlocked.
            case MissionType.OPEN_ROCK:
                return RpgData.IsHomeElementUnderConstruction(HomeItemType.ISLAND_ROCK_ISLAND) || RpgData.IsHomeElementUnlocked(HomeItemType.ISLAND_ROCK_ISLAND);
            case MissionType.OPEN_LAGUNA:
                return RpgData.IsHomeElementUnderConstruction(HomeItemType.ISLAND_DECOR_LAGUNA) || RpgData.IsHomeElementUnlocked(HomeItemType.ISLAND_DECOR_LAGUNA);
            case MissionType.SECOND_FLOOR:
                return RpgData.IsHomeElementUnderConstruction(HomeItemType.ISLAND_BRIDGE_SECOND_FLOOR) || RpgData.IsHomeElementUnlocked(HomeItemType.ISLAND_BRIDGE_SECOND_FLOOR);
            case MissionType.OPEN_SKELETON:
                return RpgData.IsHomeElementUnderConstruction(HomeItemType.ISLAND_DECOR_SKELETON) || RpgData.IsHomeElementUnlocked(HomeItemType.ISLAND_DECOR_SKELETON);
            case MissionType.TUTORIAL:
                return RpgData.IsGameTutorialEnded;
            case MissionType.FIND_MATE:
                return RpgData.FindMate;
            case MissionType.KILLED_20:
                return RpgData.TotalKilled >= 20;
            case MissionType.KILLED_FIRST:
                return RpgData.TotalKilled >= 1;
            default:
                return false;
        }
    }

    /// <summary>
    /// Coins go through RpgData and experience through the player's RPG system.
    /// </summary>
    private void RewardForCompletion(BadgeData data)
    {
        RpgData.AddCoins(data.coins);
        Velnotia.RpgPlayerController.Instance.RPGSYS.IncXp(data.experiance);
    }
}
