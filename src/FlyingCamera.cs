/*
 * Each time the object is enabled, moves it from start to finish over transitionDuration seconds
 * and calls OnEnableCallBack, which subclasses override.
 */
using System.Collections;
using UnityEngine;

public class FlyingCamera : MonoBehaviour
{
    [Header("Camera position"), Space(5)]
    public Transform start;
    public Transform finish;
    public float transitionDuration = 2.5f;

    private void OnEnable()
    {
        StartCoroutine(Transition());
        OnEnableCallBack();
    }

    private IEnumerator Transition()
    {
        float t = 0.0f;
        while (t < 1.0f)
        {
            // With duration 2.5, timeScale 1 and 0.02 s frames, t rises 0.008 per frame and
            // reaches 1 after 125 frames; Lerp clamps t, so the final frame lands exactly on
            // finish.
            t += Time.deltaTime * (Time.timeScale / transitionDuration);

            transform.position = Vector3.Lerp(start.position, finish.position, t);
            transform.rotation = Quaternion.Lerp(start.rotation, finish.rotation, t);

            yield return 0;
        }
    }

    public virtual void OnEnableCallBack()
    {
        // do nothing on enable
    }
}
