/*
 * After Activate, waits delay seconds, then lowers the object by speed units per second every
 * frame until it is destroyed destroyAfter seconds after Activate.
 */
using System.Collections;
using UnityEngine;

public class BodyHider : MonoBehaviour
{
    public float speed = 1f;

    public float delay = 2f;
    public float destroyAfter = 10f;
    public void Activate()
    {
        StartCoroutine(HideCoroutine());
        // The destroy timer counts from activation, not from when sinking starts, so the defaults
        // (delay 2, destroyAfter 10) give 8 seconds of sinking.
        Destroy(gameObject, destroyAfter);
    }
    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(delay);
        while(true)
        {
            Vector3 pos = transform.position;
            pos.y -= speed * Time.deltaTime;
            transform.position = pos;
            yield return null;
        }
    }
}
