using System;
using UnityEngine;
using Velnotia;

/// <summary>
/// Rules of the family's cubs over CubDatabase: a stat bar is the time left on its timer (hunger
/// 24 h, joy 12 h, health 12 h past the first of both to run out, so every timer fits the 24 h that
/// UITimer shows); feeding and play refill them, and care
/// given while the cub needs it (its bar not full) grows the cub until its
/// progress reaches 1.
/// </summary>
public static class CubSystem
{
    private const string CurrentCubKey = "velnotia_current_cub_id";
    private const long Hour = 60L * 60 * 1000;
    private const long HungerPeriod = 24 * Hour;
    private const long JoyPeriod = 12 * Hour;
    private const long HealthGrace = 12 * Hour;
    private const long HealthPeriod = JoyPeriod + HealthGrace;
    private const float FeedProgress = 0.025f;
    private const float PlayProgress = 0.05f;

    public static Action<CubData> OnCubAdded;
    public static Action OnCubReleased;
    public static Action<CubData, TimerType> OnCubStatUpdate;

    public static void Init()
    {
        CubDatabase.Load();
    }

    public static int CurrentCubId
    {
        get
        {
            var id = RpgDataUtils.GetInt(CurrentCubKey, -1);
            if (!CubDatabase.cubData.ContainsKey(id) && CubDatabase.cubIds.Count > 0)
            {
                id = CubDatabase.cubIds[0];
            }
            return id;
        }
        set { RpgDataUtils.SetInt(CurrentCubKey, value); }
    }

    public static int[] GetCubIds()
    {
        return CubDatabase.cubIds.ToArray();
    }

    public static CubData GetCubeById(int id)
    {
        CubData data;
        if (!CubDatabase.cubData.TryGetValue(id, out data))
        {
            return null;
        }
        UpdateLevels(data, TimelineUtils.CurrentTimeMilis());
        return data;
    }

    public static CubData AddCub(string cubName, bool isBoy)
    {
        var now = TimelineUtils.CurrentTimeMilis();
        var data = new CubData
        {
            id = CubDatabase.CubCounter,
            cubName = cubName,
            isBoy = isBoy,
            hungerTime = now + HungerPeriod / 2,
            joyTime = now + JoyPeriod / 2
        };
        CubDatabase.CubCounter = data.id + 1;
        UpdateHealTime(data);
        UpdateLevels(data, now);

        CubDatabase.cubIds.Add(data.id);
        CubDatabase.cubData[data.id] = data;
        CubDatabase.Save(data);
        CurrentCubId = data.id;

        if (OnCubAdded != null) OnCubAdded(data);
        return data;
    }

    public static void ReleaseCub(int id)
    {
        if (!CubDatabase.cubIds.Remove(id))
        {
            return;
        }
        CubDatabase.cubData.Remove(id);
        CubDatabase.Delete(id);
        RpgData.TotalCubsReleased++;

        if (OnCubReleased != null) OnCubReleased();
    }

    /// <summary>
    /// One piece of meat: a quarter of the hunger bar.
    /// </summary>
    public static void FeedCurrentCub()
    {
        var data = GetCubeById(CurrentCubId);
        if (data == null) return;

        var now = TimelineUtils.CurrentTimeMilis();
        var needed = data.hungerLevel < 0.99f;
        data.hungerTime = Math.Min(Math.Max(data.hungerTime, now) + HungerPeriod / 4, now + HungerPeriod);
        Grow(data, needed ? FeedProgress : 0f, now, TimerType.TIMER_HUNGER);
    }

    /// <summary>
    /// A finished play session fills the joy bar.
    /// </summary>
    public static void PlayWithCurrentCub()
    {
        var data = GetCubeById(CurrentCubId);
        if (data == null) return;

        var now = TimelineUtils.CurrentTimeMilis();
        var needed = data.joyLevel < 0.99f;
        data.joyTime = now + JoyPeriod;
        Grow(data, needed ? PlayProgress : 0f, now, TimerType.TIMER_JOY);
    }

    private static void Grow(CubData data, float delta, long now, TimerType type)
    {
        data.progress = data.progress + delta >= 0.999f ? 1f : data.progress + delta;
        UpdateHealTime(data);
        UpdateLevels(data, now);
        CubDatabase.Save(data);

        if (OnCubStatUpdate != null)
        {
            OnCubStatUpdate(data, type);
            OnCubStatUpdate(data, TimerType.TIMER_HEALTH);
            OnCubStatUpdate(data, TimerType.TIMER_GENERAL);
        }
    }

    private static void UpdateHealTime(CubData data)
    {
        data.healTime = Math.Min(data.hungerTime, data.joyTime) + HealthGrace;
    }

    private static void UpdateLevels(CubData data, long now)
    {
        data.hungerLevel = Mathf.Clamp01((float)(data.hungerTime - now) / HungerPeriod);
        data.joyLevel = Mathf.Clamp01((float)(data.joyTime - now) / JoyPeriod);
        data.health = Mathf.Clamp01((float)(data.healTime - now) / HealthPeriod);
    }
}
