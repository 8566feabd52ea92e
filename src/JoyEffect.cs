/*
 * Destroys its own GameObject five seconds after Start.
 */
using UnityEngine;

public class JoyEffect : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 5);
    }
}
