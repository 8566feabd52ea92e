/*
 * Shows one tip each time Start runs and rotates through Tips across sessions by storing the next
 * index in PlayerPrefs.
 */
using System;
using UnityEngine;
using I2.Loc;

public class TipsController : MonoBehaviour
{
    public Tip[] Tips;
    public Localize TipText;

    private static int CurrentTipIndex
    {
        get { return PlayerPrefs.GetInt("tipCtrl_curTipIndex", 0); }
        set { PlayerPrefs.SetInt("tipCtrl_curTipIndex", value); }
    }

    private void Start()
    {
        Tip tip = Tips[CurrentTipIndex];
        tip.TipObject.SetActive(true);
        TipText.SetTerm(tip.TipTextKey);

        // Wraps to 0 after the last tip. For example, with 3 tips, index 2 is shown, then stored
        // as 3 and reset to 0.
        CurrentTipIndex++;

        if (CurrentTipIndex == Tips.Length)
            CurrentTipIndex = 0;
    }

    [Serializable]
    public class Tip
    {
        public string TipTextKey;
        public GameObject TipObject;
    }
}
