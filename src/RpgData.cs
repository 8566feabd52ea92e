/*
 * Static store for player progress and settings. Each property reads and writes a "velnotia_" key
 * through Velnotia.RpgDataUtils, and most setters then raise a matching static Action so other
 * code can react. Some values are kept in private fields that start at -1 (null for the name);
 * they are loaded on first read and updated by their setters. Home items store a construction
 * finish time in milliseconds, which later queries compare with TimelineUtils.CurrentTimeMilis.
 * Several flags are stored inverted, with 0 meaning true.
 */
using UnityEngine;
using UnityEngine.UI;

public class RpgData
{
    public const string ModelId = "player";
    // AssetBundleManager deletes v1..v5 as old bundle folders on start and v6 when the list's version rises.
    public const int BundlesVersion = 6;

    /// <summary>
    /// Always false; nothing is read from storage.
    /// </summary>
    public static bool PurchasedSeasonPass 
    {
        get { return false; }
    }

    /// <summary>
    /// Listeners subscribe with +=; each setter invokes its action only after the new value has
    /// been written to storage.
    /// </summary>
    public static System.Action OnBalanceChanged;
    public static System.Action OnDoublerChanged;
    public static System.Action OnPotionsChanged;
    public static System.Action OnMusicChanged;
    public static System.Action OnSoundChanged;
    public static System.Action OnCameraModeChanged;
    public static System.Action OnQualityLevelChanged;
    public static System.Action OnPlayerNameChanged;
    public static System.Action OnMeatCountChanged;
    public static System.Action OnRate;
    public static System.Action OnChangeSensitivity;
    public static System.Action OnBuyForRealMoney;

    public static System.Action<string> OnKilledNamedEnemy;
    public static System.Action<MissionType> OnMissionStatsChanged;
    public static System.Action<Velnotia.HomeItemType> OnHomeItemBought;
    public static System.Action<MissionType, int> OnKillEnemy;

    /// <summary>
    /// A value below zero means not loaded yet, so the getter reads storage whenever the field is
    /// negative.
    /// </summary>
    private static int _meatCountCache = -1;
    private static int _meatCountMaxCache = -1;
    private static float _soundLvlCache = -1;
    private static float _musicLvlCache = -1;
    private static float _turnSensCache = -1;
    private static int _priceForCubCache = -1;
    private static int _coinsMultCache = -1;
    private static string _playerNameCache;

