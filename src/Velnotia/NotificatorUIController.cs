/*
 * Shows a one-off message when the player reaches a level that unlocks a feature. OnEnable
 * subscribes to the player's level-up event at the end of the frame and OnDisable unsubscribes.
 * Each level-up waits two seconds, then picks the message term for levels 3, 4, 5 or 7 and opens
 * the window; any other level shows nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{ 
    public class NotificatorUIController : AbstractUIConroller
    {
        public static NotificatorUIController I;

        /// <summary>
        /// Level numbers matched in OnLevel; they are not consecutive, so level 6 brings no
        /// message.
        /// </summary>
        public const int JUMP_LEVEL = 3;
        public const int SWIM_LEVEL = 4;
        public const int SPECIAL_ATTACK = 5;
        public const int MORE_THAN_ONE_CHILD = 7;

        public I2.Loc.Localize Description;

        public Button okBtn;

        void OnEnable()
        {
            StartCoroutine(Subscribe());
        }

        void OnDisable()
        {
            // OnDisable also runs for a component destroyed in Awake, when the player controller may
            // not exist yet, and at teardown after it is gone.
            if (RpgPlayerController.Instance != null && RpgPlayerController.Instance.RPGSYS.OnLevelUp != null)
            {
                RpgPlayerController.Instance.RPGSYS.OnLevelUp -= OnLevelUp;
            }
        }

        void Awake()
        {
            if (I != null && I != this)
            {
                Destroy(this);
                return;
            }
            I = this;
		}

        private void OnLevelUp(int level)
        {
            // The two-second wait is in scaled time, and several quick level-ups each run their
            // own wait and may open the window in turn.
            StartCoroutine(OnLevel(level, 2));
        }

        private IEnumerator OnLevel(int level, float delay)
        {
            yield return new WaitForSeconds(delay);

            switch (level)
            {
                case JUMP_LEVEL:
                    Description.SetTerm("JumpLevelOpenDescriptionKey");
                    Open();
                    break;

                case SWIM_LEVEL:
                    Description.SetTerm("SwimLevelOpenDescriptionKey");
                    Open();
                    break;

                case SPECIAL_ATTACK:
                    Description.SetTerm("AttackLevelOpenDescriptionKey");
                    Open();
                    break;
                
                case MORE_THAN_ONE_CHILD:
                    Description.SetTerm("ChildrenLevelOpenDescriptionKey");
                    Open();
                    break;
            }

        }

        IEnumerator Subscribe()
        {
            // The end-of-frame wait gives other objects the rest of this frame to set up; the next
            // line still needs the player controller and its RPGSYS to exist by then.
            yield return new WaitForEndOfFrame();

            RpgPlayerController.Instance.RPGSYS.OnLevelUp += OnLevelUp;
        }

    }
}
