/*
 * Opens and closes the quest window by showing or hiding the ShowableWindow on Root and swapping
 * the show and close buttons. Opening also turns off the done-quest highlight.
 */
using UnityEngine.UI;

namespace Velnotia
{
    public class QuestWindowUIController : AbstractUIConroller
    {
        public static QuestWindowUIController Instance;

        public Button ShowBtn;
        public Button CloseBtn;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The base Open is not called, and neither is the base Close in Close; visibility is set
        /// only through ShowableWindow.
        /// </summary>
        public override void Open()
        {
            GlobalAudioManager.PlaySound("click");

            Root.GetComponent<ShowableWindow>().ShowWindow();
            
            ShowBtn.gameObject.SetActive(false);
            CloseBtn.gameObject.SetActive(true);

            if (QuestNotificatorUIController.I != null)
                QuestNotificatorUIController.I.HightLightDoneQuest(false);
        }

        public override void Close()
        {
            GlobalAudioManager.PlaySound("click");

            Root.GetComponent<ShowableWindow>().HideWindow();

            ShowBtn.gameObject.SetActive(true);
            CloseBtn.gameObject.SetActive(false);
        }
    }
}
