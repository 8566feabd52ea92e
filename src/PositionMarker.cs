/*
 * Component with a public Tag string set in the Inspector.
 */
using UnityEngine;

public class PositionMarker : MonoBehaviour {
	public string Tag;
}
