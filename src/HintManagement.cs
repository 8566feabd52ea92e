/*
 * Shows its message through the parent's ControlsTutorial when the Player-tagged object enters
 * this trigger, only on the first entry because of used. When the player leaves, it hides the
 * message and destroys this hint object.
 */
using UnityEngine;

public class HintManagement : MonoBehaviour {

	public string message = string.Empty;

	private GameObject player;
	private bool used;
	private ControlsTutorial manager;

	void Awake()
	{
		player = GameObject.FindGameObjectWithTag ("Player");
		manager = transform.parent.GetComponent<ControlsTutorial> ();
	}

	void OnTriggerEnter(Collider other )
	{
		if(other.gameObject == player && !used)
		{
			//Show messages and tell it what to show.
			manager.setShowMsg(true);
			manager.setMessage(message);
			used = true;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(other.gameObject == player)
		{
			//Hide messages and destroy object.
			manager.setShowMsg(false);
			Destroy(gameObject);
		}
	}
}
