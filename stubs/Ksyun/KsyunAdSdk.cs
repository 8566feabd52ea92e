// Stand-in for the Ksyun ad SDK's C# layer: KsyunAdSdkApi, KsyunAdSdkConfig and the KsyunAdSdk facade, which hands on to
// the game's own KsyunAdSdkApi implementation, found by reflection.
using System;
using System.Linq;
using Newtonsoft.Json;

public interface KsyunAdSdkApi
{
    void init(string appId);
    void init(string appId, string channelId);
    void init(string appId, string channelId, string config);
    void loadAd(string adSlotId);
    void loadAd();
    bool hasAd(string adSlotId);
    void showAd(string adSlotId);
    string getSdkVersion();
    void clearCache();
}

public class KsyunAdSdkConfig
{
    [JsonProperty] bool showCloseBtnOfRewardVideo;
    [JsonProperty] int closeBtnComingTimeOfRewardVideo;
    [JsonProperty] int sdkEnvironment;
    [JsonProperty] bool sdkDebugMode;
    [JsonProperty] bool enableSdkRequestPermission;

    public void setShowCloseBtnOfRewardVideo(bool show)
    {
        showCloseBtnOfRewardVideo = show;
    }

    public void setCloseBtnComingTimeOfRewardVideo(int time)
    {
        closeBtnComingTimeOfRewardVideo = time;
    }

    public void setSdkEnvironment(int environment)
    {
        sdkEnvironment = environment;
    }

    public void setSdkDebugMode(bool debug)
    {
        sdkDebugMode = debug;
    }

    public void setEnabeSdkRequestPermission(bool enable)
    {
        enableSdkRequestPermission = enable;
    }

    public string convertToString()
    {
        return JsonConvert.SerializeObject(this);
    }
}

public static class KsyunAdSdk
{
    public static Action<string> initSdkSuccess;
    public static Action<string> initSdkFailure;
    public static Action<string> loadAdInfoSuccess;
    public static Action<string> loadAdInfoFailure;
    public static Action<string> onAdLoaded;
    public static Action<string> onShowSuccess;
    public static Action<string> onShowFailed;
    public static Action<string> onADComplete;
    public static Action<string> onADClick;
    public static Action<string> onADClose;
    public static Action<string> onADAwardSuccess;
    public static Action<string> onADAwardFailed;

    static KsyunAdSdkApi api;

    /// <summary>The platform implementation is the one class of the loaded assemblies that implements KsyunAdSdkApi.</summary>
    static KsyunAdSdkApi Api
    {
        get
        {
            if (api == null)
            {
                var type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .First(t => typeof(KsyunAdSdkApi).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
                api = (KsyunAdSdkApi)Activator.CreateInstance(type);
            }
            return api;
        }
    }

    public static void init(string appId, KsyunAdSdkConfig config)
    {
        Api.init(appId, string.Empty, config.convertToString());
    }

    public static void loadAd()
    {
        Api.loadAd();
    }

    public static bool hasAd(string adSlotId)
    {
        return Api.hasAd(adSlotId);
    }

    public static void showAd(string adSlotId)
    {
        Api.showAd(adSlotId);
    }
}
