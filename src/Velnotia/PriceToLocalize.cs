// Game's own link between a shop product and the label showing its store price.
using System;
using UnityEngine.UI;
using Velnotia.Config.IAP;

namespace Velnotia
{
    [Serializable]
    public class PriceToLocalize
    {
        public IAPKeys ProductKey;
        public Text PriceLabel;
    }
}
