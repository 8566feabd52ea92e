/*
 * Handles physics while a recovery animation plays. On entry it applies the Animal's still
 * constraints and marks it grounded. During the state it keeps root motion off and eases Rigidbody
 * drag toward 3 until 90% of the clip has played, then turns root motion back on. On exit root
 * motion ends up on and drag returns to 0.
 */
using Velnotia;
using UnityEngine;
using UnityLogger;

namespace MalbersAnimations
{
    public class RecoverBehavior : StateMachineBehaviour
    {
        private static ILog Log = LogManager.GetLogger(nameof(RecoverBehavior));

        private PhotonView _photonView;
        private bool _inited;
        /// <summary>
        /// Set in OnStateEnter and read in OnStateUpdate, so the update depends on entry having run
        /// first.
        /// </summary>
        Animal animal;

        private void Init(Animator anim)
        {
            if (!_inited && _photonView == null)
            {
                _inited = true;

                _photonView = anim.gameObject.GetComponent<PhotonView>();
                if (_photonView == null)
                {
                    Log.Err("Player controller not found");
                }
            }
        }

        private bool ShouldSkip()
        {
            return LoadingSceneController.IsMultiplayerScene && !_photonView.photonView.isMine;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animal = animator.GetComponent<Animal>();
            animator.GetComponent<Rigidbody>().constraints = animal.StillConstraints;
            // Cleared here and again on every update, so the Animal counts as grounded for the
            // whole state.
            animal.IsInAir = false;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            animal.IsInAir = false;
            animator.applyRootMotion = false;

            // normalizedTime is the fraction of the clip played; at 0.9 and above, the update
            // stops touching drag.
            if (stateInfo.normalizedTime < 0.9f)
            {
                // Each frame closes Time.deltaTime*10 of the gap to 3; at 60 fps that is about a
                // sixth of the remaining gap per frame.
                animator.GetComponent<Rigidbody>().drag = Mathf.Lerp(animator.GetComponent<Rigidbody>().drag, 3, Time.deltaTime * 10);
            }

            else
            {
                // Root motion is switched off again at the top of each update, so from 0.9 onward
                // it is restored at the end of every frame.
                animator.applyRootMotion = true;
            }
        }

        // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (!animator.applyRootMotion)
            {
                animator.applyRootMotion = true;
            }

            // Drag goes to 0 whatever value it reached during the state.
            animator.GetComponent<Rigidbody>().drag = 0;
        }

    }
}
