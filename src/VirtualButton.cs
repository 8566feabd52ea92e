using UnityEngine;

/// <summary>
/// An on-screen button read like Input.GetButtonDown: a press counts as down during the first frame
/// that reads it, even when the button was released before that frame; a press not read by the
/// next frame is dropped.
/// </summary>
public class VirtualButton
{
    private bool _pending;
    private int _pressFrame;
    private int _downFrame = -1;

    public void Pressed()
    {
        _pending = true;
        _pressFrame = Time.frameCount;
    }

    public void Released()
    {
    }

    public bool GetButtonDown
    {
        get
        {
            if (_pending)
            {
                _pending = false;
                if (Time.frameCount <= _pressFrame + 1)
                {
                    _downFrame = Time.frameCount;
                }
            }
            return _downFrame == Time.frameCount;
        }
    }
}
