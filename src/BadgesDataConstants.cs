/// <summary>
/// Badge list locations: the asset's project path, and the Resources-relative path without
/// extension that BadgeConfig loads.
/// </summary>
public class BadgesDataConstants {
    public const string PathToBadgeDataList = "Assets/Resources/Data/BadgeDataList.asset";
    public const string PathToListInResources = "Data/BadgeDataList";
}
