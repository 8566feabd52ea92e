/*
 * Moves a color from From to To over Duration seconds after ResetTween and hands each interpolated
 * value to SetColor; Awake caches the Text component and starts the tween.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class TextColorTween : MonoBehaviour
{
    public Color From;
    public Color To;
    public float Duration;
    private Text _label;
    private float _startTime;

    private void Awake()
    {
        _label = GetComponent<Text>();
        ResetTween();
    }

    public void ResetTween()
    {
        _startTime = Time.time;
        SetColor(From);
    }

    private void Update()
    {
        float timeNow = Time.time;
        // Past Duration, Update stops calling SetColor.
        if (timeNow > _startTime + Duration)
        {
            return;
        }
            
        
        SetColor(Color.Lerp(From, To, (timeNow - _startTime) / Duration));
    }

    private void SetColor(Color c)
    {
    }
}
