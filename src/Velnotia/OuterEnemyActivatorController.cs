/*
 * Empty component that requires a Collider on its GameObject.
 */
using UnityEngine;

namespace Velnotia
{
    [RequireComponent(typeof(Collider))]
    public class OuterEnemyActivatorController : MonoBehaviour
    {

    }
}
