/*
 * Abstract base for networked objects that can be grabbed and dropped, with a mouth attach point
 * and grab-state flags.
 */
using UnityEngine;

public abstract class IGrabbable : Photon.PunBehaviour
{
	[Space (5),Header ("Grab In Mouth")]
	public Transform GrabPossition;

	public bool IsGrabInMouse {
		get;
		set;
	}

	public bool IsCanGrabInMouth { get; protected set; }

	protected Transform _parent;

	public abstract void BeenGrabbed ();

	public abstract void BeenDropped ();


}
