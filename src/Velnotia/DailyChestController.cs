/*
 * Controls the reward chest for the snow boss event and decides what the player sees on entering
 * its trigger. The chest gives a reward only when every boss is dead, it is not yet opened, and
 * SetEventCompleted was called during this run. SnowmanBossController calls SetEventCompleted when
 * the last boss dies, and it resets _isOpened when a new round begins.
 */
using System.Collections;
using UnityEngine;

namespace Velnotia
{
    public class DailyChestController : MonoBehaviour
    {
        public Animator animator;
        [HideInInspector]
        public bool _isOpened;
        private bool _eventCompletedNow;

        private void Awake()
        {
        }

        public void SetOpened()
        {
            _isOpened = true;
            animator.SetTrigger("HasOpened");
        }

        public void SetEventCompleted()
        {
            _eventCompletedNow = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!RpgUtils.IsPlayer(other.gameObject)) return;
            
            bool eventCompleted = SnowmanBossController.I.EventCompleted();
            
            if (!eventCompleted)
            {
                SnowmanBossController.I.ShowQuestInProgressWindow();
            }else if (!_isOpened && eventCompleted && _eventCompletedNow)
            {
                SetOpened();
                ShowGetRewardWindow();
                // Cleared so that entering the trigger again leads to the come-back window.
                _eventCompletedNow = false;
            } else
            {
                SnowmanBossController.I.ShowComeBackInWindow();
            }
        }

        private void ShowGetRewardWindow()
        {
            StartCoroutine(ShowRewardWindowCoroutine());
        }

        private IEnumerator ShowRewardWindowCoroutine()
        {
            yield return new WaitForSeconds(2f);
            SnowmanBossController.I.ShowRewardWindow();
        }

    }
}
