/*
 * Player health component whose maximum is 120 plus the RpgSystem's health points times
 * PlayerConfig.HealthPerPoint; it registers itself in PlayerController while alive.
 */
using Velnotia.SimEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayerLiveSystem : LiveSystem
{
    bool _registered;
    RpgSystem _rpgSys;

    ObscuredInt _playerBaseHealth = 120;

    int _id;

    public override ObscuredInt GetMaxHealth () {
        if(_rpgSys == null){
            _rpgSys = GetComponent<RpgSystem>();
        }

        int val = _playerBaseHealth + _rpgSys.HealthPts * PlayerConfig.HealthPerPoint;
        return val;
    }

    public override void Awake(){
        base.Awake();
        // The id is kept so OnDestroy removes the same key Awake added.
        _id = Id;
        Assets.Scripts.PlayerController.RegisterPlayer(_id, this);
    }

    public override void OnDestroy () {
        base.OnDestroy();
        Assets.Scripts.PlayerController.UnregisterPlayer(_id, this);
    }
}
