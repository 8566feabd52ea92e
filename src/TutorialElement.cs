// Game's own tutorial step: the objects it shows, its overlay and how its hint appears.
using System;
using UnityEngine;

[Serializable]
public class TutorialElement
{
    public string name;
    public GameObject[] objects;
    public GameObject overlay;
    public float delay;
    public bool IsUseDescription = true;
    public bool IsTopPossition;
    public string HintDescKey;
    public bool IsAnimationControlled;
    public string animationTrigger;

    public void SetActive(bool state)
    {
        foreach (var obj in objects)
        {
            obj.SetActive(state);
        }
        SetOverlayActive(state);
    }

    public void SetOverlayActive(bool state)
    {
        if (overlay != null)
        {
            overlay.SetActive(state);
        }
    }
}
