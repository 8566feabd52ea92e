/*
 * Maps a progress value in 0..1 to ambient light, fog color, sun intensity and a sky material
 * blend, in edit mode as well as play. With IsRealTime, Start seeds progress from wall-clock
 * seconds within a cycle of dayCycleMinutes, and Update then moves it by frame time. Otherwise the
 * inspector value is used as is.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class DayNightCycle : MonoBehaviour
{
    public Color dayColor;
    public Color nightColor;

    public Color fogDayColor;
    public Color fogNightColor;

    public Material skyMat;
    public Light dayLight;

    [Range(1, 24)]
    public float dayCycleMinutes;

    private float _dayCycle;

    [Range(0f, 1f)]
    public float progress;

    private float progressSumator = 0f;

    private int sign = 1;
    
    [Header("Max DAY value")]
    [Range(0f, 1f)]
    public float minVal = 0.1f;

    [Header("Min NIGHT value")]
    [Range(0f, 1f)]
    public float maxVal = 1f;

    [Range(0f, 2f)]
    public float maxIntensity = 1.2f;


    public bool isOn = true;

    public bool IsRealTime = true;

    public static long CurrentTimeSeconds()
    {
        return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
    }

    private void Start()
    {
        _dayCycle = dayCycleMinutes * 60;
        if (IsRealTime)
        {
            UpdateProgress();
        }
    }

    private void UpdateProgress()
    {
        if (_dayCycle == 0)
        {
            Debug.LogError("[DayNightCycle] : can't delete by 0");
            return;
        }

        // For example, dayCycleMinutes 2 gives _dayCycle 120, so a clock of 1000 s seeds 1000 %
        // 120 = 40, which is progress of about 0.33.
        progressSumator = CurrentTimeSeconds() % (long)_dayCycle;
    }

    void Update()
    {

        if (!isOn)
        {
            return;
        }

        if (IsRealTime)
        {
            /* Если тут просто остановить обновление, день не будет полным
         * поэтому я просто развернул счетчик 
         */
            if (progress > 1)
            {
                sign = -1;
            }

            if (progress < 0)
            {
                sign = 1;
            }

            // The sign flips only once progress has left 0..1, so each end is overshot by up to
            // one frame's step.
            progressSumator += sign * Time.deltaTime;

            progress = (progressSumator) / _dayCycle;
        }

        // With the defaults 0.1 and 1, progress 0.5 gives val 0.55.
        float val = minVal + (maxVal - minVal) * progress;

        SetDayProgress(val);


    }


    private void SetDayProgress(float val)
    {
        RenderSettings.ambientLight = Color.Lerp(dayColor, nightColor, val);
        RenderSettings.fogColor = Color.Lerp(fogDayColor, fogNightColor, val);

        float scaledVal = (1 - val) * maxIntensity;
        if (dayLight)
        {
            dayLight.intensity = scaledVal; 
        }
        // The sky blend uses raw progress, not val.
        skyMat.SetFloat("_Blend", progress);
    }


}
