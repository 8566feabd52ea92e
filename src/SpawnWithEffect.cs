/*
 * On Start spawns an effect at this position that is destroyed after five seconds, then after
 * enableAfterSec turns on the mob's AnimalBehaviorTest and MobAi and removes itself.
 */
using System.Collections;
using UnityEngine;

public class SpawnWithEffect : MonoBehaviour {
	public GameObject effectPrefab;
	public float enableAfterSec = 1.0f;
	// Use this for initialization
	void Start () {
		SpawnEffect();
	}
	
	private void SpawnEffect(){
		var ef = Instantiate(effectPrefab);
		ef.transform.position = transform.position;
		Destroy(ef, 5f);

		StartCoroutine(EnableMob());
	}

	private IEnumerator EnableMob(){
		yield return new WaitForSeconds(enableAfterSec);
        GetComponent<Velnotia.AnimalBehaviorTest>().enabled = true;
        GetComponent<Velnotia.MobAi>().enabled = true;
        Destroy(this);
	}

	// Update is called once per frame
	void Update () {
		// Space spawns another effect before this component is removed.
		if(Input.GetKeyDown(KeyCode.Space)){
			SpawnEffect();
		}
	}
}
