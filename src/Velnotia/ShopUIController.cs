/*
 * Backs the shop window, and each purchase method forwards straight to the Purchaser singleton.
 * Opening the window fills the configured price labels with store-localized prices once the
 * purchaser is initialized. Awake publishes the component through the static Instance field, which
 * WheelController uses to open the shop.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Velnotia
{
    public class ShopUIController : AbstractUIConroller
    {
        public static ShopUIController Instance;
        public Animator ScrollViewAnimator;
        public GameObject BottomDescription;
        public GameObject Doubler;

        [SerializeField] private List<PriceToLocalize> _pricesToLocalize;

        /// <summary>
        /// Set after the first localization pass so later opens skip the lookup. It stays false
        /// while the purchaser is not ready, so a later open tries again.
        /// </summary>
        private bool _isPricesLocalized;


        private void Awake()
        {
            Instance = this;
        }

        public override void Open()
        {
            ScrollViewAnimator.enabled = true;

            if (!_isPricesLocalized && Purchaser.Instance.IsInitialized())
            {
                SetLocalizedPrices();
                _isPricesLocalized = true;
            }

            base.Open();
        }

        public void RestorePurchases()
        {
            Purchaser.Instance.RestorePurchases();
        }

        private void SetLocalizedPrices()
        {
            foreach (PriceToLocalize loc in _pricesToLocalize)
            {
                ProductMetadata metaData = Purchaser.Instance.GetProductMetaData(loc.ProductKey);

                // A product with no metadata keeps whatever label text it already had.
                if (metaData != null)
                {
                    loc.PriceLabel.text = metaData.localizedPriceString;
                }
            }
        }

        public void FreeCoins()
        {
            Purchaser.Instance.FreeCoins();
        }

        public void ThreeThousand()
        {
            Purchaser.Instance.ThreeThousand();
        }

        public void ThirtyThousand()
        {
            Purchaser.Instance.ThirtyThousand();
        }

        public void ThirtyFiveThousand()
        {
            Purchaser.Instance.ThirtyFiveThousand();
        }

        public void EightyFiveThousand()
        {
            Purchaser.Instance.EightyFiveThousand();
        }

        public void TwoHandredThousands()
        {
            Purchaser.Instance.TwoHandredThousands();
        }

        public void BuyDoubler()
        {
            Purchaser.Instance.BuyDoubler();
        }
    }
}