    /// <summary>
    /// Not cached, so every read goes to storage. Inside this class, only AddCoins and ReduceCoins
    /// call the private setter.
    /// </summary>
    public static int CoinsAmount
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_playercoins"); }
        private set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_playercoins", value);
            if (OnBalanceChanged != null)
            {
                OnBalanceChanged();
            }
        }
    }

    public static int AddCoins(int number)
    {
        // Example: with the multiplier at 2, AddCoins(50) adds 100. The returned balance is read
        // back from storage after OnBalanceChanged has fired.
        var value = number*MultyplierCoinsAndExperience;
    
        CoinsAmount = CoinsAmount + value;

        return CoinsAmount;
    }

    public static int ReduceCoins(int number)
    {
        // There is no lower bound; ReduceCoins(300) with 100 coins stores -200.
        CoinsAmount = CoinsAmount - number;
        return CoinsAmount;
    }

    public static int MeatCount
    {
        get
        {
            if (_meatCountCache < 0)
            {
                _meatCountCache = Velnotia.RpgDataUtils.GetInt("velnotia_meatcount");
            }
            
            return _meatCountCache;
        }

        private set
        {
            _meatCountCache = value;
            Velnotia.RpgDataUtils.SetInt("velnotia_meatcount", value);
            if (OnMeatCountChanged != null)
            {
                OnMeatCountChanged();
            }
        }
    }

    public static int AddMeat(int count)
    {
        var newMeatCount = MeatCount + count;

        // The new total is stored only if it fits under MeatCountMax and the current count is not
        // negative; otherwise the count is set to the max. Example: max 15, count 12, AddMeat(5)
        // gives 17, which is over the max, so the count becomes 15.
        if (newMeatCount <= MeatCountMax && MeatCount >= 0)
        {
            MeatCount = newMeatCount;
        }
        else
        {
            MeatCount = MeatCountMax;
        }
      
        return MeatCount;
    }

    public static int ReduceMeat(int count)
    {
        // A request larger than the current count leaves it unchanged instead of emptying it.
        // Example: count 3, ReduceMeat(5) returns 3.
        if (MeatCount - count >= 0)
        {
            MeatCount -= count;
        }
       
        return MeatCount;
    }

    public static int MeatCountMax
    {
        get
        {
            if (_meatCountMaxCache < 0)
            {
                // Defaults to 15 when nothing is stored.
                _meatCountMaxCache = Velnotia.RpgDataUtils.GetInt("velnotia_meatcount_max", 15);
            }

            return _meatCountMaxCache;
        }

        set
        {
            // Changing the max does not touch MeatCount. A lower max only takes effect on the next
            // AddMeat, which clamps to it.
            _meatCountMaxCache = value;
            Velnotia.RpgDataUtils.SetInt("velnotia_meatcount_max", value);
            if (OnMeatCountChanged != null)
            {
                OnMeatCountChanged();
            }
        }
    }

    [System.Obsolete("Used in Warrior Saga")]
    public static int HealthPotionAmount
    {
        // Read from storage on every access. PotionSkillButton decrements this through the setter,
        // which fires OnPotionsChanged.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_playerhealthpotions"); }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_playerhealthpotions", value);
            if (OnPotionsChanged != null) OnPotionsChanged();
        }
    }

    [System.Obsolete("Used in Warrior Saga")]
    public static int ManaPotionAmount
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_playermanapotions"); }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_playermanapotions", value);
            if (OnPotionsChanged != null) OnPotionsChanged();
        }
    }

    public static string PlayerName
    {
        get
        {
            if (_playerNameCache == null)
            {
                // Empty string is the default, so a missing key and a stored empty name both lead
                // to the check below.
                _playerNameCache = Velnotia.RpgDataUtils.GetString("velnotia_player_name", string.Empty);
            }

            if (string.IsNullOrEmpty(_playerNameCache))
            {
                // A random number between 10000 and 900000000000, truncated to long, is used and
                // saved. Later reads then return the same name, for example "player_52341".
                // Setting the name to empty makes the next read create a new one.
                var randName = "player_" + (long) Random.Range(10000f, 900000000000f);
                Velnotia.RpgDataUtils.SetString("velnotia_player_name", randName);
                _playerNameCache = randName;
            }
            
            return _playerNameCache;
        }
        set
        {
            Velnotia.RpgDataUtils.SetString("velnotia_player_name", value);
            _playerNameCache = value;

            if (OnPlayerNameChanged != null) OnPlayerNameChanged();
        }
    }

    public static float SoundLevel
    {
        get
        {
            if (_soundLvlCache < 0)
            {
                // Defaults to 0.5 when unset; music defaults to 0.3.
                _soundLvlCache = Velnotia.RpgDataUtils.GetFloat("velnotia_sound_level", 0.5f);
            }

            return _soundLvlCache;
        }
        set 
		{
			_soundLvlCache = value;
			Velnotia.RpgDataUtils.SetFloat("velnotia_sound_level", value);
            OnSoundChanged();
        }
    }

    public static float MusicLevel
    {
        get
        {
            if (_musicLvlCache < 0)
            {
                _musicLvlCache = Velnotia.RpgDataUtils.GetFloat("velnotia_music_level", 0.3f);
            }

            return _musicLvlCache;
        }
        set
        {
            _musicLvlCache = value;
            Velnotia.RpgDataUtils.SetFloat("velnotia_music_level", value);
            OnMusicChanged();
        }
    }

    public static bool IsCameraFixed
    {
        // Stored inverted: a stored 0 reads as fixed, and setting false writes 1.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_is_camera_fixed") == 0; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_is_camera_fixed", value == false ? 1 : 0);
            OnCameraModeChanged();
        }
    }

    public static QualityController.LevelOfQuality QualityLevel
    {
        // The stored int is cast directly to the enum, so storage holds the enum's underlying
        // value.
        get { return (QualityController.LevelOfQuality) Velnotia.RpgDataUtils.GetInt("velnotia_quality_level"); }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_quality_level", (int) value);
            if (OnQualityLevelChanged != null)
            {
                OnQualityLevelChanged();
            }
        }
    }

    [System.Obsolete("Used in Warrior Saga")]
    public static string CurrentWeaponName
    {
        get { return Velnotia.RpgDataUtils.GetString("velnotia_playerweapon"); }
        set { Velnotia.RpgDataUtils.SetString("velnotia_playerweapon",value); }
    }

    public static float TurnSensitivity
    {
        get
        {
            if (_turnSensCache < 0)
            {
                // Defaults to 0.5. The setter writes storage before the cache, and both come
                // before OnChangeSensitivity.
                _turnSensCache = Velnotia.RpgDataUtils.GetFloat("velnotia_turn_sensitivity", 0.5f);
            }

            return _turnSensCache;
        }
        set
        {
            Velnotia.RpgDataUtils.SetFloat("velnotia_turn_sensitivity", value);
            _turnSensCache = value;
            
            if (OnChangeSensitivity != null)
            {
                OnChangeSensitivity();
            }

        }
    }

    public static int PriceForCub
    {
        get
        {
            if (_priceForCubCache < 0)
            {
                // Defaults to 500. Unlike most setters here, this one raises no event.
                _priceForCubCache = Velnotia.RpgDataUtils.GetInt("velnotia_price_for_cub", 500);
            }

            return _priceForCubCache;
        }
        set
        {
            _priceForCubCache = value;
            Velnotia.RpgDataUtils.SetInt("velnotia_price_for_cub", value);
        }
    }

    public static int MultyplierCoinsAndExperience
    {
        get
        {
            if (_coinsMultCache < 0)
            {
                // Defaults to 1. AddCoins multiplies every coin gain by this value.
                _coinsMultCache = Velnotia.RpgDataUtils.GetInt("velnotia_coins_multyplier", 1);
            }

            return _coinsMultCache;
        }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_coins_multyplier", value);
            _coinsMultCache = value;
            if (OnDoublerChanged != null) OnDoublerChanged();
        }
    }

    public static bool IsAllowedToShowAds
    {
        // Only a stored 1 counts as allowed; any other value reads false.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_allowed_to_show_ads") == 1 ? true : false; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_allowed_to_show_ads", value == true ? 1 : 0); }
    }

    /// <summary>
    /// Runs when construction starts, not when it finishes. Four item types report a mission type.
    /// ISLAND_FISH_NET and any type not listed report none. OnHomeItemBought then fires for every
    /// type.
    /// </summary>
    private static void OpenHomeElement(Velnotia.HomeItemType homeItemType)
    {
        switch (homeItemType)
        {
            case Velnotia.HomeItemType.ISLAND_DECOR_LAGUNA:
                OnMissionStatsChanged(MissionType.OPEN_LAGUNA);
                break;

            case Velnotia.HomeItemType.ISLAND_DECOR_SKELETON:
                OnMissionStatsChanged(MissionType.OPEN_SKELETON);
                break;

            case Velnotia.HomeItemType.ISLAND_BRIDGE_SECOND_FLOOR:
                OnMissionStatsChanged(MissionType.SECOND_FLOOR);
                break;

            case Velnotia.HomeItemType.ISLAND_ROCK_ISLAND:
                OnMissionStatsChanged(MissionType.OPEN_ROCK);
                break;
                
            case Velnotia.HomeItemType.ISLAND_FISH_NET:
                break;
        }

        if (OnHomeItemBought != null)
        {
            OnHomeItemBought(homeItemType);
        }
    }

    public static long BuildHomeElement(Velnotia.HomeItemType homeItemType, int timeToConstruct)// in minutes
    {
        // Example: 90 minutes is 5,400,000 ms. The finish time is now plus that, saved as a
        // decimal string under "velnotia_decor_time_" plus the enum name.
        long value = (long)new System.TimeSpan(0, timeToConstruct, 0).TotalMilliseconds;
        var constructionTime = Velnotia.TimelineUtils.CurrentTimeMilis() + value;

        Velnotia.RpgDataUtils.SetString("velnotia_decor_time_" + homeItemType.ToString(), constructionTime.ToString());

        OpenHomeElement(homeItemType);
        return constructionTime;
    }

    public static void SkipHomeElementConstruction(Velnotia.HomeItemType homeItemType)
    {
        // Setting the finish time to now unlocks the element once the clock moves at least one
        // millisecond past it, because IsHomeElementUnlocked uses a strict greater-than.
        var constructionTime = Velnotia.TimelineUtils.CurrentTimeMilis();            
        Velnotia.RpgDataUtils.SetString("velnotia_decor_time_" + homeItemType.ToString(), constructionTime.ToString());
    }

    public static bool IsHomeElementUnlocked(Velnotia.HomeItemType type)
    {
        var currentTime = Velnotia.TimelineUtils.CurrentTimeMilis();
        var constructionTimeString = Velnotia.RpgDataUtils.GetString("velnotia_decor_time_" + type.ToString());

        // Unlocked when a stored finish time is strictly in the past, or when the separate key
        // "velnotia_decor_" plus the type equals 1; this class only reads that key. A stored time
        // that is not numeric makes Convert.ToInt64 throw FormatException.
        return (!(string.IsNullOrEmpty(constructionTimeString)) && currentTime > System.Convert.ToInt64(constructionTimeString)) ||
                (Velnotia.RpgDataUtils.GetInt("velnotia_decor_" + type.ToString()) == 1);
    }

    public static bool IsHomeElementUnderConstruction(Velnotia.HomeItemType type)
    {   
        var constructionTimeString = Velnotia.RpgDataUtils.GetString("velnotia_decor_time_" + type.ToString());
        // Under construction means a finish time is stored and neither the time nor the flag has
        // unlocked the element yet.
        return (!(string.IsNullOrEmpty(constructionTimeString)) && !IsHomeElementUnlocked(type));
    }

    public static long GetElementConstructionTime(Velnotia.HomeItemType type)
    {
        var currentTime = Velnotia.TimelineUtils.CurrentTimeMilis();
        // The current time is the default, so an element with no stored time returns now.
        var constructionTimeString = Velnotia.RpgDataUtils.GetString("velnotia_decor_time_" + type.ToString(), currentTime.ToString());

        return System.Convert.ToInt64(constructionTimeString);
    }

    public static int TotalKilled
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_killed_total_killed"); }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_killed_total_killed", value);

            // Each write reports the new total to both the KILLED_FIRST and KILLED_20 missions.
            if (OnKillEnemy != null)
            {
                OnKillEnemy(MissionType.KILLED_FIRST, value);
                OnKillEnemy(MissionType.KILLED_20, value);
            }
        }
    }

    public static void AddKilled(ItemName name, int count = 1)
    {
        // The per-name counter lives under "velnotia_killed_" plus name.name. The named-enemy
        // event fires before TotalKilled is raised, so its listeners still see the old total.
        // Example: AddKilled(wolf, 3) adds 3 to both counters.
        var value = GetKilled(name) + count;
        Velnotia.RpgDataUtils.SetInt("velnotia_killed_" + name.name, value);

        if (OnKilledNamedEnemy != null)
        {
            OnKilledNamedEnemy(name.name);
        }

        TotalKilled = TotalKilled + count;
    }

    public static int GetKilled(ItemName name)
    {
        return Velnotia.RpgDataUtils.GetInt("velnotia_killed_" + name.name);
    }

    public static int TotalCubsRised
    {
        // Read from storage each time; every write reports RISE_CUB, and TotalCubsReleased reports
        // RELEASE_CUB the same way.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_total_cubs_rised"); }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_total_cubs_rised", value);

            if (OnMissionStatsChanged != null)
            {
                OnMissionStatsChanged(MissionType.RISE_CUB);
            }
        }
    }

    public static int TotalCubsReleased
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_total_cubs_released"); }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_total_cubs_released", value);

            if (OnMissionStatsChanged != null)
            {
                OnMissionStatsChanged(MissionType.RELEASE_CUB);
            }
        }
    }

    public static bool FindMate
    {
        // Any stored value above 0 reads true; the setter writes only 0 or 1.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_find_mate") > 0; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_find_mate", value == false ? 0 : 1);

            if (OnMissionStatsChanged != null)
            {
                OnMissionStatsChanged(MissionType.FIND_MATE);
            }
        }
    }

    public static bool IsFirstTimeAtHome
    {
        // Stored inverted: a stored 0 reads true, and setting false writes 1.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_first_time_home") == 0; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_first_time_home", value == true ? 0 : 1); }
    }

    public static bool IsAlreadyReached50Lvl
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_is_reached_50") == 1; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_is_reached_50", value == true ? 1 : 0); }
    }

    public static bool IsAlreadyReached100Lvl
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_is_reached_100") == 1; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_is_reached_100", value == true ? 1 : 0); }
    }

    public static bool ReceivedExtraCoinsVK
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_extra_coins_vk") == 1; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_extra_coins_vk", value == true ? 1 : 0); }
    }

    public static bool ReceivedExtraCoinsCougar
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_extra_coins_cougar") == 1; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_extra_coins_cougar", value == true ? 1 : 0); }
    }

    public static bool ReceivedExtraCoinsCheetah
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_extra_coins_cheetah") == 1; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_extra_coins_cheetah", value == true ? 1 : 0); }
    }

    public static bool ReceivedExtraCoinsFB
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_extra_coins_fb") == 1; }
        set { Velnotia.RpgDataUtils.SetInt("velnotia_extra_coins_fb", value == true ? 1 : 0); }
    }

    public static bool IsBuyForRealMoney
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_had_bought") == 1; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_had_bought", value == true ? 1 : 0);
            
            if (OnBuyForRealMoney != null)
            {
                OnBuyForRealMoney();   
            }

        }
    }

    public static bool IsFirstTimeLoadedGame
    {
        // The explicit default of 0 makes this true until something sets it false, which stores 1.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_rpg_first_time_loaded_game", 0) == 0; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_rpg_first_time_loaded_game", value == true ? 0 : 1);
        }
    }

    public static bool IsHuntingWithFamily
    {
        // Defaults to 1, so this is true until set false.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_rpg_hunting_with_family", 1) == 1; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_rpg_hunting_with_family", value == true ? 1 : 0);
        }
    }

    public static bool IsRated
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_is_game_rated", 0) == 1; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_is_game_rated", value == true ? 1 : 0);

            if (OnRate != null)
            {
                OnRate();
            }
        }
    }

    public static bool IsGameTutorialEnded
    {
        // Any non-zero stored value counts as ended. Setting the flag reports the TUTORIAL mission
        // even when it is set to false.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_rpg_stats_tutorial", 0) != 0; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_rpg_stats_tutorial", value == true ? 1 : 0);

            if (OnMissionStatsChanged != null)
            {
                OnMissionStatsChanged(MissionType.TUTORIAL);
            }
        }
    }

    public static bool IsPlayerBoy
    {
        // Inverted with a default of 0: true until set false, which stores 1; IsBloodMode below
        // works the same way.
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_is_player_boy", 0) == 0; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_is_player_boy", value == true ? 0 : 1);
        }
    }

    public static bool IsBloodMode
    {
        get { return Velnotia.RpgDataUtils.GetInt("velnotia_is_blood_mod", 0) == 0; }
        set
        {
            Velnotia.RpgDataUtils.SetInt("velnotia_is_blood_mod", value == true ? 0 : 1);
        }
    }
}
