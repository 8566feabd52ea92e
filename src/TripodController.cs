/*
 * Holds the tripod's camera and visible body that PhotoBoothController switches.
 */
using UnityEngine;

public class TripodController : MonoBehaviour {

	public Camera tripodCam;
	public GameObject tripodBody;

}
