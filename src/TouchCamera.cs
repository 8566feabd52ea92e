/*
 * Rolls the camera about its own view axis when two fingers twist. oldTouchPositions also serves
 * as gesture state: slot 1 is non-null only while a two-finger gesture is being tracked. The first
 * frame with two touches only records the baseline, and dropping to one or zero touches clears it.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
    Vector2 oldTouchVector;
    float oldTouchDistance;
    Vector2?[] oldTouchPositions = {
        null,
        null
    };

    void Update()
    {
        if (Input.touchCount == 0)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
        }
        else if (Input.touchCount == 1)
        {
            if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = null;
            }
            else
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
            }
        }
        else
        {
            if (oldTouchPositions[1] == null)
            {

                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = Input.GetTouch(1).position;
                oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                oldTouchDistance = oldTouchVector.magnitude;

            }
            else
            {

                Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);

                Vector2[] newTouchPositions = {
                    Input.GetTouch(0).position,
                    Input.GetTouch(1).position
                };
                Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                float newTouchDistance = newTouchVector.magnitude;

                // The cross term divided by both lengths is the sine of the angle between the old
                // and new finger vectors; it is clamped, passed through Asin and converted to
                // degrees. For example, old (100,0) and new (0,100) give -1, which is -90 degrees
                // of roll.
                transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1, 1)) / Mathf.Deg2Rad));

                oldTouchPositions[0] = newTouchPositions[0];
                oldTouchPositions[1] = newTouchPositions[1];
                oldTouchVector = newTouchVector;
                oldTouchDistance = newTouchDistance;
            }
        }
    }
}
