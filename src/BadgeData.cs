/*
 * One badge: its mission type, text keys, image, and the experience and coin reward.
 */
using System;
using I2.Loc;
using UnityEngine;

[Serializable]
public class BadgeData {
    //Id in RpgData.MissionStatus
    public MissionType type;
    public string titleKey;
    public String descriptionKey;

    public Sprite image;

    [Header("Reward")]
    public int experiance;
    public int coins;
}
