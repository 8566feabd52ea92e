/*
 * Feeding screen state: keeps one ham object under positionOfHam while meat remains, shows the
 * meat count, and handles an eat by spending one meat, raising OnEat and feeding the current cub
 * through CubSystem. While enabled, it rebuilds the ham and counter whenever RpgData reports a
 * change in meat count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Velnotia {
    public class FeedController : MonoBehaviour
    {
        public static FeedController Instance;

        public Action OnEat;

        public Transform positionOfHam;

        public GameObject RootMeat;

        public GameObject HamInstnce;

        public Text counter;

        private GameObject _lastHam;

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            RpgData.OnMeatCountChanged += InitMeatSprite;
        }

        private void OnDisable()
        {
            RpgData.OnMeatCountChanged -= InitMeatSprite;
        }

        public void InitMeatSprite()
        {
            // Destroying the previous ham first keeps at most one instance from this controller
            // alive at a time.
            if (_lastHam != null)
            {
                Destroy(_lastHam);
            }

            RootMeat.SetActive(true);

            var meatCount = RpgData.MeatCount;
            if (meatCount > 0)
            {
                InstantiateMeat();
            }

            UpdateMeatNumber();
        }

        public void ShowHint(string key)
        {
            if (OutOfFoodUIController.I != null)
            {
                OutOfFoodUIController.I.Open();
            }
        }

        public void Eat()
        {
            // With no meat nothing is spent, yet OnEat and CubSystem.FeedCurrentCub still run
            // below.
            if (RpgData.MeatCount > 0)
            {
                RpgData.ReduceMeat(1);
                AnalyticsController.FeedChildFood();
            }
            else
            {
                Debug.Log("cant' eat there are no food availble");
            }

            if (OnEat != null)
            {
                OnEat();
            }
            else
            {
                Debug.Log("No OnEat subscribers");
            }

            CubSystem.FeedCurrentCub();
            UpdateMeatNumber();
        }

        private void InstantiateMeat()
        {
            _lastHam = Instantiate(HamInstnce, positionOfHam, false);
        }

        private void UpdateMeatNumber()
        {
            // Appending string.Empty turns the int count into text.
            counter.text = RpgData.MeatCount + string.Empty;
        }
    }
}
