/*
 * Fades a CanvasRenderer's alpha linearly from 1 to 0 over Duration seconds on the game clock,
 * counted from _startTime. Once the time is past the end, alpha is written as 0 once and then left
 * alone. ResetFade restarts at full opacity, Hide moves the start time back so the next Update
 * treats the fade as finished, and OnEnable reapplies the current alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityLogger;

public class CanvasRendererFadeOut : MonoBehaviour
{
    private static ILog Log = LogManager.GetLogger("CanvasRendererFadeOut");
    public float Duration = 3;
     
    private CanvasRenderer _renderer;

    private float _alpha = 1f;

    private float _startTime;

    private void Awake()
    {
        _renderer = GetComponent<CanvasRenderer>();

        ResetFade();
    }

    private void Update()
    {
        float timeNow = Time.time;
        if (timeNow > _startTime + Duration)
        {
            if (_alpha != 0f)
            {
                _alpha = 0;

                UpdateAlpha();
            }

            return;
        }

        // Example: with Duration 3 and 1.5 seconds elapsed this gives 0.5, so alpha is 0.5.
        float percentage = ((timeNow - _startTime) / Duration);
        _alpha = Mathf.Lerp(1f, 0f, percentage);

        UpdateAlpha();
    }

    private void OnEnable()
    {
        _renderer.SetAlpha(_alpha);
    }

    private void UpdateAlpha()
    {
        _renderer.SetAlpha(_alpha);
    }

    public void ResetFade()
    {
        _startTime = Time.time;
        _alpha = 1;
        UpdateAlpha();
    }

    public void Hide()
    {
        _startTime = Time.time - (Duration * 2);
    }
}
