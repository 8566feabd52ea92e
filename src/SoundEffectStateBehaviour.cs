/*
 * Animator state behaviour that asks the player controller singleton to play the AudioKey sound
 * when the state is entered and to stop it on exit, each gated by its flag. When no controller
 * instance exists, nothing is played or stopped. A "swim" key also logs the asset name on entry.
 */
using UnityEngine;


public class SoundEffectStateBehaviour : StateMachineBehaviour
{
    public string AudioKey;
    public bool IsStartOnEnter = true;
    public bool IsStopOnExit = true;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (AudioKey == "swim")
        {
            UnityLogger.Log.InfoF("[{0}] : swimmsoundPlay", name);
        }
        if (IsStartOnEnter &&
            Velnotia.RpgPlayerController.Instance != null)
        {
            Velnotia.RpgPlayerController.Instance.PlaySound(AudioKey);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (IsStopOnExit &&
            Velnotia.RpgPlayerController.Instance != null)
        {
            Velnotia.RpgPlayerController.Instance.StopSound(AudioKey);
        }
    }
}
