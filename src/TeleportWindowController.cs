/*
 * Holds an array of location button objects; OnEnable has an empty body.
 */
using UnityEngine;

public class TeleportWindowController : MonoBehaviour {
	public GameObject[] locationButtons;
	
	void OnEnable () {
		
	}

}
