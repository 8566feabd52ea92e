/*
 * Makes the sibling PlayerInput lay the animal down four seconds after the scene starts.
 */
using Assets.Scripts.Input;
using System.Collections;
using UnityEngine;

public class StartSceneMainAnimal : MonoBehaviour {

    private PlayerInput _anim;

    private IEnumerator Start()
    {
        _anim = GetComponent<PlayerInput>();
        yield return new WaitForSeconds(4);
        _anim.LayDown();
    }
}
