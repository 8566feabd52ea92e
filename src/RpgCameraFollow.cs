/*
 * Each LateUpdate, after targets have moved, places the camera at the target's position plus the
 * dx, dy, dz offset, with a fixed rotation of angleX, angleY.
 */
using UnityEngine;

public class RpgCameraFollow : MonoBehaviour
{
    public Transform target;

    public float dy = 1f;
    public float dx = 0;
    public float dz;
    public float angleX;
    public float angleY;

    float _dz;

    void Awake()
    {
    }

    void Start()
    {
    }

    void LateUpdate()
    {
        transform.rotation = Quaternion.Euler(new Vector3(angleX, angleY, 0));


        Vector3 v = target.transform.position;
        v.x += dx;
        v.y += dy;
        v.z += dz;

        transform.position = v;
    }
}
