// Stand-ins for the two ad plug-ins (Chartboost and AdMob): no ad service is reached. Each call
// prints one line naming it and its arguments.
using System;

public class ChartboostAd
{
	static readonly ChartboostAd instance = new ChartboostAd();
	public static ChartboostAd Instance() { return instance; }
	public void LoadInterstitialAd() { Console.WriteLine("Chartboost: LoadInterstitialAd"); }
	public void ShowRewardedVideoAd() { Console.WriteLine("Chartboost: ShowRewardedVideoAd"); }
}

public class AdmobAd
{
	public enum BannerAdType { Banner, SmartBanner }
	public enum AdLayout { Top, Bottom }

	static readonly AdmobAd instance = new AdmobAd();
	public static AdmobAd Instance() { return instance; }
	public void EnableAd() { Console.WriteLine("AdMob: EnableAd"); }
	public void LoadBannerAd(BannerAdType type, AdLayout layout) { Console.WriteLine("AdMob: LoadBannerAd " + type + " " + layout); }
	public void RefreshBannerAd() { Console.WriteLine("AdMob: RefreshBannerAd"); }
	public void ShowBannerAd() { Console.WriteLine("AdMob: ShowBannerAd"); }
	public void LoadInterstitialAd() { Console.WriteLine("AdMob: LoadInterstitialAd"); }
}
