/*
 * Camera settings asset: a list pairing a single layer with a distance, read through
 * CameraConfig.LayerSettings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velnotia.Config
{
    [Serializable]
    public class LayerCullDistance {
        public SingleLayer Layer;
        public float Distance;
    }
}

[Serializable]
[CreateAssetMenu(fileName = "CameraConfig", menuName = "Scriptables/Camera config", order = 3)]
public class CameraConfigDataHolder : ScriptableObject
{
	public List<Velnotia.Config.LayerCullDistance> LayerSettings;
}
