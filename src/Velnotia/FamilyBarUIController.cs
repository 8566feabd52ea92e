/*
 * Family bar that slides through a ShowableWindow on Root instead of toggling Root, and swaps the
 * Show and Close buttons and the scrollable list. The breed button sends the player to one of
 * three windows, depending on whether a mate was found, the player level and how many cubs were
 * raised.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class FamilyBarUIController : AbstractUIConroller
    {
        public static FamilyBarUIController Instance;

        public Button ShowBtn;
        public Button CloseBtn;
        public GameObject Scrollable;

        void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            GlobalAudioManager.PlaySound("click");
            Root.GetComponent<ShowableWindow>().ShowWindow();
            Scrollable.SetActive(true);
            ShowBtn.gameObject.SetActive(false);
            CloseBtn.gameObject.SetActive(true);
        }

        public override void Close()
        {
            GlobalAudioManager.PlaySound("click");
            Root.GetComponent<ShowableWindow>().HideWindow();
            Scrollable.SetActive(false);
            ShowBtn.gameObject.SetActive(true);
            CloseBtn.gameObject.SetActive(false);
        }


        public void OnBreedBtnAction()
        {
            if (RpgData.FindMate)
            {
                // The cub purchase opens if the level reaches the configured MinSecondChildLevel
                // or no cub has been raised yet. For example, with TotalCubsRised at 0 it opens at
                // any level; with one cub raised below that level, ChildrenCountUIController opens
                // instead.
                if (RpgPlayerController.Instance.RPGSYS.CurrentLevel >= Velnotia.Config.GameConfig.MinSecondChildLevel || RpgData.TotalCubsRised == 0)
                {
                    BuyCubParentController.I.Open();
                }
                else
                {
                    ChildrenCountUIController.I.Open();
                }
            }
            else
            {
                // If the scene has no find-mate window, the button does nothing.
                if (FindMateFirstUIController.I != null)
                {
                    FindMateFirstUIController.I.Open();
                }
            }
        }

    }
}
