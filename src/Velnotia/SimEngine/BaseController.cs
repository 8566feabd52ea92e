/*
 * Abstract MonoBehaviour whose subclasses must return a target GameObject from getTarget.
 */
using UnityEngine;

namespace Velnotia.SimEngine
{
    public abstract class BaseController : MonoBehaviour
    {
        abstract public GameObject getTarget();
    }
}
