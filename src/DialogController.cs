// Game's own NPC dialogs: finds a dialog by name, plays its phrases in a view and reports its end.
using System;
using System.Linq;
using UnityEngine;

public class DialogController : MonoBehaviour
{
    public static DialogController Instance;

    public CutSceneDialog[] dialogs;

    public Action<string> OnDialogEnded;

    public bool DialogActive { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void ShowDialog(string dialogName, BasicDialogView view)
    {
        var dialog = dialogs.FirstOrDefault(t => t.dialogName == dialogName);
        if (dialog == null)
        {
            Debug.LogErrorFormat("Dialog [{0}] not found", dialogName);
            return;
        }

        DialogActive = true;
        view.Show(dialog, () => EndDialog(dialogName));
    }

    /// <summary>
    /// Scene dialog actions hear the end through their DialogOver message.
    /// </summary>
    private void EndDialog(string dialogName)
    {
        DialogActive = false;
        if (OnDialogEnded != null)
        {
            OnDialogEnded(dialogName);
        }
        foreach (var action in FindObjectsOfType<DialogAction>())
        {
            action.SendMessage("DialogOver", dialogName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
