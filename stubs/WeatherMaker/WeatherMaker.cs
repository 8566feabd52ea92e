// Stand-in for DigitalRuby WeatherMaker: the weather scripts hold what is set (nothing is rendered).
using UnityEngine;

namespace DigitalRuby.WeatherMaker
{
    public class WeatherMakerFallingParticleScript : MonoBehaviour
    {
    }

    public class WeatherMakerThunderAndLightningScript : MonoBehaviour
    {
        public bool EnableLightning;
    }

    public class WeatherMakerScript : MonoBehaviour
    {
        public static WeatherMakerScript Instance { get; private set; }

        public Camera Camera;
        public WeatherMakerFallingParticleScript RainScript;
        public WeatherMakerFallingParticleScript HailScript;
        public WeatherMakerThunderAndLightningScript LightningScript;
        public WeatherMakerFallingParticleScript CurrentPrecipitation;
        public float PrecipitationIntensity;
        public float PrecipitationChangeDuration;

        void Awake()
        {
            Instance = this;
        }
    }
}
