using UnityEngine;

/// <summary>
/// This script rotates attached GameObject
/// </summary>
public class SimpleRotator : MonoBehaviour {

	/// <summary>
	/// Accumulated Euler angles, seeded from the starting local rotation in Awake.
	/// </summary>
	Vector3 _rot;
	
	public Vector3 rotation = Vector3.zero;

	void Awake () {
        _rot = transform.localRotation.eulerAngles;
	}
	
	void Update () {
		// rotation is in degrees per second about each local axis.
		_rot += rotation * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(_rot);
	}
}
