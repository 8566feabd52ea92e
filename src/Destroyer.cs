using UnityEngine;

public class Destroyer : MonoBehaviour {

    public float DestroyTime = 1.0f;

	// Use this for initialization
	void Start () {
        // Removes the whole GameObject DestroyTime seconds after Start.
        Destroy(gameObject, DestroyTime);
    }

}
