/*
 * Moves the object from its start position at a constant per-second velocity.
 */
using UnityEngine;

public class SimpleMover : MonoBehaviour {
	public Vector3 speed;
	
	Vector3 _pos;

	void Start () {
		_pos = transform.position;
	}

	void Update () {
		_pos +=  speed * Time.deltaTime;
		transform.position = _pos;
	}
}
