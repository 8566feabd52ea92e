/*
 * Chooses one of a fixed set of weather presets at random and applies its lightning, precipitation
 * and intensity to the WeatherMaker instance, with a six-second transition.
 */
using DigitalRuby.WeatherMaker;
using UnityEngine;
using System.Collections.Generic;

public static class WeatherManager
{
    private static readonly float weatherTransition = 6.0f;

    private class WeatherConfiguration
    {
        public bool Lightning;
        public WeatherMakerFallingParticleScript precipitation;
        public float intensity;
    }

    /// <summary>
    /// Built when the class is first used, so WeatherMakerScript.Instance must already exist then.
    /// The last entry has no precipitation and zero intensity, which gives clear weather.
    /// </summary>
    private static readonly List<WeatherConfiguration> _weatherConfigs = new List<WeatherConfiguration>()
    {
        new WeatherConfiguration{Lightning = true, precipitation = WeatherMakerScript.Instance.RainScript, intensity = 0.52f},          
        new WeatherConfiguration{Lightning = true, precipitation = WeatherMakerScript.Instance.HailScript, intensity = 0.40f},
        new WeatherConfiguration{Lightning = false, precipitation = WeatherMakerScript.Instance.RainScript, intensity = 0.7f},          
        new WeatherConfiguration{Lightning = false, precipitation = WeatherMakerScript.Instance.HailScript, intensity = 0.62f},
        new WeatherConfiguration{Lightning = false, precipitation = null, intensity = 0f}, 
    };

    public static void SetRandomWeather()
    {
        // The integer overload of Random.Range excludes its upper bound, so any of the five
        // entries can be chosen.
        var weatherConfig = _weatherConfigs[UnityEngine.Random.Range(0, _weatherConfigs.Count)];
        Debug.LogFormat("Lightning: {0}, precipitation: {1}, intensity: {2}", weatherConfig.Lightning, weatherConfig.precipitation, weatherConfig.intensity);
        SetWeather(weatherConfig);
    }

    private static void SetWeather(WeatherConfiguration weatherConfig)
    {
        WeatherMakerScript.Instance.LightningScript.EnableLightning = weatherConfig.Lightning;
        WeatherMakerScript.Instance.CurrentPrecipitation = weatherConfig.precipitation;
        WeatherMakerScript.Instance.PrecipitationIntensity = weatherConfig.intensity;
        // Precipitation changes are spread over weatherTransition seconds instead of switching at
        // once.
        WeatherMakerScript.Instance.PrecipitationChangeDuration = weatherTransition;
    }
}
