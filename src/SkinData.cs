/*
 * One skin: name key, id, price, two materials and a preview sprite.
 */
using System;
using UnityEngine;
using I2.Loc;
using UnityEngine.Rendering;

[Serializable]
public class SkinData {
    public string SkinNameKey;

    public int skinId;
    public int price;
    public Material materialUnlited;
    public Material materialReal;
    public Sprite Image;
}
