/*
 * Static accessors over the GameConfig asset in Resources/Config, which the static constructor
 * loads once. Each property reads the asset field directly, and if loading failed, every property
 * and GetIAPItem throw a NullReferenceException.
 */
using System.Collections.Generic;
using UnityEngine;
using Velnotia.Config.IAP;

namespace Velnotia.Config {
	public static class GameConfig
	{
		private static ConfigDataHolder _data;

		static GameConfig () {
			_data = (ConfigDataHolder)Resources.Load("Config/GameConfig");
			if (_data == null) {
				UnityLogger.Log.Err("Can't load game config");
			}
		}

		public static void Init () {
			
		}

		public static int LevelToShowAds => _data.LevelToShowAds;

		public static int MinDlcLevel => _data.minDlcLevel;

		public static int MinSwimLevel => _data.minSwimLevel;

		public static int MinSecondChildLevel => _data.minSecondChildLevel;

		public static string MoreAppsUrl => _data.MoreAppsUrl;    
		public static string CrossPromoUrl => _data.CrossPromoUrl;    
		public static string AppleGameId => _data.AppleGameId;
		
		public static SpecialOfferData StarterBundleData => _data.starterBundle;
        public static SpecialOfferData SaleOfferData => _data.saleOffer;
        public static int DaysToWaitForSale => _data.daysToWaitBeforeSale;
        public static int MinutesBeforeSaleAfterIAP => _data.minutesBeforeSaleAfterIAP;

		public static List<Velnotia.Config.IAP.IAPItem> IAPItems => _data.IAPItems;

		/// <summary>
		/// Returns the first item whose Sku equals the key, or null when none does, so any later
		/// entry with a duplicate key is never found.
		/// </summary>
		public static IAPItem GetIAPItem(IAPKeys key) {
			return _data.IAPItems.Find(s => s.Sku == key);
		}
	}
}
