/*
 * Loads the badge list asset once, from the Resources path in BadgesDataConstants, and exposes its
 * entries; calling the empty Init forces the load early.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BadgeConfig {
    private static readonly BadgesConfigDataHolder _data;

    static BadgeConfig() {
        _data = (BadgesConfigDataHolder)Resources.Load(BadgesDataConstants.PathToListInResources);
        if (_data == null) {
            Debug.LogError("Can't load player config");
        }
    }

    public static void Init() {
    }

    public static List<BadgeData> Data => _data.Data;
}
