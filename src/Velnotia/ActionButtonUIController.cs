/*
 * Controls the on-screen action buttons, making the jump and special-attack buttons usable once
 * the player's level reaches their thresholds. The level is applied once in Start and again on
 * each level-up event. It subscribes to that event after a short delay on enable. Close resets
 * both skill buttons before the base close runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class ActionButtonUIController : AbstractUIConroller
    {
        public const int JUMP_LEVEL = 3;
        public const int SPECIAL_ATTACK_LEVEL = 5;

        public static ActionButtonUIController Instance;

        public ManaSkillButton JumpBtn;
        public ManaSkillButton SpecialBtn;

        public GameObject RunButton;
        public GameObject AttackButton;

        private void OnEnable()
        {
            // Subscription waits 0.2 seconds, so a level-up inside that window does not reach
            // OnLevelUp.
            StartCoroutine(subscribeOnEvents(0.2f));
        }

        private System.Collections.IEnumerator subscribeOnEvents(float delay)
        {
            yield return new WaitForSeconds(delay);

            RpgPlayerController.Instance.RPGSYS.OnLevelUp += OnLevelUp;
        }

        private void OnDisable()
        {
            RpgPlayerController.Instance.RPGSYS.OnLevelUp -= OnLevelUp;
        }

        private void Awake()
        {
            // Keeps the first instance; a duplicate destroys only this component, not its
            // GameObject.
            if (Instance != null && Instance != this)
            {
                Debug.LogFormat("[{0}] : copy was deleted", name);
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        private void Start()
        {
            OnLevelUp(RpgPlayerController.Instance.RPGSYS.CurrentLevel);
        }

        public override void Close()
        {
            SpecialBtn.ResetImmediately();
            JumpBtn.ResetImmediately();
            base.Close();
        }

        public void InfoNoMana()
        {
            GeneralActions.Instance.InfoNoMana();
        }

        /// <summary>
        /// Example at level 4: jump is usable (4 &gt;= 3) and special is not (4 &lt; 5).
        /// </summary>
        private void OnLevelUp(int level)
        {
            if (JumpBtn != null)
            {
                JumpBtn.Btn.interactable = level >= JUMP_LEVEL;
            }
            if (SpecialBtn != null)
            {
                SpecialBtn.Btn.interactable = level >= SPECIAL_ATTACK_LEVEL;
            }
        }
    }
}
