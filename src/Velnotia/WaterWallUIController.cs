/*
 * Opens the water wall info window and fills its localized description with the configured minimum
 * swim level.
 */
using Velnotia.Config;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class WaterWallUIController : AbstractUIConroller
    {
        private const string KEY = "WaterWallDescriptionKey";

        public static WaterWallUIController Instance;
        public Text description;

        private void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            SetInfoWindow(true);
            description.GetComponent<I2.Loc.Localize>().SetTerm(KEY);
            // The translated text is read back after SetTerm and used as a format string, so the
            // term needs a {0} placeholder for the level.
            string desc = description.text;
            description.text = string.Format(desc, GameConfig.MinSwimLevel);
        }
    }
}
