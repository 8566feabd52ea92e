/*
 * Runs a repeating daily boss event: it spawns a set of boss prefabs, saves each kill under a
 * per-mob key, and once all are dead saves the completion time and arms the chest. Start restores
 * the state from saved data. After completion, Update checks every five seconds until 24 hours
 * have passed, then clears the kill flags and spawns a new round. It also shows the first-time,
 * in-progress, come-back and reward windows and grants the rewards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class SnowmanBossController : MonoBehaviour
    {
        public static SnowmanBossController I;
        
        public GameObject FirstTimeWindow;
    
        public GameObject[] snowmenPrefabs;
        public Transform[] spawnPoints;
        public DailyChestController chest;

        public GameObject timeLeftWindow;
        public Text hoursLabel;
        public Text minutesLabel;

        public GameObject questInProgresWindow;

        public GameObject rewardWindow;

        /// <summary>
        /// 86,400,000 milliseconds, compared against the saved completion time.
        /// </summary>
        private long ONE_DAY_MILIS = (long)TimeSpan.FromHours(24).TotalMilliseconds;
        private float _timePassed;
        private bool _eventCompleted;
        
        private static bool IsFirstTimeWinterEvent
        {
            get
            {
                // A missing key defaults to 1, so the first load counts as the first time.
                return RpgDataUtils.GetInt("velnotia_winter_event_firstime", 1) == 1;
            }
            set
            {
                RpgDataUtils.SetInt("velnotia_winter_event_firstime", value ? 1 : 0);
            }
        }

        public static long CurrentTimeMilis()
        {
            // Milliseconds since year 1 on the local clock; it is only compared with values saved
            // from this same method.
            return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        }

        private void OnCompleteEvent()
        {
            _eventCompleted = true;
            chest.SetEventCompleted();
        }

        private void StartEvent()
        {
            ClearMobData();
            SpawnBosses();
            _eventCompleted = false;
            // Lets the chest open again for the new round.
            chest._isOpened = false;
        }
        
        private void Awake()
        {
            I = this;
            
            if (IsFirstTimeWinterEvent)
            {
                IsFirstTimeWinterEvent = false;
                FirstTimeWindow.SetActive(true);
            }
        }

        private const float CHECK_EVERY = 5f;
        private void Update()
        {
            _timePassed += Time.deltaTime;
            // Only a completed event can restart. _timePassed also grows while the event is still
            // open, and each check takes off just one interval.
            if (_eventCompleted && _timePassed > CHECK_EVERY)
            {
                _timePassed -= CHECK_EVERY;
                if (TimeForEvent())
                {
                    StartEvent();
                }
            }                               
        }

        public void ShowRewardWindow()
        {
            rewardWindow.gameObject.SetActive(true);
        }
        
        public void ShowComeBackInWindow()
        {
            // Example: completion 20 h 30 min ago leaves 3 h 30 min, so the labels read 3 and 30.
            long timeLeft = ONE_DAY_MILIS - (CurrentTimeMilis() - LastTimeCompleted);

            TimeSpan timeSpan = TimeSpan.FromMilliseconds(timeLeft);
            timeLeftWindow.SetActive(true);
            hoursLabel.text = timeSpan.Hours.ToString();
            minutesLabel.text = timeSpan.Minutes.ToString();
            
        }

        public void ShowQuestInProgressWindow()
        {
            questInProgresWindow.SetActive(true);
        }

        void Start()
        {
           
            // Cached here so that Update knows whether to poll.
            _eventCompleted = EventCompleted();

            if(!_eventCompleted)
            {
                SpawnBosses();
            } else if (_eventCompleted && TimeForEvent())
            {
                StartEvent();
            }
            else
            {
                // Completed within the last day: the chest is shown already open and no bosses
                // spawn.
                chest.SetOpened();
            }
        }

        private void SpawnBosses()
        {
            for (int i = 0; i < snowmenPrefabs.Length; i++)
            {
                GameObject prefab = snowmenPrefabs[i];
                // spawnPoints is indexed in step with snowmenPrefabs, so it needs at least as many
                // entries; bosses already killed are not spawned again.
                if(!IsMobKilled(prefab)) 
                {
                    var boss = Instantiate(prefab);
                    boss.transform.position = spawnPoints[i].position;
                }
            }
        }

        public void RegisterMobDead(GameObject go)
        {
            SetMobKilled(go);
            // Only the death that completes the set saves the time and arms the chest.
            if (EventCompleted())
            {
                LastTimeCompleted = CurrentTimeMilis();
                OnCompleteEvent();
            }
        }

        private void ClearMobData()
        {
            for (int i = 0; i < snowmenPrefabs.Length; i++)
            {
                GameObject prefab = snowmenPrefabs[i];
                ClearMobData(prefab);
            }
        }

        public bool EventCompleted()
        {
            foreach (var prefab in snowmenPrefabs)
            {
                if (!IsMobKilled(prefab)) return false;
            }

            return true;
        }

        private bool TimeForEvent()
        {
            // With nothing saved, LastTimeCompleted is 0, so this returns true.
            return (CurrentTimeMilis() - LastTimeCompleted) > ONE_DAY_MILIS;
        }

        private long LastTimeCompleted
        {
            get
            {
                string timeString = RpgDataUtils.GetString("velnotia_snowevent_lasttime", "0");
                // Convert.ToInt64 throws FormatException if the stored string is not a number.
                return Convert.ToInt64(timeString);
            }
            set
            {
                RpgDataUtils.SetString("velnotia_snowevent_lasttime", value.ToString());
            }
        }


        private void SetMobKilled(GameObject g)
        {
            RpgDataUtils.SetInt(KeyForObj(g), 1);
        }

        private void ClearMobData(GameObject go)
        {
            RpgDataUtils.SetInt(KeyForObj(go), 0);
        }

        private bool IsMobKilled(GameObject go)
        {
            return RpgDataUtils.GetInt(KeyForObj(go), 0) == 1;
        }

        private string KeyForObj(GameObject o)
        {
            // The key depends on the name read from the Stats component, so objects with the same
            // name share one flag.
            string name = o.GetComponent<SimEngine.Stats>().name;
            return $"velnotia_mob_dead_{name}";
        }
        
        public void RewardXp()
        {
            RpgPlayerController.Instance.RPGSYS.IncXp(700);
        }

        public void RewardCoins()
        {
            RpgData.AddCoins(700);
        }
    }
}
