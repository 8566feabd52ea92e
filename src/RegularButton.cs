/*
 * Raises the Inspector-assigned OnClick UnityEvent when AbstractButton reports a click.
 */
using UnityEngine.Events;

public class RegularButton : AbstractButton
{
    public UnityEvent OnClick;

    public override void OnBtnClick()
    {
        if (OnClick != null)
        {
            OnClick.Invoke();
        }
    }
}
