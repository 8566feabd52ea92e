/*
 * Tells scripts on the animator's GameObject about state changes by calling the method named in
 * State, passing true on entry and false on exit. A receiving method is optional.
 */
using UnityEngine;
using Velnotia;
using UnityLogger;

public class StateBehavior : StateMachineBehaviour
{
    private static ILog Log = LogManager.GetLogger(nameof(StateBehavior));

    private PhotonView _photonView;
    private bool _inited;

    [Header("Send Messages |Enter:true|Exit:false|")]
    public string State;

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
        // SendMessage calls the named method on every MonoBehaviour of this GameObject that has
        // it; DontRequireReceiver avoids an error when none does.
        animator.SendMessage(State, true, SendMessageOptions.DontRequireReceiver); 
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SendMessage(State, false, SendMessageOptions.DontRequireReceiver); 
    }
}
