/// <summary>
/// Compile-time constants for an ad unit, a delay in seconds used with ads, social page handles and
/// two remote JSON addresses.
/// </summary>
public class Config
{
	public const string AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000000";
	public const float ADS_DELAY = 3f;

	public const string TWITTER_LINK = "sample_studio";
	public const string FACEBOOK_LINK = "SampleStudioOfficial";
	public const string VK_LINK = "vk.com/samplestudio";
    public const string MORE_APPS_URL = "https://files.example/MoreApps-TigerSimRemastered.json";

    public const string CONFIG_URL = "https://files.example/TestConfig.json";
}
