/*
 * Exposes an OnDrag method that does nothing when called.
 */
using UnityEngine;

public class DragableManager : MonoBehaviour
{
    public void OnDrag()
    {
    }
}
