/*
 * Keeps one current weapon from the configured list, with only its views shown. Awake hides every
 * weapon and enables the name saved in RpgData, or "Default" if none is saved; the SetAndSave
 * methods also write the chosen name back.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {
    public Weapon[] weapons;

    public Weapon CurrentWeapon { get; set; }

    private void Awake () {
        DisableAllWeapons();
        var name = RpgData.CurrentWeaponName;
        if (string.IsNullOrEmpty(name)) {
            name = "Default";
        }
        EnableWeaponByName(name);
    }

    public void DisableAllWeapons () {
        foreach (var w in weapons) {
            w.DisableWeapon();
        }

        CurrentWeapon = null;
    }

    public void SetCurrentWeapon (Weapon w) {
        if (w == null) {
            // A null weapon only clears CurrentWeapon; no views are touched.
            CurrentWeapon = null;
            return;
        }

        if (CurrentWeapon != null) {
            CurrentWeapon.DisableWeapon();
        }

        CurrentWeapon = w;
        w.EnableWeapon();
    }

    public void SetAndSaveWeapon (Weapon w) {
        SetCurrentWeapon(w);
        RpgData.CurrentWeaponName = w.name;
    }

    public void SetAndSaveWeaponByName (string name) {
        foreach (var w in weapons) {
            // Each match is applied in turn, so the last duplicate name wins; an unknown name
            // changes and saves nothing.
            if (w.name == name) {
                SetCurrentWeapon(w);
                RpgData.CurrentWeaponName = name;
            }
        }
    }

    public void EnableWeaponByName (string name) {
        foreach (var w in weapons) {
            if (w.name == name) {
                SetCurrentWeapon(w);
            }
        }
    }

    public Weapon GetWeaponByName(string name){
        foreach(var w in weapons){
            if(w.name == name){
                return w;
            }
        }
        return null;
    }

    public void EnableWeaponByIndex (int index) {
        // An out-of-range index throws IndexOutOfRangeException.
        SetCurrentWeapon(weapons[index]);
    }
}
