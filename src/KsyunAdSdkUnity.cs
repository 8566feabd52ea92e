/*
 * Fills in every KsyunAdSdkApi member as a no-op: the init, loadAd, showAd and clearCache calls do
 * nothing, hasAd always returns true, and getSdkVersion returns an empty string.
 */
using UnityEngine;

public class KsyunAdSdkUnity : KsyunAdSdkApi
{
	public void init(string appId)
	{
	}

	public void init(string appId, string channelId)
	{
	}

	public void init(string appId, string channelId, string config)
	{
	}
	
	public void loadAd(string adSlotId)
	{
	}
	
	public void loadAd()
	{
	}

	public bool hasAd(string adSlotId)
	{
		return true;
	}

	public void showAd(string adSlotId)
	{
	}

	public string getSdkVersion()
	{
		return string.Empty;
	}

	public void clearCache()
	{

	}
}
