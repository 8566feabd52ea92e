/*
 * Countdown for one home element under construction: StartTimer stores an absolute end time in
 * milliseconds and the element, and Update refreshes the remaining time at most every half second.
 * Once the end time passes, it invokes OnHomeElementBuilded with the element and disables itself.
 * CancelTimer moves the end time to now so the next check finishes.
 */
using System;
using TMPro;
using UnityEngine;

namespace Velnotia
{
    public class HomeElementTimer : MonoBehaviour
    {
        public TextMeshPro timer;

        public Action<BuyableObjectsController.ElementToBuy> OnHomeElementBuilded;

        private bool _isUnderBuild;

        private long _elapsedTime;

        private long _timerTime;

        private BuyableObjectsController.ElementToBuy _element;

        //Performance
        private float nextUpdTimer = 0;
        /// <summary>
        /// Seconds between refreshes of both the display and the end check.
        /// </summary>
        private float timerUpdFrequency = 0.5f;
        //End Performance

        public void StartTimer(long timerTime, BuyableObjectsController.ElementToBuy element)
        {
            _isUnderBuild = true;
            _timerTime = timerTime;
            _element = element;
        }

        public void CancelTimer()
        {
            _timerTime = TimelineUtils.CurrentTimeMilis();
        }

        private void Update()
        {
            if (_isUnderBuild && Time.time > nextUpdTimer)
            {
                //Performance
                nextUpdTimer = Time.time + timerUpdFrequency;
                //End Performance
                var currentTime = TimelineUtils.CurrentTimeMilis();
                // Equal times still display 00:00:00; completion fires only once the end time is
                // strictly past.
                if (_timerTime >= currentTime)
                {
                    var time = TimeSpan.FromMilliseconds(_timerTime - currentTime);
                    // Wraps the remaining span in a DateTime so it formats as HH:mm:ss: 90 500 ms
                    // remaining shows 00:01:30.
                    var date = new DateTime(time.Ticks);
                    timer.text = date.ToString("HH:mm:ss");
                }
                else
                {
                    _isUnderBuild = false;
                    OnHomeElementBuilded?.Invoke(_element);
                    //Performance
                    this.enabled = false;
                    //End Performance
                }
            }
        }
    }
}
