/*
 * Keeps every object in Spawners inactive from Awake until Activate switches them all on; a null
 * entry throws.
 */
using UnityEngine;

public class SpawnerManager : MonoBehaviour
{
	public GameObject[] Spawners;

	void Awake () {
		Deactivate();
	}
	
	public void Activate () {
		foreach (var spawner in Spawners) {
			spawner.SetActive(true);
		}
	}

	void Deactivate () {
		foreach (var spawner in Spawners) {
			spawner.SetActive(false);
		}
	}
}
