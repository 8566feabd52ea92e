/*
 * Asset holding the badge entries that BadgeConfig loads and returns unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "BadgeDataList", menuName = "Scriptables/Badges", order = 3)]
public class BadgesConfigDataHolder : ScriptableObject {
    public  List<BadgeData> Data;
}
