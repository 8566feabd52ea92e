/*
 * Loads DevModeSettings from Resources once, in the static constructor. It then answers whether a
 * feature is listed in that asset's EnabledFeatures array.
 */
using System.Linq;
using UnityEngine;
using UnityLogger;

public static class DevModeController
{
    private static readonly ILog Log = LogManager.GetLogger("DevModeController");
    private static readonly DevModeSettings _settings;

    static DevModeController()
    {
        _settings = Resources.Load<DevModeSettings>("Config/DevModeSettings");

        if (_settings == null)
        {
            Log.Err("Settings not found");
        }
    }

    public static bool IsFeatureEnabled(DevModeFeature feature)
    {
        return _settings.EnabledFeatures.Contains(feature);
    }
}
