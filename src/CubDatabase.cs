/*
 * Mirrors the saved cub records into cubIds and cubData and writes them back key by key. Each cub
 * field has its own key, built from the prefix, the id, an underscore and the field name, and one
 * more key holds the ids joined by semicolons. CubSystem changes the two collections itself and
 * then calls Save or Delete.
 */
using System.Collections.Generic;
using Velnotia;

/// <summary>
/// The family's cubs, loaded from and saved to RpgDataUtils. CubCounter counts every cub ever added
/// and gives the next id.
/// </summary>
public static class CubDatabase
{
    private const string IdsKey = "velnotia_cubs_ids";
    private const string CounterKey = "velnotia_cubs_counter";
    private const string CubPrefix = "velnotia_cub_";

    public static List<int> cubIds = new List<int>();
    public static Dictionary<int, CubData> cubData = new Dictionary<int, CubData>();

    /// <summary>
    /// Runs before the class is first used, so callers never see empty collections before the save
    /// has been read.
    /// </summary>
    static CubDatabase()
    {
        Load();
    }

    /// <summary>
    /// The counter is stored apart from the id list and nothing here lowers it, so a released cub's
    /// id is not handed out again: with the counter at 3, AddCub takes id 3 and stores 4.
    /// </summary>
    public static int CubCounter
    {
        get { return RpgDataUtils.GetInt(CounterKey); }
        set { RpgDataUtils.SetInt(CounterKey, value); }
    }

    public static void Load()
    {
        // Clearing first lets Load run again, as CubSystem.Init does, without duplicating ids.
        cubIds.Clear();
        cubData.Clear();
        // A stored list "0;2;5" yields ids 0, 2 and 5, and cub 2's name is read from
        // velnotia_cub_2_name; a non-numeric entry makes int.Parse throw.
        foreach (var s in RpgDataUtils.GetString(IdsKey).Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            int id = int.Parse(s);
            var key = CubPrefix + id + "_";
            cubIds.Add(id);
            // Only the stored fields are set, so the levels stay 0 until CubSystem.GetCubeById
            // derives them from the timers; a missing timer reads as "0".
            cubData[id] = new CubData
            {
                id = id,
                cubName = RpgDataUtils.GetString(key + "name"),
                isBoy = RpgDataUtils.GetInt(key + "is_boy") == 1,
                progress = RpgDataUtils.GetFloat(key + "progress"),
                hungerTime = long.Parse(RpgDataUtils.GetString(key + "hunger_time", "0")),
                joyTime = long.Parse(RpgDataUtils.GetString(key + "joy_time", "0")),
                healTime = long.Parse(RpgDataUtils.GetString(key + "heal_time", "0"))
            };
        }
    }

    public static void Save(CubData data)
    {
        var key = CubPrefix + data.id + "_";
        RpgDataUtils.SetString(key + "name", data.cubName);
        RpgDataUtils.SetInt(key + "is_boy", data.isBoy ? 1 : 0);
        RpgDataUtils.SetFloat(key + "progress", data.progress);
        RpgDataUtils.SetString(key + "hunger_time", data.hungerTime.ToString());
        RpgDataUtils.SetString(key + "joy_time", data.joyTime.ToString());
        RpgDataUtils.SetString(key + "heal_time", data.healTime.ToString());
        SaveIds();
    }

    public static void Delete(int id)
    {
        var key = CubPrefix + id + "_";
        foreach (var field in new[] { "name", "is_boy", "progress", "hunger_time", "joy_time", "heal_time" })
        {
            RpgDataUtils.DeleteKey(key + field);
        }
        // SaveIds writes cubIds as it stands, so the id must already be out of the list, as
        // CubSystem.ReleaseCub arranges before calling.
        SaveIds();
    }

    private static void SaveIds()
    {
        RpgDataUtils.SetString(IdsKey, string.Join(";", cubIds));
    }
}
