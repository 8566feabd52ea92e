/*
 * Requires a Transform and reads its world position when the component starts.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class SetObjectOnTheGround : MonoBehaviour {
	void Start () {
		var pos = transform.position;
	}
}
