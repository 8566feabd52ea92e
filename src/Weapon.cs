/*
 * Serializable weapon stats plus scene objects that are all shown or hidden together when the
 * weapon is enabled or disabled.
 */
using System;
using UnityEngine;
[Serializable]
public class Weapon {
    public string name;

    public int attack;

    public int critChance;

    public float attackSpeed;

    [Header("Any view elements connected to weapon (like aura etc)")]
    public GameObject[] weaponViews;

    public void EnableWeapon () {
        foreach (var w in weaponViews) {
            w.SetActive(true);
        }
    }

    public void DisableWeapon () {
        foreach (var w in weaponViews) {
            w.SetActive(false);
        }
    }
}
