/// <summary>
/// Developer features that DevModeSettings can switch on.
/// </summary>
public enum DevModeFeature
{
}
