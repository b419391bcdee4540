/*
 * Checks the ad manager called directly, plus the garage scenery and the race wheel as they move
 * over timed waits.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OtherTests
{
	[Fact]
	public void A1_InterstitialUnlessAdsRemovedAndThinBannerPlacement()
	{
		Engine.Reset();
		AdManagerScript ads = new GameObject("AdManager").AddComponent<AdManagerScript>();

		// An interstitial loads until the IAP_ADS_REMOVED preference is set to 1.
		Assert.Contains("AdMob: LoadInterstitialAd", Play.Printed(ads.ShowAdmobInterstitialAd));
		PlayerPrefs.SetInt("IAP_ADS_REMOVED", 1);
		Assert.DoesNotContain("LoadInterstitialAd", Play.Printed(ads.ShowAdmobInterstitialAd));

		// Placement 1 puts the thin banner at the bottom, and 2 puts it at the top.
		Assert.Contains("AdMob: LoadBannerAd Banner Bottom", Play.Printed(() => ads.ShowAdmobThinBannerAd(1)));
		Assert.Contains("AdMob: LoadBannerAd Banner Top", Play.Printed(() => ads.ShowAdmobThinBannerAd(2)));
	}

	[Fact]
	public void S1_WheelsSpinWithTheGameSpeedAndSceneryLoops()
	{
		Play.Fresh("garage", "wait 2");
		Transform scenery = Engine.Objects.First(o => o.name == "SceneryCar").transform;
		Transform wheel = Engine.Objects.First(o => o.name == "Wheel1").transform;
		Assert.InRange(scenery.position.z, 0f, 1f);
		Assert.Equal(0f, wheel.localRotation.x);
		Play.Commands("wait 2.1");
		// About 4.1 seconds after entering the garage, the scenery car has moved back to between
		// -37 and -40 in z.
		Assert.InRange(scenery.position.z, -40f, -37f);

		Play.Commands("race");
		wheel = Engine.Objects.First(o => o.name == "Wheel1").transform;
		Quaternion before = wheel.localRotation;
		Host.Run(1);
		// For a turn about x alone, a quaternion x of sin 40 degrees means the wheel turned 80
		// degrees in that single frame.
		Assert.Equal(MathF.Sin(40 * MathF.PI / 180), (Quaternion.Inverse(before) * wheel.localRotation).x, 3);
	}
}
