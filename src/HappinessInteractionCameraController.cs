/*
 * Touch-driven happiness bar: while any finger touches the screen the current cub plays Joy and
 * progress climbs, and with no touch it drains and EndJoy(false) plays until the bar completes.
 * Reaching 1 shows particles, reports the completion to JoyController and OnProgressBarCompleted,
 * and latches the bar full until the component is disabled.
 */
using System;
using Velnotia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HappinessInteractionCameraController : FlyingCamera
{
    public GameObject particles;

    public Action OnProgressBarCompleted;

    /// <summary>
    /// One third per second: from the starting 0.3, a held touch fills the bar in 2.1 seconds.
    /// </summary>
    private float happinnessDelta = .33333334f;

    private float sessionProgress = .3f;

    private bool _isBarCompleted;
    
    private void Update()
    {
        if (Input.touchCount > 0)
        {
            UpdateProgressBar(true);
        }
        else
        {
            UpdateProgressBar(false);
        }
    }

    private void UpdateProgressBar(bool state)
    {
        if (state)
        {
            CubesManager.Instance.CurrentCub.Joy();
            sessionProgress += happinnessDelta * Time.deltaTime;
        }
        else
        {
            // After completion the bar no longer drains, and it also stops draining at or below 0.
            if (sessionProgress > 0 && !_isBarCompleted)
            {
                CubesManager.Instance.CurrentCub.EndJoy(false);
                sessionProgress -= happinnessDelta * Time.deltaTime;
            }
        }

        CubInteractionUIController.Instance.SetProgressBarHappiness(sessionProgress);
        
        if (sessionProgress >= 1)
        {
            particles.SetActive(true);
            CubesManager.Instance.CurrentCub.EndJoy(true);
            // Guard ensures JoyCompleted and the event fire once per session, while EndJoy fires
            // every frame the bar stays full, as Joy does every touched frame.
            if (!_isBarCompleted)
            {
                JoyController.Instance.JoyCompleted();
                OnProgressBarCompleted?.Invoke();
            }

            _isBarCompleted = true;
        }
    }

    /// <summary>
    /// Resets particles, latch and progress for the next session when the camera is disabled.
    /// </summary>
    private void OnDisable()
    {
        particles.SetActive(false);
        _isBarCompleted = false;
        sessionProgress = .3f;
    }
}
