/*
 * Copies the AnimalDatabase's icons into the serialized Image slots by index on Awake, then
 * disables itself in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityLogger;

public class AnimalDatabaseIconLoader : MonoBehaviour
{
    [SerializeField]
    private Image[] _placeHolders;

    private static ILog Log;
    
    static AnimalDatabaseIconLoader()
    {
        // The static constructor creates the shared logger before any instance's Awake uses it.
        Log = LogManager.GetLogger("AnimalDatabaseIconLoader");
    }

    private void Awake()
    {
        AnimalDatabase database = FindObjectOfType<AnimalDatabase>();

        if (database == null)
        {
            Log.Err("Animal Database not found");
            return;
        }

        // Icons are matched by position, so a length mismatch aborts before any sprite is
        // assigned.
        if (_placeHolders.Length != database.AnimalIcons.Length)
        {
            Log.Err("Placeholder and anima count different");
            return;
        }

        for (int i = 0; i < _placeHolders.Length; i++)
        {
            _placeHolders[i].sprite = database.AnimalIcons[i];
        }
    }

    private void Start()
    {
        enabled = false;
    }
}
