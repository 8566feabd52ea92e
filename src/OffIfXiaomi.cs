/*
 * Deactivates its own GameObject unconditionally as soon as Start runs.
 */
using UnityEngine;

public class OffIfXiaomi : MonoBehaviour
{
	void Start()
	{
		gameObject.SetActive(false);
	}

}
