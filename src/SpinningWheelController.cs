/*
 * Sequences the wheel, lamp and arrow animations through integer Animator parameters: state 1 is
 * idle, 2 is spinning and 3 is win. StartSpinning sets state 2. A coroutine then switches to 3
 * about four seconds later, and a second coroutine returns to 1 four seconds after that.
 */
using System.Collections;
using UnityEngine;

public class SpinningWheelController : MonoBehaviour
{
    public Animator topLamps;
    public Animator botLamps;
    public Animator greenArrow;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void BackToIdle()
    {
        animator.SetInteger("WheelStateValue", 1);
        topLamps.SetInteger("LampsStateValue", 1);
        botLamps.SetInteger("LampsStateValue", 1);
    }

    public void StartSpinning()
    {
        animator.SetInteger("WheelStateValue", 2);
        topLamps.SetInteger("LampsStateValue", 2);
        botLamps.SetInteger("LampsStateValue", 2);
        greenArrow.SetInteger("arrowState", 1);

        StartCoroutine(ChangeValues());
    }

    /// <summary>
    /// The first pass of the loop only waits. On the second pass index is 1, so the win state fires
    /// after one 4-second wait, and a further 4-second wait follows before the coroutine ends.
    /// </summary>
    IEnumerator ChangeValues()
    {
        for (int index = 0; index < 2; index++)
        {
            if (index == 1)
                StartWinAnim();

            yield return new WaitForSeconds(4);
        }
    }

    public void StartWinAnim()
    {
        animator.SetInteger("WheelStateValue", 3);
        topLamps.SetInteger("LampsStateValue", 3);
        botLamps.SetInteger("LampsStateValue", 3);
        greenArrow.SetInteger("arrowState", 2);

        StartCoroutine(WaitToIdle());
    }

    IEnumerator WaitToIdle()
    {
        for (int index = 0; index < 2; index++)
        {
            if (index == 1)
                BackToIdle();

            yield return new WaitForSeconds(4);
        }
    }
}
