using UnityEngine;

/// <summary>
/// ambient lighting settings
/// </summary>
[ExecuteInEditMode]
public class AmbientLightSetter : MonoBehaviour {

    /// <summary>
    /// Intensity of lighting
    /// </summary>
    [Range(0, 2)]
	public float Intensity = 1f;

}
