/*
 * Loads the camera config asset from Resources/Config/CameraConfig once in the static constructor
 * and exposes its per-layer cull distances; calling the empty Init forces that load.
 */
using System.Collections.Generic;
using UnityEngine;
using Velnotia.Config;

namespace Velnotia.Config
{
    public static class CameraConfig
    {
        private static CameraConfigDataHolder _data;

        static CameraConfig() {
            _data = (CameraConfigDataHolder) Resources.Load("Config/CameraConfig");
            if (_data == null) {
                UnityLogger.Log.Err("Can't load camera config");
            }
        }

        public static void Init () {
            
        }

        public static List<LayerCullDistance> LayerSettings => _data.LayerSettings;
    }
}
