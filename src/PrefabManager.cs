/*
 * Loads the prefab list asset from Resources/Config/PrefabList once and exposes each prefab
 * through a property. Init creates and destroys one copy of every listed prefab, so each prefab is
 * instantiated once before later use.
 */
using UnityEngine;

public static class PrefabManager
{
    private static PrefabDataHolder _data;

    static PrefabManager()
    {
        _data = (PrefabDataHolder) Resources.Load("Config/PrefabList");
        if (_data == null)
        {
            Debug.LogError("Can't load game config");
        }
    }

    public static void Init()
    {
        CheckPref(StealthAttackLabel);
        CheckPref(DamageLabel);
        CheckPref(StatsLabel);
        CheckPref(PouncedAttackLabel);
        CheckPref(DummySign);

        CheckPref(LevelUp);

        CheckPref(EatPreyTrigger);
    }

    //Trying to prevent leak when search it at round
    private static void CheckPref(GameObject pref) {
        // Object.Destroy is deferred until after the current frame's update, so the copy stays in
        // the scene for the rest of this frame. A null prefab makes Instantiate throw.
        var goPref = GameObject.Instantiate(pref);
        GameObject.Destroy(goPref);
    }

    public static GameObject StealthAttackLabel => _data.StealthAttackLabel;

    public static GameObject DamageLabel => _data.DamageLabel;

    public static GameObject StatsLabel => _data.StatsLabel;
    public static GameObject PouncedAttackLabel => _data.PouncedAttackLabel;
    public static GameObject DummySign => _data.DummySign;

    public static GameObject LevelUp => _data.LevelUp;

    public static GameObject EatPreyTrigger => _data.EatPreyTrigger;
}
