/*
 * Component whose Update is empty, so it has no behaviour.
 */
using UnityEngine;

public class EditorDevFeature : MonoBehaviour {

	void Update () {
	}
	
}
