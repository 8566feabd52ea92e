/*
 * Overwrites this object's Stats with remote values whose name matches _stats.name. On enable, it
 * pulls any result the loader already holds. While enabled, it also applies each OnStatsUpdated
 * broadcast, and the subscription is dropped in OnDisable.
 */
using Velnotia.SimEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[RequireComponent(typeof(Stats))]
public class StatUpdater : MonoBehaviour {
    private Stats _stats;
    private bool _isUpdated;

    void Awake () {
        _stats = GetComponent<Stats>();
    }
    
    void TryUpdateStats () {
        // Once values have been applied, later enables skip the pull, though broadcasts still
        // apply.
        if (_isUpdated) {
            return;
        }
        
        if (GoogleSheetDataLoader.I != null) {
            var result = GoogleSheetDataLoader.I.GetStats(_stats.name);
            if (result != null) {
                UpdateStatsFromRemote(result);
            } 
        }
    }

    private void OnEnable () {
        TryUpdateStats();
        GoogleSheetDataLoader.OnStatsUpdated += UpdateStatsFromRemote;
    }

    private void OnDisable () {
        GoogleSheetDataLoader.OnStatsUpdated -= UpdateStatsFromRemote;
    }

    void UpdateStatsFromRemote (GoogleSheetDataLoader.AnimalStats stats) {
        // Broadcasts for other names are ignored.
        if (stats.name == _stats.name) {
            _stats.attack = stats.attack;
            _stats.maxHealth = stats.health;
            _stats.hitDistance = stats.hitDistance;
            _stats.hitAngle = stats.hitAngle;
            _stats.senseDistance = stats.senseDistance;
            _stats.rewardXp = stats.rewardXp;
            _stats.rewardMana = stats.rewardMana;
            _stats.rewardHealth = stats.rewardHealth;
            _isUpdated = true;
        }
    }
}
