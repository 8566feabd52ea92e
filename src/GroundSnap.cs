/*
 * Each frame the CharacterController is not grounded, casts a ray straight down up to snapDistance
 * and moves the controller onto the hit point.
 */
using UnityEngine;

public class GroundSnap : MonoBehaviour
{
    public float snapDistance = 1.1f;
    CharacterController controller;

    private bool isGrounded;

    void Start()
    {
        controller = GetComponent<CharacterController>();
    }

    void Update()
    {
        if (!controller.isGrounded)
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, snapDistance))
            {
                // Move takes a displacement, so hit point minus position pulls the body down by
                // exactly the gap.
                controller.Move(hit.point - transform.position);
            }
        }
    }
}
