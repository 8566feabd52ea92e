/*
 * An Animator state behaviour that, on entering its state, locks the attached Rigidbody's vertical
 * position and all of its rotation, leaving horizontal movement free.
 */
using Velnotia;
using UnityEngine;
using UnityLogger;

namespace MalbersAnimations
{
    public class ActivateConstraintsBehaviors : StateMachineBehaviour
    {
        private static ILog Log = LogManager.GetLogger(nameof(ActivateConstraintsBehaviors));

        private PhotonView _photonView;
        private bool _inited;

        /// <summary>
        /// Looks up the PhotonView at most once: _inited is set before the lookup, so a missing
        /// view is logged once and not searched for again.
        /// </summary>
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
            // True in a multiplayer scene when the view is not owned locally.
            return LoadingSceneController.IsMultiplayerScene && !_photonView.photonView.isMine;
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Assignment replaces any constraints already set instead of adding to them.
            animator.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        }
    }
}
