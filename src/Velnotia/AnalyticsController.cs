/*
 * Sends named game events to Tapjoy through static methods, each of which fixes a category
 * constant and an event name. The static constructor connects on first use of the class, and every
 * send path calls Connect again, which connects only when Tapjoy reports it is not connected. Most
 * methods go through one of two private Trackevent overloads. One takes an integer count that
 * defaults to 1; the other takes a string value for names, ids and frame rates. A few methods call
 * Tapjoy.TrackEvent directly after Connect, and SetUserLevel forwards a level rather than an
 * event.
 */
using TapjoyUnity;

namespace Velnotia
{
	public class AnalyticsController
	{
		/// <summary>
		/// Category strings passed as the first argument of every event. Events with the same name,
		/// such as buy_button_click, stay apart by category. The constant's value is what gets
		/// recorded, not its identifier.
		/// </summary>
		private const string JOYTCASINO            = "JOYCASINO";
		private const string CUB_NAMES             = "Cub_names";
		private const string ENGAGEMENT            = "Engagement";
		private const string CUSTOMIZE_HERO        = "Customize_hero";
		private const string DESERT                = "Desert";
		private const string CUBS                  = "Cubs";
		private const string HOME_ELEMENTS         = "Home_elements";
		private const string QUEST                 = "Quest";
		private const string SOCIAL                = "Social";
		private const string PLAYER                = "Player";
		private const string LOCATION              = "Destination";
		private const string ADS                   = "Ads";
		private const string TABS                  = "Tabs";
		private const string LANGUAGE              = "Language";
		private const string SKINS                 = "Skins";
		private const string SHOP                  = "Shop";
		private const string SPECIAL               = "Special";
		private const string SKILS                 = "Skils";
		private const string TUTORIAL              = "Tutorial";
		private const string CROSSPROMO            = "Crosspromo";
		private const string GAME_PERFOMANCE       = "Game_perfomance";
		private const string STARTER_BUNDLE		   = "Starter_bundle";
		private const string SPECIAL_OFFER		   = "Special_offer";
		private const string VELNOTIA_SPECIAL_DEBUD = "Velnotia_special_debug";

		/// <summary>
		/// Runs once, before the first static member is used, so the first event call already
		/// follows a connection attempt.
		/// </summary>
		static AnalyticsController()
		{
			Connect();
		}

		/// <summary>
		/// Guarded by Tapjoy.IsConnected, so calling this before every event costs only the check
		/// once connected and retries the connect otherwise.
		/// </summary>
		private static void Connect()
		{
			if (!Tapjoy.IsConnected)
			{
				Tapjoy.Connect();
			}
		}

		/// <summary>
		/// Count form. Nearly every one-line method passes 1, and the quality and offer methods
		/// below rely on the default of 1.
		/// </summary>
		private static void Trackevent(string category, string name, int count = 1)
		{
			Connect();
			Tapjoy.TrackEvent(category, name, count);
		}

		/// <summary>
		/// Text form, used where the value is not a count; AverageSceneFps passes its frame rate
		/// already converted to a string.
		/// </summary>
		private static void Trackevent(string category, string name, string count)
		{
			Connect();
			Tapjoy.TrackEvent(category, name, count);
		}

		/// <summary>
		/// Reports the player's level to Tapjoy rather than logging an event, connecting first like
		/// the event methods.
		/// </summary>
		public static void SetUserLevel(int level)
		{
			Connect();
			Tapjoy.SetUserLevel(level);
		}

		/// <summary>
		/// Location changes are logged under the Destination category, with Home and Desert as
		/// event names, each with count 1.
		/// </summary>
		public static void FromDesertToHome()                { Trackevent(LOCATION, "Home", 1); }
		public static void FromHomeToDesert()                { Trackevent(LOCATION, DESERT, 1); }
		public static void VelnotiaDebug()                    { Trackevent(VELNOTIA_SPECIAL_DEBUD, "Can_send_event", 1); }

		public static void PlayerDied()                      { Trackevent(PLAYER, "died", 1); }
		/// <summary>
		/// Bypasses Trackevent and calls the string overload of Tapjoy.TrackEvent, sending the
		/// cub's name as the value of a fixed names event.
		/// </summary>
		public static void SaveCubName(string name)          { Connect();Tapjoy.TrackEvent(CUB_NAMES, "names", name); }

