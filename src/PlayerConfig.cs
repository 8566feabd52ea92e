/*
 * Reads player tuning values from the Resources asset Config/PlayerConfig, which the static
 * constructor loads once. Each property reads the loaded asset's field on every access, so changes
 * to that asset are seen at once.
 */
using UnityEngine;

public static class PlayerConfig
{
    private static PlayerConfigDataHolder _data;

    static PlayerConfig()
    {
        _data = (PlayerConfigDataHolder)Resources.Load("Config/PlayerConfig");
        if(_data == null)
        {
            Debug.LogError("Can't load player config");
        }
    }

    /// <summary>
    /// Has no body, but calling it runs the static constructor first, so the asset loads at a
    /// chosen moment. If that load failed, every property below throws a NullReferenceException
    /// when read.
    /// </summary>
    public static void Init()
    {

    }

    public static float HealthRestoreSpeed
    {
        get { return _data.HealthRestoreSpeed;}
    }

    public static float EnergyRestoreSpeed
    {
        get { return _data.EnergyRestoreSpeed;}
    }

    public static float RunDecreaseEnergySpeed
    {
        get { return _data.RunDecreaseEnergySpeed;}
    }

    public static int HealthPerPoint
    {
        get { return _data.HealthPerPoint;}
    }
    
    public static int EnergyPerPoint
    {
        get { return _data.EnergyPerPoint;}
    }
    
    public static int AttackPerPoint
    {
        get { return _data.AttackPerPoint;}
    }
    
    public static int MaxEnergy
    {
        get { return _data.MaxEnergy;}
    }
    
    public static float StealthAttackAngle
    {
        get { return _data.StealthAttackAngle;}
    }

    public static int MasterCheeAttackInc
    {
        get { return _data.MasterCheeAttackInc;}
    }

    public static float RestoreStatsDelay {
        get { return _data.RestoreStatsDelay; }
    }
}
