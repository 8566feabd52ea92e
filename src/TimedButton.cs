// Game's own skill button: presses its virtual button, runs its action and then cools down.
using Assets.Scripts.Input;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class TimedButton : UiButton
{
    public Button Btn;
    public Image CooldownImage;
    public float Cooldown = 1f;
    public UnityEvent OnInvoke;

    private float _timeLeft;
    private bool _isCoolingDown;

    public void Invoke()
    {
        if (OnInvoke != null) OnInvoke.Invoke();
    }

    /// <summary>
    /// The button stays disabled until the cooldown has passed.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        _timeLeft = Cooldown;
        _isCoolingDown = true;
        Btn.interactable = false;
        SetFill(1f);
    }

    private void Update()
    {
        if (!_isCoolingDown)
        {
            return;
        }

        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0)
        {
            ResetImmediately();
        }
        else
        {
            SetFill(_timeLeft / Cooldown);
        }
    }

    /// <summary>
    /// Ends a running cooldown; a button locked by level stays locked.
    /// </summary>
    public void ResetImmediately()
    {
        if (_isCoolingDown)
        {
            Btn.interactable = true;
        }
        _isCoolingDown = false;
        _timeLeft = 0;
        SetFill(0f);
    }

    private void SetFill(float amount)
    {
        if (CooldownImage != null)
        {
            CooldownImage.fillAmount = amount;
        }
    }
}
