/*
 * Sets the attached Camera's per-layer culling distances from CameraConfig at start.
 */
using System.Collections.Generic;
using UnityEngine;
using Velnotia;
using Velnotia.Config;

public class HomeCameraConfig : MonoBehaviour
{
	List<LayerCullDistance> LayerSettings;


	// Use this for initialization
	void Start ()
	{
		LayerSettings = CameraConfig.LayerSettings;

		var camera = GetComponent<Camera> ();

		// One slot per Unity layer. Unlisted layers stay 0, which means the far clip plane is
		// used, and a repeated layer keeps its last distance.
		var layerCullDistances = new float[32];
		foreach (var lc in LayerSettings) {
			layerCullDistances [lc.Layer.LayerIndex] = lc.Distance;
		}
		camera.layerCullDistances = layerCullDistances;
	}
	
	
}
