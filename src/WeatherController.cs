/*
 * Picks a random weather on Start, and whenever RpgData reports a camera-mode change, points the
 * weather system at the game controller's current player camera.
 */
using UnityEngine;
using Velnotia;
using DigitalRuby.WeatherMaker;

public class WeatherController : MonoBehaviour
{
    private void Start()
    {
        WeatherManager.SetRandomWeather();
    }

    private void OnEnable()
    {
        RpgData.OnCameraModeChanged += OnCameraModeChanged;
    }

    private void OnDisable()
    {
        RpgData.OnCameraModeChanged -= OnCameraModeChanged;
    }

    private void OnCameraModeChanged()
    {
        WeatherMakerScript.Instance.Camera = GameController.Instance.PlayerCamera;
    }
}
