/*
 * Runs a one-off dialog task through INACTIVE, ACTIVE, FINISHED and CLOSED. Entering the trigger
 * while inactive shows the start dialog. When DialogOver gets that dialog's name, it hides the
 * sign, makes the task active and raises onActionStarted. CompleteAction marks the task finished
 * and shows the sign again; the end dialog then closes it and raises onActionOver.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;

public class DialogAction : MonoBehaviour
{
    public enum ActionState
    {
        INACTIVE = 0,
        ACTIVE = 1,
        FINISHED = 2,
        CLOSED = 3
    };

    public GameObject sign;
    public DialogName startDialog;
    public DialogName endDialog;
    public UnityEvent onActionStarted;
    public UnityEvent onActionOver;

    ActionState _state;
    
    public void CompleteAction()
    {
        _state = ActionState.FINISHED;
        sign.SetActive(true);
    }

    void OnTriggerEnter(Collider other)
    {
        // Any collider counts here. While ACTIVE or CLOSED, entering the trigger shows nothing.
        if (_state == ActionState.INACTIVE)
        {
            DialogController.Instance.ShowDialog(startDialog.name, BasicDialogView.Instance);
        }

        if (_state == ActionState.FINISHED)
        {
            DialogController.Instance.ShowDialog(endDialog.name, BasicDialogView.Instance);
        }
    }

    void DialogOver(string dialogId)
    {
        // The current state is not checked here; the dialog name alone decides the transition.
        if (dialogId == startDialog.name)
        {
            sign.SetActive(false);
            _state = ActionState.ACTIVE;
            if (onActionStarted != null) onActionStarted.Invoke();
        }

        if (dialogId == endDialog.name)
        {
            sign.SetActive(false);
            _state = ActionState.CLOSED;
            if (onActionOver != null) onActionOver.Invoke();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        sign.SetActive(true);
    }
}
