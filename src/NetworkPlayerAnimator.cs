/*
 * Mirrors a player animal's animation across Photon. The owner streams speed, direction and stand
 * state on each serialization, and remote copies write them into Animator parameters. One-shot
 * actions go out through the Rpc methods to other clients, which fire the matching triggers. The
 * component removes itself outside multiplayer scenes.
 */
using MalbersAnimations;
using UnityEngine;

public class NetworkPlayerAnimator : Photon.MonoBehaviour, IPunObservable
{
    private static readonly UnityLogger.ILog Log;

    private Animal _animal;
    private Animator _anim;

	static NetworkPlayerAnimator()
	{
		Log = UnityLogger.LogManager.GetLogger("NetworkPlayerAnimator");
	}

    private void Awake()
    {
        _anim = GetComponent<Animator>();
        if (_anim == null)
        {
            Log.Err("Animator not found");
        }
    }

    private void Start()
    {
        if (!Velnotia.LoadingSceneController.IsMultiplayerScene)
        {
            Destroy(this);
            return;
        }
        
        _animal = GetComponent<Animal>();
        // Only the owner writes the stream, and only that branch reads _animal, so a missing
        // Animal is reported just for the owner.
        if (_animal == null && photonView.isMine)
        {
            Log.ErrF("No animal on MY PhotonView");
        }
    }

    public void OnAttackRpc()
    {
        photonView.RPC("OnRemoteAttack", PhotonTargets.Others);
    }

    public void OnAttack2Rpc()
    {
        photonView.RPC("OnRemoteAttack2", PhotonTargets.Others);
    }

    public void OnJumpRpc()
    {
        Log.Info("OnJumpRpc");
        photonView.RPC("OnJump", PhotonTargets.Others);
    }
    
    public void OnDeathRpc()
    {
        photonView.RPC("OnRemoteDeath", PhotonTargets.Others);
    }

    [PunRPC] 
    private void OnRemoteAttack()
    {
        // This runs on remote copies. The trigger names must match the parameters of the Animator
        // controller.
        _anim.SetTrigger("OnAttack");
    }

    [PunRPC]
    private void OnRemoteAttack2()
    {
        _anim.SetTrigger("OnAttack2");
    }

    [PunRPC]
    private void OnJump()
    {
        _anim.SetTrigger("OnJump");
    }

    [PunRPC]
    private void OnRemoteDeath()
    {
        // The movement floats are zeroed before the Death trigger so the remote copy does not keep
        // the last streamed movement values.
        _anim.SetFloat(HashIDsAnimal.verticalHash, 0);
        _anim.SetFloat(HashIDsAnimal.horizontalHash, 0);
        _anim.SetTrigger("Death");
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (_anim == null)
        {
            Log.Err("Animator is null");
            return;
        }
        
        // Values must be read in the order they were sent (speed, direction, then stand), and the
        // casts rely on the same types being sent.
        if (stream.isWriting)
        {
            stream.SendNext(_animal.speed);
            stream.SendNext(_animal.direction);
            stream.SendNext(_animal.stand);
        }
        else
        {
            float speed = (float) stream.ReceiveNext();
            float direction = (float) stream.ReceiveNext();
            
            bool stand = (bool) stream.ReceiveNext();
            
            _anim.SetFloat(HashIDsAnimal.verticalHash, speed);
            _anim.SetFloat(HashIDsAnimal.horizontalHash, direction);
            _anim.SetBool(HashIDsAnimal.standHash, stand);
        }
    }

    // Empty methods to avoid unnecessary warnings
    private void OnAttack()
    {
        
    }

    private void OnAttack2()
    {
        
    }

    private void OnStepDown()
    {
        
    }

    private void OnPounce()
    {
        
    }
}
