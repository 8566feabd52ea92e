/*
 * Keeps the first collider on this object or its children disabled for time seconds after Start,
 * then enables it and removes this component.
 */
using UnityEngine;
using System.Collections;

public class ColliderEnabler : MonoBehaviour {

    // time after which the collider will turn on
    public float time = 1f;

    private Collider _collider;

    void Start()
    {
        _collider = GetComponentInChildren<Collider>();
        _collider.enabled = false;
        StartCoroutine(EnableCollider());
    }

    IEnumerator EnableCollider()
    {
        yield return new WaitForSeconds(time);
        _collider.enabled = true;
        Destroy(this);
    }
}
