// Game's own hold-to-eat button: the player eats (or drinks) while it is held and, once held
// long enough, the meal is complete.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Velnotia;

public class EatButtonController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Action OnEatCompleted;

    public bool IsDrink;
    public float EatTime = 2f;
    public Image ProgressImage;

    private bool _isPressed;
    private float _heldTime;

    public void OnPointerDown(PointerEventData eventData)
    {
        var player = RpgPlayerController.Instance;
        // With no player in the scene the press is ignored and Update never starts counting.
        if (player == null)
        {
            return;
        }

        _isPressed = true;
        _heldTime = 0;
        // The animation starts on the press itself; completion is only counted in Update.
        if (IsDrink) player.Drink();
        else player.Eat();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_isPressed)
        {
            Stop();
        }
    }

    private void Update()
    {
        if (!_isPressed)
        {
            return;
        }

        // Time.deltaTime is 0 while the game is paused with a zero time scale, so holding then
        // makes no progress.
        _heldTime += Time.deltaTime;
        // The fill runs from 0 to 1 over EatTime seconds: with EatTime 2, one second held shows
        // half.
        SetProgress(_heldTime / EatTime);
        if (_heldTime >= EatTime)
        {
            // Stop runs before the event, so the animation has ended and the button is idle when
            // handlers such as EatPreyTrigger's run.
            Stop();
            if (OnEatCompleted != null) OnEatCompleted();
        }
    }

    private void OnDisable()
    {
        // Disabling mid-press ends the animation and resets the fill just as releasing would.
        if (_isPressed)
        {
            Stop();
        }
    }

    private void Stop()
    {
        _isPressed = false;
        _heldTime = 0;
        SetProgress(0);
        var player = RpgPlayerController.Instance;
        if (player == null)
        {
            return;
        }
        if (IsDrink) player.EndDrink();
        else player.EndEat();
    }

    private void SetProgress(float progress)
    {
        if (ProgressImage != null)
        {
            ProgressImage.fillAmount = Mathf.Clamp01(progress);
        }
    }
}
