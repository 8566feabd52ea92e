// Game's own cub feeding/playing overlay: the session's happiness bar.
using UnityEngine;

namespace Velnotia
{
    public class CubInteractionUIController : AbstractUIConroller
    {
        public static CubInteractionUIController Instance;

        /// <summary>
        /// Assigned in the scene and driven only through SetProgressBarHappiness.
        /// </summary>
        public ProgressBar HappinessBar;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Progress is clamped to 0..1 first, so 1.4 fills the bar and -0.2 empties it.
        /// </summary>
        public void SetProgressBarHappiness(float progress)
        {
            HappinessBar.SetProgress(Mathf.Clamp01(progress));
        }
    }
}
