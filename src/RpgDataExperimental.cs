/*
 * Holds persisted player values as static typed storage properties, each bound to a string key and
 * some to a default used when nothing is saved: coins, season pass, meat counts, name, audio and
 * camera settings and a cub price. Reads and writes go through these property objects.
 */
using Assets.Scripts.Storage.Properties;

public static class RpgDataExperimental
{
    public static readonly IntStorageProperty CoinsAmount = new IntStorageProperty("velnotia_playercoins");
    public static readonly BoolStorageProperty PurchasedSeasonPass = new BoolStorageProperty("velnotia_seasonPass");

    public static readonly IntStorageProperty MeatCount = new IntStorageProperty("velnotia_meatcount");
    /// <summary>
    /// Unlike most keys here, this one has no "velnotia_" prefix and starts at 15 when nothing is
    /// saved yet.
    /// </summary>
    public static readonly IntStorageProperty MeaetCountMax = new IntStorageProperty("MeatCountMax", 15);

    public static readonly StringStorageProperty PlayerName = new StringStorageProperty("velnotia_player_name");
    
    /// <summary>
    /// Sound and music levels start at half volume and turn sensitivity at 1 when no value is
    /// saved.
    /// </summary>
    public static readonly FloatStorageProperty SoundLevel = new FloatStorageProperty("velnotia_sound_level", .5f);
    public static readonly FloatStorageProperty MusicLevel = new FloatStorageProperty("velnotia_music_level", .5f);
    public static readonly BoolStorageProperty IsCameraFixed = new BoolStorageProperty("velnotia_is_camera_fixed");
    public static readonly FloatStorageProperty TurnSensitivity = new FloatStorageProperty("velnotia_turn_sensitivity", 1f);

    public static readonly IntStorageProperty PriceForCub = new IntStorageProperty("PriceForCub", 500);
}
