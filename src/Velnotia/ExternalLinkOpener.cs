// Game's own links to the studio's pages and its other games, opened for the extra-coins bonus.
using System;
using UnityEngine;

namespace Velnotia
{
    public static class ExternalLinkOpener
    {
        public static void OpenFacebook()
        {
            Application.OpenURL("https://www.facebook.com/" + global::Config.FACEBOOK_LINK);
        }

        public static void OpenVK()
        {
            Application.OpenURL("https://" + global::Config.VK_LINK);
        }

        public static void OpenCheetah()
        {
            OpenStoreSearch("cheetah simulator");
        }

        public static void OpenCougar()
        {
            OpenStoreSearch("cougar simulator");
        }

        private static void OpenStoreSearch(string query)
        {
            Application.OpenURL("market://search?q=" + Uri.EscapeDataString(query));
        }
    }
}
