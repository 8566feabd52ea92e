/*
 * Each frame, passes the outward direction from the planet centre to PlayerMachine and turns the
 * object so its up axis matches that direction.
 */
using UnityEngine;

public class Gravity : MonoBehaviour
{
    [SerializeField]
    private Transform planet;

    private void Update()
    {
        //gravity
        Vector3 normal = (transform.position - planet.position).normalized;
        GetComponent<PlayerMachine>().RotateGravity(normal);

        //align rotation with surface normal
        transform.rotation = Quaternion.FromToRotation(transform.up, normal) * transform.rotation;
    }
}
