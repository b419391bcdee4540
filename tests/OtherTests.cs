using UnityEngine;
using Xunit;

public class OtherTests
{
	[Fact]
	public void A1_InterstitialUnlessAdsRemovedAndThinBannerPlacement()
	{
		Engine.Reset();
		AdManagerScript ads = new GameObject("AdManager").AddComponent<AdManagerScript>();

		Assert.Contains("AdMob: LoadInterstitialAd", Play.Printed(ads.ShowAdmobInterstitialAd));
		PlayerPrefs.SetInt("IAP_ADS_REMOVED", 1);
		Assert.DoesNotContain("LoadInterstitialAd", Play.Printed(ads.ShowAdmobInterstitialAd));

		Assert.Contains("AdMob: LoadBannerAd Banner Bottom", Play.Printed(() => ads.ShowAdmobThinBannerAd(1)));
		Assert.Contains("AdMob: LoadBannerAd Banner Top", Play.Printed(() => ads.ShowAdmobThinBannerAd(2)));
	}
}