		/// <summary>
		/// Ad events under the Ads category; they only record that the action happened and trigger
		/// no ad themselves.
		/// </summary>
		public static void UnityAdsShown()                   { Trackevent(ADS, "unity_ads", 1); }
		public static void WatchVideoAfterDeath()            { Trackevent(ADS, "watch", 1); }
		public static void DontWatchVideoAfterDeath()        { Trackevent(ADS, "dont_watch", 1); }
		public static void WatchForFood()                    { Trackevent(ADS, "for_food", 1); }
		public static void WatchForDoubleQuest()             { Trackevent(ADS, "double_quest_reward", 1); }
		public static void WatchForDoubleQuestOpened()       { Trackevent(ADS, "double_quest_reward_opened", 1); }

		/// <summary>
		/// Engagement events share one category and differ only in event name, so adding one means
		/// a new method with a new name string.
		/// </summary>
		public static void RateGame()                        { Trackevent(ENGAGEMENT, "rate_us", 1); }
		public static void RateGameMainScene()               { Trackevent(ENGAGEMENT, "rate_main_scene", 1); }
		public static void DontRateGame()                    { Trackevent(ENGAGEMENT, "no_rate", 1); }
		public static void RateWindowShown()                 { Trackevent(ENGAGEMENT, "rate_us_show", 1); }
		public static void MoreGames()                       { Trackevent(ENGAGEMENT, "more_games", 1); }
		public static void ExtraCoinsWindowOpened()          { Trackevent(ENGAGEMENT, "extra_coins_window_opened", 1); }
		public static void ExtraCoinsVK()                    { Trackevent(ENGAGEMENT, "extra_coins_vk", 1); }
		public static void ExtraCoinsCougar()                { Trackevent(ENGAGEMENT, "extra_coins_cougar", 1); }
		public static void ExtraCoinsFB()                    { Trackevent(ENGAGEMENT, "extra_coins_fb", 1); }
		public static void ExtraCoinsCheetah()               { Trackevent(ENGAGEMENT, "extra_coins_cheetah", 1); }

		/// <summary>
		/// ChangeLanguage carries no language; each specific language is logged as its own event.
		/// </summary>
		public static void ChangeLanguage()                  { Trackevent(LANGUAGE, "change_language", 1); }
		public static void ChangeChinese()                   { Trackevent(LANGUAGE, "Chinese", 1); }
		public static void ChangeEnglish()                   { Trackevent(LANGUAGE, "English", 1); }
		public static void ChangeSpanish()                   { Trackevent(LANGUAGE, "Spanish", 1); }
		public static void ChangeRussian()                   { Trackevent(LANGUAGE, "Russian", 1); }
		public static void ChangeUkrainian()                 { Trackevent(LANGUAGE, "Ukrainian", 1); }

		/// <summary>
		/// Tab openings. SkinsTab reuses the SKINS constant as its event name, so it is recorded as
		/// Skins under Tabs.
		/// </summary>
		public static void CharacterTab()                    { Trackevent(TABS, "Character", 1); }
		public static void AcademiaTab()                     { Trackevent(TABS, "Academia", 1); }
		public static void MissionTab()                      { Trackevent(TABS, "Missions", 1); }
		public static void SettingsTab()                     { Trackevent(TABS, "Settings", 1); }
		public static void SkinsTab()                        { Trackevent(TABS, SKINS, 1); }
		/// <summary>
		/// Skin purchases send the skin id as a string value; for example, id 7 goes out as "7"
		/// under event Skins in category Skins, and the cub variant uses the name Skins_Cub.
		/// </summary>
		public static void PurchaseSkins(int id)             { Connect();Tapjoy.TrackEvent(SKINS, SKINS, id.ToString()); }
		public static void PurchaseSkinsCub(int id)          { Connect();Tapjoy.TrackEvent(SKINS, "Skins_Cub", id.ToString()); }
		/// <summary>
		/// Calls Tapjoy directly with a count of 1, which is what Trackevent(SKINS,
		/// "skins_cub_opened") would also send.
		/// </summary>
		public static void OpenCubSkins()                    { Connect();Tapjoy.TrackEvent(SKINS, "skins_cub_opened", 1); }

		public static void ChangeName()                      { Trackevent(CUSTOMIZE_HERO, "change_name", 1); }
		public static void StatsOpen()                       { Trackevent(CUSTOMIZE_HERO, "Stats_open", 1); }
		public static void Boy()                             { Trackevent(CUSTOMIZE_HERO, "boy", 1); }
		public static void Girl()                            { Trackevent(CUSTOMIZE_HERO, "girl", 1); }

		/// <summary>
		/// Builds the event name from the enemy name, so "wolf" gives kill_wolf and each enemy type
		/// gets its own Desert event; KillTotal counts all kills under one name.
		/// </summary>
		public static void KillEnemy(string name)            { Trackevent(DESERT, "kill_" + name, 1); }
		public static void KillTotal()                       { Trackevent(DESERT, "kill_total", 1); }
		public static void FindMate()                        { Trackevent(DESERT, "find_mate", 1); }
		public static void EatPrey()                         { Trackevent(DESERT, "eat_prey", 1); }

