/*
 * Drives the arrow Animator through its integer arrowState parameter: 1 when spinning starts and 2
 * when it finishes.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    private Animator animator;
    
	void Start ()
	{
        animator = GetComponent<Animator>();
	}
	
	public void StartSpinning()
	{
	    animator.SetInteger("arrowState", 1);
	}

    public void FinishSpinning()
    {
        animator.SetInteger("arrowState", 2);
    }
}
