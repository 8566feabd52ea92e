/*
 * Gives callers a public Hide that deactivates this whole GameObject.
 */
using UnityEngine;

public class AnimatorEventHelper : MonoBehaviour
{

	public void Hide()
	{
		gameObject.SetActive(false);
	}

}
