/*
 * Full-screen effect window: Open shows it and runs a five-second timeline that calls
 * OnLoveEffectMiddle at the halfway point and, after hiding the window, OnLoveEffectFinished. Both
 * callbacks are optional public actions that other code assigns.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Velnotia
{
    public class MakeLoveUIController : AbstractUIConroller
    {
        /// <summary>
        /// In seconds; split into two waits of 2.5 seconds each.
        /// </summary>
        private const float MakeLoveTime = 5;

        public static MakeLoveUIController Instance;
        public Action OnLoveEffectFinished;
        public Action OnLoveEffectMiddle;

        void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            SetInfoWindow(true);

            StartCoroutine(showFadeInOut(MakeLoveTime));
        }

        IEnumerator showFadeInOut(float time)
        {
            yield return new WaitForSeconds(time / 2f);

            if (OnLoveEffectMiddle != null)
            {
                OnLoveEffectMiddle();
            }

            yield return new WaitForSeconds(time / 2f);

            // The window is hidden before the finished callback, so listeners run with it already
            // closed.
            SetInfoWindow(false);

            if (OnLoveEffectFinished != null)
            {
                OnLoveEffectFinished();
            }
        }
    }
}
