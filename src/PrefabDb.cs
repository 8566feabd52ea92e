/*
 * Exposes an Inspector-filled prefab array through the static instance I, which Awake assigns.
 */
using UnityEngine;

public class PrefabDb : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _prefabs;

    public static PrefabDb I;

    void Awake()
    {
        // If several PrefabDb objects wake, the last one overwrites I.
        I = this;
    }

    public GameObject[] Objects
    {
        get { return _prefabs; }
    }
}
