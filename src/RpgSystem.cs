/*
 * Per-object leveling and stat points, stored in ObscuredPrefs under keys that end with this
 * GameObject's ObjectId, so each object's progress persists separately. Awake reads the id, and
 * Init caches MaxLevel and the current level's MaxXp. IncXp adds scaled XP and levels up
 * repeatedly; each level carries the surplus over and grants ptsPerLevel free points. The three
 * Inc*Pts methods spend those points one at a time, and changes are reported through onXpChanged,
 * onStatsChanged and OnLevelUp.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Velnotia;

public class RpgSystem : MonoBehaviour
{
    /// <summary>
    /// Entry n-1 is the XP needed to pass level n, and levels past the end reuse the last entry.
    /// With {100, 200}, level 1 needs 100 and every later level needs 200.
    /// </summary>
    public int[] xpPerLevel;

    private bool _isRunning;
    public Action OnRunningStateChanged;

    public bool _isShieldActive = false;

    public Action<int> OnLevelUp;
    public Action onXpChanged;
    public Action onStatsChanged;

    public bool IsRunning {
        get {
            return _isRunning;
        }
        set {
            _isRunning = value;
            if (OnRunningStateChanged != null)
                OnRunningStateChanged();
        }
    }

    public bool IsShieldActive
    {
        get {
            return _isShieldActive;
        }
        set {
            _isShieldActive = value;
        }
    }

    public ObscuredInt MaxXp { get; private set; }

    public ObscuredInt MaxLevel { get; private set; }

    private string _id;

    public int ptsPerLevel = 1;
    public bool isLevelsEndless = true;

    void Awake()
    {
        // Every prefs key appends this id, so ObjectId must be on the same GameObject, and the id
        // must be read before any stat is touched.
        _id = GetComponent<ObjectId>().Id;
        Init();
    }

    void OnStatsCahnged()
    {
        if (onStatsChanged != null)
            onStatsChanged();
    }

    public void Init()
    {
        MaxLevel = xpPerLevel.Length;
        MaxXp = XpForCurrentLevel();
    }

    public void IncXp (int amount) {
        TotalXp += RpgData.MultyplierCoinsAndExperience * amount;  // as total not need to save
        CurrentXp += RpgData.MultyplierCoinsAndExperience * amount;
        // The comparison is strict, so XP exactly equal to MaxXp does not level up. At the level
        // cap with finite levels, LevelUp clamps XP to MaxXp, which ends the loop. A MaxXp of 0
        // (an empty table) raises no level.
        while (CurrentXp > MaxXp && MaxXp > 0) {
            LevelUp();
        }

        // Listeners already got a call from the CurrentXp assignment above, so one IncXp call
        // notifies them at least twice.
        if (onXpChanged != null)
            onXpChanged();
    }

    /// <summary>
    /// Fraction of the current level completed: 50 of 200 gives 0.25. With a MaxXp of 0, the float
    /// division yields infinity or NaN.
    /// </summary>
    public float GetXpPercents() {
        return (float)CurrentXp / (float)MaxXp;
    }

    void LevelUp() {
        if (CurrentXp <= MaxXp) {
            return;
        }
        if (!isLevelsEndless) {
            if (CurrentLevel < MaxLevel) {
                increaseLevel();
            } else {
                CurrentXp = MaxXp;
            }
        } else {
            increaseLevel();
        }

        // The milestone missions are raised on every level-up until RpgData marks them reached;
        // this code does not compare the level with 50 or 100.
        if (RpgData.OnMissionStatsChanged != null) {
            if (!RpgData.IsAlreadyReached50Lvl) {
                RpgData.OnMissionStatsChanged(MissionType.REACHED_50);
            }

            if (!RpgData.IsAlreadyReached100Lvl) {
                RpgData.OnMissionStatsChanged(MissionType.REACHED_100);
            }
        }
        
        AnalyticsController.SetUserLevel(CurrentLevel);
    }

    /// <summary>
    /// Order matters: the surplus is computed with the old threshold before MaxXp is refreshed for
    /// the new level. With {100, 200}, level 1 at 130 XP becomes level 2 at 30 XP, with MaxXp 200
    /// and one more free point.
    /// </summary>
    void increaseLevel() {
        CurrentLevel += 1;
        CurrentXp -= MaxXp;
        MaxXp = XpForCurrentLevel();
        FreePts += ptsPerLevel;
        if (OnLevelUp != null)
            OnLevelUp(CurrentLevel);
        if (PlayerBarUIController.Instance != null)
            PlayerBarUIController.Instance.TurnLevelUpHighlight(true);
    }

    /// <summary>
    /// Maps level n to xpPerLevel[n - 1], clamped to the last entry. With {100, 200, 300}, level 3
    /// and level 5 both need 300, and an empty table gives 0.
    /// </summary>
    int XpForCurrentLevel()
    {
        if (xpPerLevel.Length == 0)
            return 0;

        int maxXp = 0;
        if (xpPerLevel.Length <= CurrentLevel) {
            maxXp = xpPerLevel[xpPerLevel.Length - 1];
        } else {
            maxXp = xpPerLevel[CurrentLevel - 1];
        }

        return maxXp;
    }

    public void IncHealthPts () {
        if (FreePts > 0) {
            HealthPts += 1;
            FreePts -= 1;
        }
    }

    public void IncManaPts () {
        if (FreePts > 0) {
            ManaPts += 1;
            FreePts -= 1;
        }
    }

    public void IncAttackPts () {
        if (FreePts > 0) {
            AttackPts += 1;
            FreePts -= 1;
        }
    }

    /// <summary>
    /// Each stat property reads or writes ObscuredPrefs on every access, under a fixed prefix plus
    /// _id. An unsaved key reads as 0.
    /// </summary>
    public int TotalXp {
        get {
            return ObscuredPrefs.GetInt("velnotia_rpgsys_total_xpforobj_" + _id);
        }
        private set {
            ObscuredPrefs.SetInt("velnotia_rpgsys_total_xpforobj_" + _id, value);
        }
    }

    public int CurrentXp {
        get {
            return ObscuredPrefs.GetInt("velnotia_rpgsys_xpforobj_" + _id);
        }
        private set {
            ObscuredPrefs.SetInt("velnotia_rpgsys_xpforobj_" + _id, value);
            if (onXpChanged != null)
                onXpChanged();
        }
    }

    public int CurrentLevel {
        get {
            // An unsaved level reads as 1, which keeps the index level - 1 in XpForCurrentLevel at
            // 0 or above.
            return ObscuredPrefs.GetInt("velnotia_rpgsys_lvlforobj_" + _id, 1);
        }
        private set {
            ObscuredPrefs.SetInt("velnotia_rpgsys_lvlforobj_" + _id, value);
        }
    }
    public int HealthPts {
        get {
            return ObscuredPrefs.GetInt("velnotia_rpgsys_healthforobj_" + _id);
        }
        set {
            ObscuredPrefs.SetInt("velnotia_rpgsys_healthforobj_" + _id, value);
            OnStatsCahnged();
        }
    }

    /// <summary>
    /// -1 means not loaded yet. The first read fetches the saved value and caches it, and the
    /// setter updates both the prefs and the cache.
    /// </summary>
    ObscuredInt _manaPts = -1;
    public int ManaPts {
        get {
            if(_manaPts < 0 ) {
                _manaPts = ObscuredPrefs.GetInt("mxMn" + _id);
            }
            return _manaPts;
        }
        set {
            ObscuredPrefs.SetInt("mxMn" + _id, value);
            _manaPts = value;
            OnStatsCahnged();
        }
    }

    public int AttackPts {
        get {
            return ObscuredPrefs.GetInt("velnotia_rpgsys_attackforobj_" + _id);
        }
        set {
            ObscuredPrefs.SetInt("velnotia_rpgsys_attackforobj_" + _id, value);
            OnStatsCahnged();
        }
    }

    public int FreePts {
        get {
            return ObscuredPrefs.GetInt("velnotia_rpgsys_freeptsforobj_" + _id);
        }
        private set {
            ObscuredPrefs.SetInt("velnotia_rpgsys_freeptsforobj_" + _id, value);
            OnStatsCahnged();
        }
    }
}
