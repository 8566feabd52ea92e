/*
 * Turns off every CapsuleCollider on the animated object and its children when the state is
 * entered, and turns the same ones back on at exit. The array found on entry is kept so that exit
 * acts on that exact set.
 */
using Velnotia;
using UnityEngine;
using UnityLogger;

public class NoCollidersBehavior : StateMachineBehaviour
{
    private static ILog Log = LogManager.GetLogger(nameof(NoCollidersBehavior));

    private PhotonView _photonView;
    private bool _inited;
    /// <summary>
    /// Filled in OnStateEnter; OnStateExit iterates it, so it relies on entry having run first.
    /// </summary>
    private CapsuleCollider[] cap;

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
        // Includes the animator's own GameObject; by default, colliders on inactive children are
        // not returned.
        cap = animator.GetComponentsInChildren<CapsuleCollider>();
        foreach (var c in cap)
        {
            c.enabled = false;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        foreach (var c in cap)
        {
            // Enables every cached collider, including any that were already disabled before
            // entry.
            c.enabled = true;
        }
    }
}
