/// <summary>
/// Missions that badges track; RpgData raises OnMissionStatsChanged / OnKillEnemy with them.
/// </summary>
public enum MissionType
{
    TUTORIAL,
    KILLED_FIRST,
    KILLED_20,
    REACHED_50,
    REACHED_100,
    FIND_MATE,
    RISE_CUB,
    RELEASE_CUB,
    OPEN_LAGUNA,
    OPEN_SKELETON,
    SECOND_FLOOR,
    OPEN_ROCK
}
