/*
 * Starts the button's animation only when NetworkUtils.IsUrlExist succeeds for the probed address
 * within the given timeout.
 */
using UnityEngine;

public class MultiplayerBtnController : MonoBehaviour
{
    Animator _anim;

    private void Awake() {
        _anim = GetComponent<Animator>();
    }

    void Start()
    {
        if (NetworkUtils.IsUrlExist("http://google.com", 1000)) {  
            _anim.enabled = true;
        }
    }
}