		/// <summary>
		/// Cub events are recorded under their literal strings, so CubHeal is logged as Cub_Heel,
		/// and changing that string starts a new event name.
		/// </summary>
		public static void ReleaseCub()                      { Trackevent(CUBS, "release_cub", 1); }
		public static void FeedChildFood()                   { Trackevent(CUBS, "feed_child", 1); }
		public static void BuyCub()                          { Trackevent(CUBS, "buy_cub", 1); }
		public static void NotEnoughMoneyBuyCub()            { Trackevent(CUBS, "not_enough_money_buy_cub", 1); }
		public static void CubStatsOpen()                    { Trackevent(CUBS, "Cub_stats_open", 1); }
		public static void CubPlay()                         { Trackevent(CUBS, "Cub_play", 1); }
		public static void CubFeed()                         { Trackevent(CUBS, "Cub_Feed", 1); }
		public static void CubHeal()                         { Trackevent(CUBS, "Cub_Heel", 1); }
		public static void CubSelected()                     { Trackevent(CUBS, "Cub_selected", 1); }
		public static void OutOfFood()                       { Trackevent(CUBS, "No_food", 1); }

		/// <summary>
		/// Fixed home element events; OpenHomeElement further down logs to the same category with
		/// names taken from HomeItemType.
		/// </summary>
		public static void SkeletonOpen()                    { Trackevent(HOME_ELEMENTS, "skeleton_open", 1); }
		public static void RocknOpen()                       { Trackevent(HOME_ELEMENTS, "rock_open", 1); }
		public static void LagunaOpen()                      { Trackevent(HOME_ELEMENTS, "laguna_open", 1); }
		public static void ShelterOpen()                     { Trackevent(HOME_ELEMENTS, "shelter_open", 1); }
		public static void ChickensOpen()                    { Trackevent(HOME_ELEMENTS, "chickens_open", 1); }
		public static void SecondFloorOpen()                 { Trackevent(HOME_ELEMENTS, "second_floor_open", 1); }
		public static void MiddleTreeOpen()                  { Trackevent(HOME_ELEMENTS, "middle_tree_open", 1); }
		public static void StatueOfMasterCheeOpen()          { Trackevent(HOME_ELEMENTS, "statue_master_chee_open", 1); }
		public static void TrailerOpen()                     { Trackevent(HOME_ELEMENTS, "trailer_open", 1); }
		public static void DecorationOneOpen()               { Trackevent(HOME_ELEMENTS, "decoration_one_open", 1); }
		public static void DecorationTwoOpen()               { Trackevent(HOME_ELEMENTS, "decoration_two_open", 1); }
		public static void SecondSectionOpen()               { Trackevent(HOME_ELEMENTS, "second_section_open", 1); }

		public static void QuestOpen()                       { Trackevent(QUEST, "Quest_open", 1); }
		public static void Claim()                           { Trackevent(QUEST, "Claim_reward", 1); }
		public static void QuestDone()                       { Trackevent(QUEST, "quests_done", 1); }

		public static void Vk()                              { Trackevent(SOCIAL, "vk", 1); }
		public static void Fb()                              { Trackevent(SOCIAL, "fb", 1); }
		public static void Tw()                              { Trackevent(SOCIAL, "tw", 1); }

		/// <summary>
		/// Opening the shop, viewing each price tier, completing (generic and per tier), failing
		/// and restoring are each a separate Shop event name.
		/// </summary>
		public static void ShopOpen()                        { Trackevent(SHOP, "Open", 1); }
		public static void OneDolarOpen()                    { Trackevent(SHOP, "OneDolar", 1); }
		public static void ThreeDolarsOpen()                 { Trackevent(SHOP, "ThreeDolars", 1); }
		public static void CompletePurchase()                { Trackevent(SHOP, "Complete", 1); }
		public static void CompletePurchaseOneDollar()       { Trackevent(SHOP, "Complete_1", 1); }
		public static void CompletePurchaseThreeDollar()     { Trackevent(SHOP, "Complete_3", 1); }
		public static void FailedToPurchase()                { Trackevent(SHOP, "Failed", 1); }
		public static void RestorePurchase()                 { Trackevent(SHOP, "Restore", 1); }

		public static void TakeToWinter()                    { Trackevent(SPECIAL, "Winterfell", 1); }

