/*
 * Makes a floating label that rises at speed units per second and turns to face the same way as
 * the PlayerCamera-tagged camera. Until that camera is found, it repeats the search every frame
 * and does not move.
 */
using UnityEngine;

public class DamageLabel : MonoBehaviour {

    GameObject _playerCamera;

    public float lifetime = 3.0f;
    public float speed = 1.0f;
    

    void Awake () {
        // This destroys the parent object after lifetime seconds, so the label needs a parent
        // transform.
        Destroy(transform.parent.gameObject, lifetime);
    }

    void Update ()
    {
        if (_playerCamera != null)
        {
            var t = transform.position;
            t.y += speed * Time.deltaTime;
            transform.position = t;
            transform.forward = _playerCamera.transform.forward;
        }
        else {
            FindCamera();
        }
    }

    void FindCamera()
    {
        _playerCamera = GameObject.FindGameObjectWithTag("PlayerCamera");
    }
}
