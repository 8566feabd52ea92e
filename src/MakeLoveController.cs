/*
 * Switches the view between the gameplay follow camera and a preview camera with love particles,
 * and records that state in IsMakingLove. Awake makes the most recently awakened instance the
 * static one.
 */
using UnityEngine;

public class MakeLoveController : MonoBehaviour
{
    public static MakeLoveController Instance;
    public GameObject PreviewCamera;
    public ParticleSystem LoveParticleSystem;
    public bool IsMakingLove { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void ShowLove(bool state)
    {
        PreviewCamera.SetActive(state);
        // The follow camera is touched only when a GameController exists, so ShowLove still works
        // in scenes without one.
        if (GameController.Instance != null)
        {
            GameController.Instance.SmoothFollowCamera.gameObject.SetActive(!state);
        }
        LoveParticleSystem.gameObject.SetActive(state);
        IsMakingLove = state;
    }
}
