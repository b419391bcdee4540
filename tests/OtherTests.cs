using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OtherTests
{
	/// <summary>What the stand-ins print while the action runs.</summary>
	internal static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	[Fact]
	public void A1_InterstitialUnlessAdsRemovedAndThinBannerPlacement()
	{
		Engine.Reset();
		AdManagerScript ads = new GameObject("AdManager").AddComponent<AdManagerScript>();

		Assert.Contains("AdMob: LoadInterstitialAd", Printed(ads.ShowAdmobInterstitialAd));
		PlayerPrefs.SetInt("IAP_ADS_REMOVED", 1);
		Assert.DoesNotContain("LoadInterstitialAd", Printed(ads.ShowAdmobInterstitialAd));

		Assert.Contains("AdMob: LoadBannerAd Banner Bottom", Printed(() => ads.ShowAdmobThinBannerAd(1)));
		Assert.Contains("AdMob: LoadBannerAd Banner Top", Printed(() => ads.ShowAdmobThinBannerAd(2)));
	}
}
