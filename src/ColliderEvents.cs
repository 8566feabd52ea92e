/*
 * Forwards Unity physics collision and trigger callbacks on this object to UnityEvents assigned in
 * the inspector, so behaviour can be wired without code. The Collision and Collider arguments are
 * dropped, so listeners learn only that an event happened.
 */
using UnityEngine;

public class ColliderEvents : MonoBehaviour {

	[Header("Collision events")]
	public UnityEngine.Events.UnityEvent onCollisionEnter;
	public UnityEngine.Events.UnityEvent onCollisionExit;
	public UnityEngine.Events.UnityEvent onCollisionStay;

	[Header("Trigger events")]
	public UnityEngine.Events.UnityEvent onTriggerEnter;
	public UnityEngine.Events.UnityEvent onTriggerExit;
	public UnityEngine.Events.UnityEvent onTriggerStay;

    void OnCollisionEnter(Collision collision)
	{
		if (onCollisionEnter != null)
			onCollisionEnter.Invoke();
	}

    void OnCollisionExit(Collision collision)
	{
		if (onCollisionExit != null)
			onCollisionExit.Invoke();
	}

    void OnCollisionStay(Collision collision)
	{
		// Unity sends Stay messages on each physics step while contact lasts, so these listeners
		// run repeatedly rather than once.
		if (onCollisionStay != null)
			onCollisionStay.Invoke();
	}

    void OnTriggerEnter(Collider collider)
	{
		if (onTriggerEnter != null)
			onTriggerEnter.Invoke();
	}

    void OnTriggerExit(Collider collider)
	{
		if (onTriggerExit != null)
			onTriggerExit.Invoke();
	}

    void OnTriggerStay(Collider collider)
	{
		if (onTriggerStay != null)
			onTriggerStay.Invoke();
	}
}
