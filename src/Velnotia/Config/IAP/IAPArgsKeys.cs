/*
 * Serializable shapes for purchasable items. Each item pairs a store key and product type with a
 * reward amount and an optional list of integer key-value arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velnotia.Config.IAP
{
    [Serializable]
    public class KeyValue {
        public IAPArgsKeys Key;
        public int Value;
    }

    [Serializable]
    public class IAPItem {
        public IAPKeys Sku;
        public int Reward;
        public UnityEngine.Purchasing.ProductType ProductType;

        [Tooltip("Additional args for non-consumable")]
        public List<KeyValue> args;
    }
}
