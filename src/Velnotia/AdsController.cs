/*
 * Owns rewarded and interstitial ads as a persistent singleton. Rewarded videos go through
 * KsyunAdSdk. Init registers callbacks and starts the SDK, and its success callback seeds a FIFO
 * list of ready slot ids. LoadAds requests more and appends each loaded id, and ShowVideoAds takes
 * the oldest id and shows it. ShowAdsAndReward stores a reward type and amount, which the
 * award-success callback later pays through RpgData. Interstitials go straight to the Unity Ads
 * "video" placement.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;
using TinyJson;
using System.Linq;
using System.Collections.Generic;

namespace Velnotia
{
	public class AdsController : MonoBehaviour
	{
		private int timesOpenedStatsWindow = 0;

		/// <summary>
		/// Picks what EndRewardVideo pays: COINS and MEAT add to RpgData, NONE pays nothing.
		/// </summary>
		public enum Reward
		{
			COINS = 0,
			MEAT,
			NONE
		}

		private enum Environment
		{
			Release = 2,
			Sandbox = 3
		}

		/// <summary>
		/// Invoked by onShowSuccess, onADAwardFailed and the Skipped and Failed branches of
		/// HandleShowResult; onShowFailed does not invoke it.
		/// </summary>
		public Action OnRewardedVideoFinished;
		public static AdsController Instance;
		/// <summary>
		/// Written by ShowAdsAndReward and read later in the award callback, so a second request
		/// made before the award arrives changes what gets paid.
		/// </summary>
		private Reward _rewardType;
		private int _rewardAmount;
		private const string _appIdVideoAds = "YOUR_KSYUN_APP_ID";
		private bool _isInited;
		/// <summary>
		/// FIFO of slot ids ready to show, filled by UpdateSlotsModel and onAdLoaded and drained
		/// one at a time from the front by ShowVideoAds.
		/// </summary>
		private List<string> _loadSuccessAdSlotIds;
		public const string VIDEO_FAILED_KEY = "VideoResultFailKey";
		const string VIDEO_COINS_SUCCESS_KEY = "VideoCoinsResultSuccessKey";
		const string VIDEO_MEAT_SUCCESS_KEY = "VideoMeatResultSuccessKey";

		/// <summary>
		/// A second instance destroys its own GameObject and returns before Init, so only the first
		/// instance registers SDK callbacks.
		/// </summary>
		void Awake()
		{
			if (Instance != null && Instance != this)
			{
				Destroy(gameObject);
				return;
			}
			Instance = this;
			Init();

			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
			SimEngine.Utils.DontDestroyOnLoad(gameObject); 
		}

		void Init()
		{
			_loadSuccessAdSlotIds = new List<string>();

			// Sets _isInited before UpdateSlotsModel and LoadAds, because LoadAds returns early
			// until this flag is true.
			KsyunAdSdk.initSdkSuccess = param =>
			{
				_isInited = true;
					
				UpdateSlotsModel(param);
				if (_loadSuccessAdSlotIds == null || _loadSuccessAdSlotIds.Count == 0)
				{
					LoadAds();
				}
				Debug.Log("KsyunAdSdk initSdkSuccess " + param);
			};
			KsyunAdSdk.initSdkFailure = msg =>
			{
				Debug.Log("KsyunAdSdk initSdkFailure, msg = " + msg);
			};
			KsyunAdSdk.onADAwardSuccess = param =>
			{
				Debug.Log("KsyunAdSdk onADAwardSuccess, param = " + param);
					
				// A granted reward pays the kept one, then a new ad is requested, since the shown
				// slot was taken off the queue in ShowVideoAds.
				EndRewardVideo(_rewardType, _rewardAmount);
				LoadAds();
			};
			KsyunAdSdk.onADAwardFailed = param =>
			{
				Debug.Log("KsyunAdSdk onADAwardFailed, param = " + param);

				if (OnRewardedVideoFinished != null)
				{
					OnRewardedVideoFinished();
				}
			};
			KsyunAdSdk.onShowSuccess = param =>
			{
				Debug.Log("KsyunAdSdk onShowSuccess, param = " + param);

				if (_loadSuccessAdSlotIds == null || _loadSuccessAdSlotIds.Count == 0)
				{
					LoadAds();
				}

				// Showing counts as finished for listeners here; the coin or meat reward is
				// granted only in onADAwardSuccess.
				if (OnRewardedVideoFinished != null)
				{
					OnRewardedVideoFinished();
				}
			};
			KsyunAdSdk.onShowFailed = param =>
			{
				Debug.Log("KsyunAdSdk onShowFailed, param = " + param);
					
				if (_loadSuccessAdSlotIds == null || _loadSuccessAdSlotIds.Count == 0)
				{
					LoadAds();
				}
			};
			KsyunAdSdk.onADComplete = param =>
			{
				Debug.Log("KsyunAdSdk onADComplete, param = " + param);
			};
			KsyunAdSdk.onADClick = param =>
			{
				Debug.Log("KsyunAdSdk onADClick, param = " + param);
			};
			KsyunAdSdk.onADClose = param =>
			{
				Debug.Log("KsyunAdSdk onADClose, param = " + param);
			};

			KsyunAdSdk.init(_appIdVideoAds, GetSdkConfig());
		}

		/// <summary>
		/// An empty list also triggers LoadAds, so a false answer starts a refill for the next
		/// check.
		/// </summary>
		public bool IsVideoAdsAvailable()
		{
			Debug.Log("IsRewardedVideoAvailable count " + _loadSuccessAdSlotIds.Count);

			if (_loadSuccessAdSlotIds == null || _loadSuccessAdSlotIds.Count == 0)
			{
				LoadAds();
				Debug.Log("IsRewardedVideoAvailable False");
				return false;
			}
			return true;
		}

		public void ShowVideoAds()
		{
			Debug.Log("ShowRewardedVideo " + _loadSuccessAdSlotIds.Count);

			// The id is removed before showing, so the same slot is not offered twice; the list
			// refills through the callbacks.
			if (_loadSuccessAdSlotIds.Any())
			{
				var adsId = _loadSuccessAdSlotIds[0];
				_loadSuccessAdSlotIds.RemoveAt(0);

				Debug.LogFormat("HasAd {0} ", KsyunAdSdk.hasAd(adsId));
				Debug.LogFormat("Show ads id : {0}", adsId);
				KsyunAdSdk.showAd(adsId);

				return;
			}

			Debug.Log("didn't show ads");
		}

		/// <summary>
		/// Maps a Unity Ads ShowResult: Finished pays the stored reward, while Skipped and Failed
		/// only notify listeners.
		/// </summary>
		private void HandleShowResult(ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
					EndRewardVideo(_rewardType, _rewardAmount);
					break;
				case ShowResult.Skipped:
					if (OnRewardedVideoFinished != null)
					{
						OnRewardedVideoFinished();
					}
					break;
				case ShowResult.Failed:
					if (OnRewardedVideoFinished != null)
					{
						OnRewardedVideoFinished();
					}
					break;
			}
		}

		public void ShowAdsAndReward(int amount, Reward rewardType = Reward.COINS)
		{
			_rewardType = rewardType;
			_rewardAmount = amount;
			if (IsVideoAdsAvailable())
			{
				ShowVideoAds();
			}
			else
			{
				InfoAboutReceiveMoney.Instance.ShowNotification(rewardType, VIDEO_FAILED_KEY);
			}
		}

		/// <summary>
		/// With NONE set, a later award success pays nothing; _rewardAmount keeps its old value,
		/// but EndRewardVideo ignores it for NONE.
		/// </summary>
		public void ShowRewardedVideo()
		{
			_rewardType = Reward.NONE;
			ShowVideoAds();
		}

		void EndRewardVideo(Reward reward, int amount)
		{
			if (reward == Reward.COINS)
			{
				RpgData.AddCoins(amount);
				InfoAboutReceiveMoney.Instance.ShowNotification(reward, VIDEO_COINS_SUCCESS_KEY);
			}
			if (reward == Reward.MEAT)
			{
				RpgData.AddMeat(amount);
				InfoAboutReceiveMoney.Instance.ShowNotification(reward, VIDEO_MEAT_SUCCESS_KEY);
			}
		}

		public bool IsInterstitialAdsAvailable()
		{
			return Advertisement.IsReady("video");
		}

		public void ShowInterstitial()
		{
			Advertisement.Show("video");
		}

		/// <summary>
		/// Each call reassigns the load callbacks, replacing any earlier handlers rather than
		/// adding to them, then requests a load; it does nothing before SDK init succeeds.
		/// </summary>
		void LoadAds()
		{
			Debug.Log("LoadAds");

			if (!_isInited)
			{
				return;
			}

			KsyunAdSdk.loadAdInfoSuccess = param =>
			{
				Debug.Log("KsyunAdSdk LoadAdInfoSuccess, param = " + param);
			};
			KsyunAdSdk.loadAdInfoFailure = param =>
			{
				Debug.Log("KsyunAdSdk loadAdInfoFailure, param = " + param);
			};
			KsyunAdSdk.onAdLoaded = param =>
			{
				_loadSuccessAdSlotIds.Add(param);
				Debug.Log("KsyunAdSdk onAdLoaded, param = " + param);
			};

			KsyunAdSdk.loadAd();
		}

		/// <summary>
		/// Parses the init JSON into Adslots and queues only the slot ids for which the SDK already
		/// reports an ad.
		/// </summary>
		private void UpdateSlotsModel(string param)
		{
			var adslots = param.FromJson<Adslots>();
			foreach (var adslot in adslots.adSlots)
			{
				if (KsyunAdSdk.hasAd(adslot.adslot_id))
				{
					_loadSuccessAdSlotIds.Add(adslot.adslot_id);
				}
			}
		}

		private class Adslot
		{
			public int adslot_status;
			public int adslot_type;
			public int ads_num;
			public string adslot_id = string.Empty;
			public string adslot_name = string.Empty;
		}

		private class Adslots
		{
			public readonly List<Adslot> adSlots = new List<Adslot>();
		}

		/// <summary>
		/// Close button on rewarded video with coming time 5, Release environment (sent as 2), and
		/// debug mode and permission requests switched on.
		/// </summary>
		private KsyunAdSdkConfig GetSdkConfig()
		{
			KsyunAdSdkConfig config = new KsyunAdSdkConfig();
			config.setShowCloseBtnOfRewardVideo(true);
			config.setCloseBtnComingTimeOfRewardVideo(5);
			config.setSdkEnvironment((int)Environment.Release);
			config.setSdkDebugMode(true);
			config.setEnabeSdkRequestPermission(true);

			Debug.Log(config.convertToString());
			return config;
		}
	}
}
