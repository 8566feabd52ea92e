// Stand-in for the PlayerMachine character-controller script: holds the gravity direction it is given.
using UnityEngine;

public class PlayerMachine : MonoBehaviour
{
    public Vector3 up = Vector3.up;

    public void RotateGravity(Vector3 up)
    {
        this.up = up;
    }
}
