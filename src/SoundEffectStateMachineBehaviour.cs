/*
 * Same sound hook as the per-state behaviour, but fired when the animator enters or leaves the
 * sub-state machine this is attached to. Play and stop are each gated by a flag and skipped when
 * no player controller instance exists.
 */
using UnityEngine;

public class SoundEffectStateMachineBehaviour : StateMachineBehaviour
{
    public string AudioKey;
    public bool IsStartOnEnter = true;
    public bool IsStopOnExit = true;

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        if (AudioKey == "swim")
        {
            UnityLogger.Log.InfoF("[{0}] : SM swimmsoundPlay", name);
        }
        if (IsStartOnEnter && Velnotia.RpgPlayerController.Instance != null)
        {
            Velnotia.RpgPlayerController.Instance.PlaySound(AudioKey);
        }
    }

    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        if (IsStopOnExit && Velnotia.RpgPlayerController.Instance != null)
        {
            Velnotia.RpgPlayerController.Instance.StopSound(AudioKey);
        }
    }
}
