/*
 * A window of one-time coin bonuses, each tied to an external link. Open hides items whose bonus
 * is already recorded in RpgData. Clicking an item records and tracks it, opens its link, hides it
 * and grants its coins after a short delay, then closes the window once no items remain. Every
 * Close raises a persisted counter, and callers check IsUserAnnoyed and ExtraCoinsItemsAvailable
 * before opening the window again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Velnotia
{
    public class ExtraCoinsUIController : AbstractUIConroller
    {
        public enum BonusType
        {
            Cheetah, Cougar, VK, Facebook
        }

        public static ExtraCoinsUIController Instance;

        [SerializeField]
        private List<ExtraCoinsItem> _extraCoinsItems;
        /// <summary>
        /// After five closes IsUserAnnoyed returns true, for example on the fifth close the counter
        /// reads 5 and 5 &gt;= 5.
        /// </summary>
        private const int MAX_TIMES_SHOW = 5;

        /// <summary>
        /// Counts closes, not opens, and is persisted under a fixed key, so every read and write
        /// goes through RpgDataUtils and the count carries over between sessions.
        /// </summary>
        private int _timesWindowShowed
        {
            get { return RpgDataUtils.GetInt("velnotia_extra_window_showed"); }
            set { RpgDataUtils.SetInt("velnotia_extra_window_showed", value); }
        }

        public bool IsOpen()
        {
            return Root.activeSelf;
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Shows only the bonuses not yet claimed, then opens the window as the base does.
        /// </summary>
        public override void Open()
        {
            ShowExtraCoinsItems();
            base.Open();
        }

        private void ShowExtraCoinsItems()
        {
            foreach (var item in _extraCoinsItems)
            {
                SetItemState(item);
            }
        }

        /// <summary>
        /// An item is active exactly when its bonus has not been received.
        /// </summary>
        private void SetItemState(ExtraCoinsItem item)
        {
            if (IsBonusReceived(item.BonusType))
            {
                item.gameObject.SetActive(false);
            }
            else
            {
                item.gameObject.SetActive(true);
            }
        }

        public bool IsUserAnnoyed()
        {
            return _timesWindowShowed >= MAX_TIMES_SHOW;
        }

        /// <summary>
        /// Returns true at the first unclaimed item; an empty list or a fully claimed one gives
        /// false.
        /// </summary>
        public bool ExtraCoinsItemsAvailable()
        {
            foreach (var item in _extraCoinsItems)
            {
                if (!IsBonusReceived(item.BonusType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A value outside the four named cases counts as not received.
        /// </summary>
        private bool IsBonusReceived(BonusType bonusType)
        {
            switch (bonusType)
            {
                case BonusType.Cheetah:
                    return RpgData.ReceivedExtraCoinsCheetah;
                case BonusType.Facebook:
                    return RpgData.ReceivedExtraCoinsFB;
                case BonusType.VK:
                    return RpgData.ReceivedExtraCoinsVK;
                case BonusType.Cougar:
                    return RpgData.ReceivedExtraCoinsCougar;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The bonus is recorded before the link opens and the item is hidden at once, so the same
        /// item cannot be claimed twice from this window.
        /// </summary>
        public void ItemClicked(ExtraCoinsItem item)
        {
            SaveActionDone(item.BonusType);

            Redirect(item.BonusType);

            item.gameObject.SetActive(false);

            // The coins arrive 1.2 seconds later through the coroutine, which is started before
            // any Close below.
            StartCoroutine(GiveReward(item.CoinsAmount));

            // Claiming the last item closes the window, which also raises the show counter.
            if (!ExtraCoinsItemsAvailable())
            {
                Close();
            }
        }

        public override void Close()
        {
            // The counter rises on every close, including the automatic one after the last claim.
            base.Close();

            _timesWindowShowed++;
        }

        /// <summary>
        /// Sets the persisted flag that IsBonusReceived reads and sends the matching analytics
        /// event; an unmatched type does nothing.
        /// </summary>
        void SaveActionDone(BonusType type)
        {
            switch (type)
            {
                case BonusType.Cheetah:
                    RpgData.ReceivedExtraCoinsCheetah = true;
                    AnalyticsController.ExtraCoinsCheetah();
                    break;
                case BonusType.Facebook:
                    RpgData.ReceivedExtraCoinsFB = true;
                    AnalyticsController.ExtraCoinsFB();
                    break;
                case BonusType.VK:
                    RpgData.ReceivedExtraCoinsVK = true;
                    AnalyticsController.ExtraCoinsVK();
                    break;
                case BonusType.Cougar:
                    RpgData.ReceivedExtraCoinsCougar = true;
                    AnalyticsController.ExtraCoinsCougar();
                    break;
            }
        }

        IEnumerator GiveReward(int money)
        {
            // WaitForSeconds counts scaled time, so with a time scale of zero the payout waits
            // until time runs again.
            yield return new WaitForSeconds(1.2f);

            RpgData.AddCoins(money);
            InfoAboutReceiveMoney.Instance.ShowNotificationRealMoney(money);
        }

        /// <summary>
        /// Each bonus type opens its own link; an unmatched type opens nothing.
        /// </summary>
        private void Redirect(BonusType type)
        {
            if (type == BonusType.Cheetah)
            {
                ExternalLinkOpener.OpenCheetah();
            }
            else if (type == BonusType.Facebook)
            {
                ExternalLinkOpener.OpenFacebook();
            }
            else if (type == BonusType.VK)
            {
                ExternalLinkOpener.OpenVK();
            }
            else if (type == BonusType.Cougar)
            {
                ExternalLinkOpener.OpenCougar();
            }
        }
    }
}
