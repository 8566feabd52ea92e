/*
 * Fetches a CSV once at Start when a URL is set and fills a name-keyed table of AnimalStats,
 * matching its fields to header columns by reflection. Each parsed row is announced through
 * OnStatsUpdated, so listeners can apply stats that arrive after they started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using UnityLogger;

/// <summary>
/// Downloads the animals' balance sheet (CSV exported from a Google Sheet, one animal a row, a
/// header row naming the columns), keeps each row by name and announces it.
/// </summary>
public class GoogleSheetDataLoader : MonoBehaviour
{
    [Serializable]
    public class AnimalStats
    {
        public string name;
        public float attack;
        public int health;
        public float hitDistance;
        public float hitAngle;
        public float senseDistance;
        public int rewardXp;
        public int rewardMana;
        public int rewardHealth;
    }

    private static readonly ILog Log = LogManager.GetLogger("GoogleSheetDataLoader");

    public static GoogleSheetDataLoader I;
    public static Action<AnimalStats> OnStatsUpdated;

    public string sheetCsvUrl;

    private readonly Dictionary<string, AnimalStats> _stats = new Dictionary<string, AnimalStats>();

    private void Awake()
    {
        I = this;
    }

    private void Start()
    {
        if (!string.IsNullOrEmpty(sheetCsvUrl))
        {
            StartCoroutine(Load());
        }
    }

    public AnimalStats GetStats(string animalName)
    {
        AnimalStats stats;
        // Null for a null name, an unknown animal, or any lookup before the download has been
        // parsed.
        return animalName != null && _stats.TryGetValue(animalName, out stats) ? stats : null;
    }

    private IEnumerator Load()
    {
        var request = UnityWebRequest.Get(sheetCsvUrl);
        yield return request.SendWebRequest();

        // Only a network error is logged; otherwise the body is parsed as received.
        if (request.isNetworkError)
        {
            Log.Err("Can't load stats from " + sheetCsvUrl);
        }
        else
        {
            Parse(request.downloadHandler.text);
        }

        request.Dispose();
    }

    private void Parse(string csv)
    {
        // Carriage returns are dropped so Windows line endings split cleanly; the first line names
        // the columns.
        var lines = csv.Replace("\r", string.Empty).Split('\n');
        var header = new List<string>(lines[0].Split(','));
        var fields = typeof(AnimalStats).GetFields();

        for (int i = 1; i < lines.Length; i++)
        {
            var cells = lines[i].Split(',');
            // Rows with fewer cells than the header, such as a trailing empty line, and rows with
            // an empty first cell are skipped.
            if (cells.Length < header.Count || string.IsNullOrEmpty(cells[0]))
            {
                continue;
            }

            var stats = new AnimalStats();
            foreach (var field in fields)
            {
                // Columns are found by exact field name, so a header "hitDistance" fills
                // hitDistance, and fields without a column keep their defaults.
                var column = header.IndexOf(field.Name);
                if (column >= 0)
                {
                    // The invariant culture reads "1.5" as 1.5 on any device; a cell that does not
                    // convert, such as "abc" for health, throws and ends the parse.
                    field.SetValue(stats, Convert.ChangeType(cells[column].Trim(), field.FieldType, CultureInfo.InvariantCulture));
                }
            }

            // A later row with the same name replaces the earlier one.
            _stats[stats.name] = stats;
            if (OnStatsUpdated != null) OnStatsUpdated(stats);
        }
    }
}
