/*
 * Runs an enumerator inside a coroutine that starts on the owner at construction. Every yielded
 * value is passed on to Unity and the latest one is kept in result, so callers can yield on
 * coroutine and then read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Velnotia;
using Velnotia.Notifications;
using System.Security.Cryptography;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityLogger;

public class CoroutineWithData
{
    public Coroutine coroutine { get; private set; }
    public object result;
    private IEnumerator target;
    public CoroutineWithData(MonoBehaviour owner, IEnumerator target)
    {
        this.target = target;
        this.coroutine = owner.StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        while (target.MoveNext())
        {
            result = target.Current;
            yield return result;
        }
    }

}
