// Game's own dialog box: shows a dialog's phrases one per click of its next button.
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class BasicDialogView : MonoBehaviour
{
    public static BasicDialogView Instance;

    public GameObject Root;
    public Text PhraseText;
    public Button NextBtn;

    private CutSceneDialog _dialog;
    private int _phraseIndex;
    private Action _onOver;

    private void Awake()
    {
        Instance = this;
        NextBtn.onClick.AddListener(Next);
    }

    public void Show(CutSceneDialog dialog, Action onOver)
    {
        _dialog = dialog;
        _onOver = onOver;
        _phraseIndex = -1;
        Root.SetActive(true);
        Next();
    }

    /// <summary>
    /// The click after the last phrase closes the box and ends the dialog.
    /// </summary>
    public void Next()
    {
        if (_dialog == null)
        {
            return;
        }

        _phraseIndex++;
        if (_phraseIndex >= _dialog.phraseKeys.Length)
        {
            Root.SetActive(false);
            _dialog = null;
            var onOver = _onOver;
            _onOver = null;
            if (onOver != null) onOver();
            return;
        }

        PhraseText.text = ScriptLocalization.Get(_dialog.phraseKeys[_phraseIndex]);
    }
}
