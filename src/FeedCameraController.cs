/*
 * Feeding camera that, as its fly-in starts, sets the happiness bar to its session progress,
 * listens for FeedController.OnEat and refreshes the meat; each eat raises progress and makes the
 * current cub chew.
 */
using Velnotia;
using UnityEngine;

public class FeedCameraController : FlyingCamera
{
    public GameObject particles;

    private float sessionProgress = .34f;

    private float sessionProgressDelta = .5f;

    public override void OnEnableCallBack()
    {
        CubInteractionUIController.Instance.SetProgressBarHappiness(sessionProgress);
        FeedController.Instance.OnEat += Eat;
        FeedController.Instance.InitMeatSprite();
    }

    private void Eat()
    {
        // Scaled by the frame time of the eat call: at 0.02 s per frame one eat adds 0.01.
        sessionProgress += sessionProgressDelta * Time.deltaTime;
        CubesManager.Instance.CurrentCub.Chew();
        if (sessionProgress >= 1)
        {
            Instantiate<GameObject>(particles);
        }
    }

    private void OnDisable()
    {
        sessionProgress = .3f;
        // Removing the handler here balances the subscription made on enable.
        FeedController.Instance.OnEat -= Eat;
    }
}
