/*
 * Optionally pins the Rigidbody during an animator state. With enter set, entering the state
 * freezes all position and rotation. With exit set, leaving the state applies a lock on vertical
 * position and rotation only, so horizontal movement is free again. The two flags are independent,
 * so either step can be used alone.
 */
using Velnotia;
using UnityEngine;
using UnityLogger;

namespace MalbersAnimations
{
    public class StayStillBehavior : StateMachineBehaviour
    {
        private static ILog Log = LogManager.GetLogger(nameof(StayStillBehavior));

        private PhotonView _photonView;
        private bool _inited;

        /// <summary>
        /// Both flags default to off, in which case the behaviour changes nothing.
        /// </summary>
        public bool enter = false;
        public bool exit = false;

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
        
        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (enter)
                animator.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        }
        
        // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Writes a fixed set of constraints instead of restoring whatever was in place before
            // entry.
            if (exit)
                animator.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        }
    }
}
