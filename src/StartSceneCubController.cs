/*
 * Loops a fixed script of cub animations forever: each step calls an action on the sibling
 * AnimalBehaviorTest, then waits its listed seconds before the next step.
 */
using Velnotia;
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AnimalBehaviorTest))]
public class StartSceneCubController : MonoBehaviour
{
    private AnimalBehaviorTest _anim;
    private AnimITem[] _cubAnims;
    private int _currentIndex;

    private void FormAnimations()
    {
        _cubAnims = new AnimITem[]
        {
            new AnimITem(5, _anim.Joy),
            new AnimITem(8, _anim.LayDown),
            new AnimITem(5, _anim.Sleep),
            new AnimITem(7, _anim.LayDown),
            new AnimITem(5, _anim.Jump)
        };
    }

    private void Start()
    {
        _anim = GetComponent<AnimalBehaviorTest>();
        // Must follow the GetComponent call, because the method-group delegates in the array need
        // _anim to be set.
        FormAnimations();
        StartCoroutine(StartAnims());
    }

    private IEnumerator StartAnims()
    {
        while (true)
        {
            // The modulo wraps the sequence: step 5 returns to index 0, Joy, so one full cycle
            // lasts 30 seconds.
            var item = _cubAnims[_currentIndex++ % _cubAnims.Length];
            item.AnimAction();
            yield return new WaitForSeconds(item.Time);
        }
    }

    class AnimITem
    {
        public AnimITem(float time, Action a)
        {
            Time = time;
            AnimAction = a;
        }

        public float Time { get; private set; }

        public Action AnimAction { get; private set; }
    }
}
