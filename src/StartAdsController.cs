/*
 * Waits two seconds after start and acts only when RpgData.IsBuyForRealMoney is set. On the first
 * load it clears that flag; on later loads it shows an interstitial if one is ready.
 */
using System.Collections;
using UnityEngine;

public class StartAdsController : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(2f);

		if (!RpgData.IsBuyForRealMoney)
		{
			yield break;
		}

		if (!RpgData.IsFirstTimeLoadedGame)
		{
			if (Velnotia.AdsController.Instance != null && Velnotia.AdsController.Instance.IsInterstitialAdsAvailable())
			{
				Velnotia.AdsController.Instance.ShowInterstitial();	
			}
		}
		else
		{
			RpgData.IsFirstTimeLoadedGame = false;
		}
	}
}
