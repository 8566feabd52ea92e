/*
 * On Start, shows an interstitial ad only when RpgData allows ads and this is an even-numbered
 * eligible start.
 */
using UnityEngine;
using I2.Loc;
using UnityLogger;
using Velnotia.Config;

namespace Velnotia {
    public class ShowAdsOnStart : MonoBehaviour {
        private static ILog Log = LogManager.GetLogger("ShowAdsOnStart");

        /// <summary>
        /// The count is static, so it is shared by all instances and survives scene loads.
        /// </summary>
        private static int _count;

        void Start() {
            if (!RpgData.IsAllowedToShowAds) {
                Log.InfoF("Must reach level {0} to see ads", GameConfig.LevelToShowAds);
                return;
            }

            // Only eligible starts are counted: the first gives 1 and is skipped, and the second
            // gives 2 and shows an ad.
            _count++;

            //I wanna show ads not every session
            if (_count % 2 == 1) {
                return;
            }

            if (AdsController.Instance != null) {
                AdsController.Instance.ShowInterstitial();
            } else {
                Log.Err("No ads controller");
            }
        }
    }
}
