/*
 * Turns the object each frame to face the same way as the player camera, or the opposite way when
 * neg is set. The camera comes from GameController at Start, or else from a single tag search in
 * Update. If both fail, the object never turns.
 */
using UnityEngine;

using UnityLogger;

public class LookAtPlayer : MonoBehaviour {
    private static ILog Log = LogManager.GetLogger("LookAtPlayer");

    public bool neg;

    bool _tryFindCam;
    GameObject playerCamera;

	// Use this for initialization
	void Start () {
        if (GameController.Instance != null && GameController.Instance.PlayerCamera != null)
        {
            playerCamera = GameController.Instance.PlayerCamera.gameObject;
        }

    }
	
	// Update is called once per frame
	void Update () {
		if (playerCamera != null){
            transform.forward = (neg ? -1 : 1) * playerCamera.transform.forward;
        } else if (!_tryFindCam){
            _tryFindCam = true;
            playerCamera = GameObject.FindGameObjectWithTag("PlayerCamera");
        }
    }
}
