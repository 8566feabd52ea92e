/*
 * Asset holding the skin entries and a selected-button sprite, read through SkinsConfig.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "SkinDataList", menuName = "Scriptables/Skins", order = 3)]
public class SkinsConfigDataHolder : ScriptableObject {
    public Sprite SelectedUIBtn;
    public List<SkinData> SkinsData;
}
