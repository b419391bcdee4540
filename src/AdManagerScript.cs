/*
 * Gives other scripts one lasting entry point for ads through the static instance. Each Show
 * method forwards to the Chartboost or AdMob wrapper singleton. The AdMob interstitial is skipped
 * once the ads-removed purchase flag is set in PlayerPrefs.
 */
using UnityEngine;

public class AdManagerScript : MonoBehaviour
{
	public static AdManagerScript instance;

	void Awake()
	{
		// Only the first copy registers and survives scene loads; later copies stay in their scene
		// but are never stored.
		if (instance == null) 
		{
			instance = this;
			DontDestroyOnLoad (this);
		}
	}

	public void ShowChartboostAd()
	{
		ChartboostAd.Instance().LoadInterstitialAd ();
	}

	public void ShowChartboostRewardedAd()
	{
		ChartboostAd.Instance().ShowRewardedVideoAd ();
	}

	public void ShowAdmobInterstitialAd()
	{
		int isNoAds = PlayerPrefs.GetInt ("IAP_ADS_REMOVED", 0);
		if (isNoAds == 0) 
		{
			AdmobAd.Instance ().LoadInterstitialAd ();
		}
	}

	public void ShowAdmobBannerAd()
	{
		AdmobAd.Instance ().EnableAd ();
		AdmobAd.Instance ().LoadBannerAd (AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.Bottom);
		AdmobAd.Instance ().RefreshBannerAd ();
		AdmobAd.Instance ().ShowBannerAd ();
	}

	public void ShowAdmobThinBannerAd(int pos)
	{
		AdmobAd.Instance ().EnableAd ();
		// A pos of 1 puts the thin banner at the bottom; any other value puts it at the top.
		if (pos == 1) 
		{
			AdmobAd.Instance ().LoadBannerAd (AdmobAd.BannerAdType.Banner, AdmobAd.AdLayout.Bottom);
		} 
		else 
		{
			AdmobAd.Instance ().LoadBannerAd (AdmobAd.BannerAdType.Banner, AdmobAd.AdLayout.Top);
		}
		AdmobAd.Instance ().RefreshBannerAd ();
		AdmobAd.Instance ().ShowBannerAd ();
	}
}