		/// <summary>
		/// Skill upgrades are logged under the Skils category, with one event name per stat.
		/// </summary>
		public static void AddHealth()                       { Trackevent(SKILS, "health", 1); }
		public static void AddEnergy()                       { Trackevent(SKILS, "energy", 1); }
		public static void AddAttack()                       { Trackevent(SKILS, "attack", 1); }

		/// <summary>
		/// Casino events are recorded under the JOYCASINO category string.
		/// </summary>
		public static void TrackFreeSpin()                   { Trackevent(JOYTCASINO, "free_spin", 1); }
		public static void TrackPaidSpin()                   { Trackevent(JOYTCASINO, "paid_spin", 1); }
		public static void TrackSkipWithVideo()              { Trackevent(JOYTCASINO, "Skip_cooldown_with_video", 1); }
		public static void TrackSkipConstructionVideo()      { Trackevent(JOYTCASINO, "Skip_construction_with_video", 1); }

		public static void TutorialCompleted()               { Trackevent(TUTORIAL, "complete", 1); }
		/// <summary>
		/// Uses the caller's block name directly as the event name, so each tutorial block gets its
		/// own Tutorial event alongside complete.
		/// </summary>
		public static void TutorialFinishedBlock(string name){ Trackevent(TUTORIAL, name, 1); }

		/// <summary>
		/// The clicked URL itself becomes the event name, giving one event per distinct URL.
		/// </summary>
		public static void RegisterCrossPromoClick(string clickUrl) { Trackevent(CROSSPROMO, clickUrl, 1); }
		public static void CrossPromoDeclined()                     { Trackevent(CROSSPROMO, "declined", 1); }
		public static void CrossPromoShown()                        { Trackevent(CROSSPROMO, "shown", 1); }

		/// <summary>
		/// The event name is the enum member's name from ToString, so renaming a HomeItemType
		/// member changes the recorded name.
		/// </summary>
		public static void OpenHomeElement(HomeItemType homeItemType) { Trackevent(HOME_ELEMENTS, homeItemType.ToString(), 1); }
		/// <summary>
		/// The event name combines scene and quality level, and the average FPS is sent as text.
		/// For example, scene Home, a level named Low and 45 fps give "Home:Low quality" with value
		/// "45".
		/// </summary>
		public static void AverageSceneFps(string sceneName, QualityController.LevelOfQuality qLevel, int avgFps)
		{
			string eventName = string.Format("{0}:{1} quality", sceneName, qLevel);
			Trackevent(GAME_PERFOMANCE, eventName, avgFps.ToString());
		}
		/// <summary>
		/// The three quality events use the two-argument call, which resolves to the count overload
		/// with count 1.
		/// </summary>
		public static void HighQualityChosen()
		{
			Trackevent(GAME_PERFOMANCE, "high_quality_chosen");
		}
		public static void MediumQualityChosen()
		{
			Trackevent(GAME_PERFOMANCE, "medium_quality_chosen");
		}
		public static void LowQualityChosen()
		{
			Trackevent(GAME_PERFOMANCE, "low_quality_chosen");
		}

		/// <summary>
		/// Starter bundle events: offer shown, timer click, buy and close button clicks, and
		/// completed purchase.
		/// </summary>
		public static void StarterBundleBuyBtn()
		{
			Trackevent(STARTER_BUNDLE, "buy_button_click");
		}

		public static void StarterBundleTimerClick()
		{
			Trackevent(STARTER_BUNDLE, "timer_click");
		}

		public static void StarterBundleCloseBtn()
		{
			Trackevent(STARTER_BUNDLE, "close_button_click");
		}

		public static void StarterBundleSuccessPurchase()
		{
			Trackevent(STARTER_BUNDLE, "successful_purchase");
		}

		public static void StarterBundleOffered()
		{
			Trackevent(STARTER_BUNDLE, "starter_bundle_offered");
		}

		/// <summary>
		/// These use the same event names as the starter bundle methods; only the Special_offer
		/// category tells them apart.
		/// </summary>
		public static void SpecialOfferBuyBtn()
		{
			Trackevent(SPECIAL_OFFER, "buy_button_click");
		}

		public static void SpecialOfferTimerClick()
		{
			Trackevent(SPECIAL_OFFER, "timer_click");
		}

		public static void SpecialOfferCloseBtn()
		{
			Trackevent(SPECIAL_OFFER, "close_button_click");
		}

		public static void SpecialOfferSuccessPurchase()
		{
			Trackevent(SPECIAL_OFFER, "successful_purchase");
		}

		public static void SpecialOfferShown()
		{
			Trackevent(SPECIAL_OFFER, "special_offer_shown");
		}
	}
}
