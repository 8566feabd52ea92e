/*
 * An InputField that invokes m_onInputDone in Update whenever its on-screen keyboard reports done
 * and was not cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SubmitInputField : InputField
{
    [SerializeField] private UnityEvent m_onInputDone;

    void Update()
    {
        if(m_Keyboard != null && m_Keyboard.done && m_Keyboard.wasCanceled == false)
        {
            m_onInputDone.Invoke();
        }
    }
}
