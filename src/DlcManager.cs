using UnityEngine;

public class DlcManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}

   
}
