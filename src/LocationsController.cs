/*
 * A MonoBehaviour whose Start and Update hooks are empty, so it does nothing at run time.
 */
using UnityEngine;

public class LocationsController : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	
	}
}
