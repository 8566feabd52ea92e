/*
 * Opens a pair of doors once, the first time the player enters the trigger, running one coroutine
 * per door that changes its y Euler angle each frame. Each step turns the door by the remaining
 * angle times the frame time and subtracts that step. So leftAngle and rightAngle hold what is
 * still left to turn, and the motion slows as it nears the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorOpener : MonoBehaviour
{
    public GameObject leftDoor;
    public float leftAngle;
    public GameObject rightDoor;
    public float rightAngle;

    bool _isOpened;

    void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject))
        {
            return;
        }
        
        // _isOpened is never reset, so later entries by the player do nothing.
        if (!_isOpened)
        {
            _isOpened = true;
            StartCoroutine(openLeftDoor());
            StartCoroutine(openRightDoor());
        }
    }

    IEnumerator openLeftDoor()
    {
        while (leftAngle != 0)
        {
            float da = leftAngle * Time.deltaTime;
            var rot = leftDoor.transform.rotation.eulerAngles;
            rot.y += da;
            leftDoor.transform.rotation = Quaternion.Euler(rot);
            leftAngle -= da;
            if (leftAngle >= 0)
            {
                leftAngle = 0;
            }
            yield return null;
        }
    }

    IEnumerator openRightDoor()
    {
        while (rightAngle != 0)
        {
            // Example: rightAngle 90 at 50 fps (0.02 s) turns 1.8° and leaves 88.2°, so each frame
            // takes 2% of what remains.
            float da = rightAngle * Time.deltaTime;
            var rot = rightDoor.transform.rotation.eulerAngles;
            rot.y += da;
            rightDoor.transform.rotation = Quaternion.Euler(rot);
            rightAngle -= da;
            if (rightAngle <= 0)
            {
                rightAngle = 0;
            }
            yield return null;
        }
    }
}
