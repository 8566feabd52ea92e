/*
 * Each time this is enabled, it switches off the attached Animator and then itself.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorStateController : MonoBehaviour
{
	private Animator _animator;

	private void OnEnable()
	{
		_animator = GetComponent<Animator>();
		_animator.enabled = false;
		this.enabled = false;
	}
}
