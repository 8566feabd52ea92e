/*
 * Chooses a hit-reaction variant on entering this sub-state machine. It flattens the hit direction
 * and forward vector, measures the angle between them and sorts it into three 60-degree bands. It
 * then signs the result by the side that was hit, writes it to the Animal and the animator
 * parameter, and clears the hit data.
 */
using UnityEngine;

namespace MalbersAnimations
{
    public class DamagedBehavior : StateMachineBehaviour
    {
        public string parameter = "IDInt";

        private int Side;

        public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            Animal m = animator.GetComponent<Animal>();

			Vector3 hitDirection = m.HitDirection;
			Vector3 forward = animator.transform.forward;
			bool isPositiveSide = true;

			hitDirection.y = 0f;
			forward.y = 0f;

			float angle = Vector3.Angle(forward, hitDirection);

			// A positive dot with the right vector gives negative values; for example, a hit at 90
			// degrees on that side yields -2.
			if (Vector3.Dot(m.transform.right, m.HitDirection) > 0)
			{
				isPositiveSide = false;	 
			}

			if (isPositiveSide)
			{
				if (angle >= 0 && angle <= 60f)
				{
					Side = 3;
				}
				else if (angle > 60 && angle <= 120) { Side = 2; }
				else if (angle > 120 && angle <= 180) { Side = 1; }
			}
			else
			{
				if (angle >= 0 && angle <= 60f)
				{
					Side = -3;
				}
				else if (angle > 60 && angle <= 120) { Side = -2; }
				else if (angle > 120 && angle <= 180) { Side = -1; } 
			}

            m.SetIntID(Side);
            animator.SetInteger(parameter, Side);

            // Resets the hit data once it has been turned into Side.
            m.HitDirection = Vector3.zero;
            m.Damaged = false;
        }
     
    }
}
