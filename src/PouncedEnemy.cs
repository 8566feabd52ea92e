/*
 * Spins the child each frame. The rotation vector, in degrees per second, is added onto this
 * object's starting local Euler angles.
 */
using UnityEngine;

public class PouncedEnemy : MonoBehaviour {
    public GameObject child;

    public Vector3 rotation = Vector3.zero;
	 
	Vector3 _rot;

	void Start () {
		_rot = transform.localRotation.eulerAngles;
	}

	void Update () {
		_rot += rotation * Time.deltaTime;
		child.transform.localRotation = Quaternion.Euler (_rot);
	}
}
