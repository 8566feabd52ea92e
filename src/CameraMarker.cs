/*
 * Empty MonoBehaviour with no fields or logic, usable as a marker component.
 */
using UnityEngine;

public class CameraMarker : MonoBehaviour 
{

}
