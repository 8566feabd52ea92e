/*
 * Shows health by scaling a bar's local x size between zero and its starting width.
 */
using UnityEngine;

public class HealthBarWorld : MonoBehaviour
{

	public GameObject BarBg;
	public GameObject HealthBar;
	private float _startScale;
	private Vector3 _scale;


	void Awake ()
	{
		_startScale = HealthBar.transform.localScale.x;
		_scale = HealthBar.transform.localScale;
	}

	public void SetHealthLevel (float level)
	{
		if (level > 1) {
			level = 1;
			Debug.LogWarning ("Health level can't be > 1");
		}
		if (level < 0) {
			level = 0;
			Debug.LogWarning ("Health level can't be < 0");
		}

		// Example: a start scale of 2 and a level of 0.25 give x = 0.5. y and z stay as they were
		// read in Awake.
		_scale.x = _startScale * level;

		HealthBar.transform.localScale = _scale;

	}
}
