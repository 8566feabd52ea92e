/*
 * Lights up the quest button when a quest is done and clears it otherwise, through the static
 * instance I. QuestWindowUIController clears it when the window opens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class QuestNotificatorUIController : MonoBehaviour
    {
        public static QuestNotificatorUIController I;

        public Image OpenBtnImage;
        public Animator animator;

        private void Awake()
        {
            // A duplicate removes only this component and leaves its GameObject in place.
            if (I != null && I != this)
            {
                Destroy(this);
                return;
            }

            I = this;
        }

        public void HightLightDoneQuest(bool state)
        {
            if (state && OpenBtnImage.transform.parent.gameObject.activeSelf)
            {
                this.animator.enabled = true;
            }
            else
            {
                this.animator.enabled = false;
                this.animator.playbackTime = 0f;
                // The colour is reset to white so the image does not keep a tint left by the
                // animation.
                this.OpenBtnImage.color = Color.white;
            }
        }
    }
}
