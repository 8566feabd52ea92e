using UnityEngine;

/// <summary>
/// An on-screen button read like Input.GetButtonDown: a press counts as down during the first frame
/// that reads it, even when the button was released before that frame.
/// </summary>
public class VirtualButton
{
    private bool _pending;
    private int _downFrame = -1;

    public void Pressed()
    {
        _pending = true;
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
                _downFrame = Time.frameCount;
            }
            return _downFrame == Time.frameCount;
        }
    }
}
