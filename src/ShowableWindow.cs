/*
 * Shows or hides a window by setting the IsShown or IsHidden trigger on the required Animator,
 * which is cached in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ShowableWindow : MonoBehaviour
{
	private Animator _anim;

	void Awake () {
		_anim = GetComponent<Animator>();
	}

	public void ShowWindow () {
		_anim.SetTrigger("IsShown");
	}

	public void HideWindow () {
		_anim.SetTrigger("IsHidden");
	}
}
