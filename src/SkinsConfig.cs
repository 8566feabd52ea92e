/*
 * Loads the skin list asset once from the Resources path in SkinDataConstants and exposes its
 * skins and the selected-button sprite; the empty Init forces the load.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SkinsConfig {
    private static readonly SkinsConfigDataHolder _data;

    static SkinsConfig() {
        _data = (SkinsConfigDataHolder)Resources.Load(SkinDataConstants.PathToListInResources);
        if (_data == null) {
            Debug.LogError("Can't load player config");
        }
    }

    public static void Init() {
    }
    public static List<SkinData> SkinsData => _data.SkinsData;

    public static Sprite SelectedUIBtn => _data.SelectedUIBtn;
}
