/// <summary>
/// Skin list locations: the project asset path and the Resources-relative path that SkinsConfig
/// loads.
/// </summary>
public class SkinDataConstants {
    public const string PathToSkinDataList = "Assets/Resources/Data/SkinDataList.asset";
    public const string PathToListInResources = "Data/SkinDataList";
}
