/*
 * Declares an empty component whose only effect is requiring a Collider on its GameObject.
 */
using UnityEngine;

namespace Velnotia
{
    [RequireComponent(typeof(Collider))]
    public class InnerEnemyActivatorController : MonoBehaviour
    {
    }
}
