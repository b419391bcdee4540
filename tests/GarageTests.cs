/*
 * Drives the garage screen through text commands and checks what it shows and what it saves in
 * player preferences. It covers the seeded unlock, speed and colour arrays of a first visit,
 * buying with coins, selecting a vehicle or weapon, per-vehicle colours and wrap-around browsing.
 * Each test starts from Play.Fresh, which boots the host with seed 1, and then reads either the
 * printed output or the show screen. PlayerPrefs values set between commands act as the saved
 * state that the next command reads.
 */
using UnityEngine;
using Xunit;

public class GarageTests
{
	[Fact]
	public void G1_FirstVisitSeedsTheArraysAndShowsTheLastSelection()
	{
		string printed = Play.Fresh("garage");
		string screen = Play.Screen();

		Assert.Contains("sound: gameplay_loop (loop)", printed);
		Assert.Contains("label HiScore: 0", screen);
		Assert.Contains("label TotCoins: 0", screen);
		Assert.Contains("texture VehSpec: spec1", screen);
		Assert.Contains("texture Weapon: weapon1", screen);
		Assert.Contains("on: VehSelectButton VehSelectedLabel WepSelectButton WepSelectedLabel\n", screen);
		Assert.Contains("player MyCar1(Clone) x 0.00 health 3 colour car1_red", screen);
		// The entry counter is 1 after the first visit, and the interstitial test below counts on
		// it going past five.
		Assert.Equal(1, PlayerPrefs.GetInt("PREFS_ENTRY_COUNT", 0));
		Assert.Equal(new[] { true, false, false }, PlayerPrefsX.GetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS));
		Assert.Equal(new[] { true, false, false, false, false }, PlayerPrefsX.GetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS));
		Assert.Equal(new[] { 150f, 160f, 170f }, PlayerPrefsX.GetFloatArray(GameData.PREFS_VEH_SPEED));

		// A later visit shows what was saved, not the seeds.
		PlayerPrefs.SetInt("PREFS_TOT_COINS", 100);
		// prev wraps from vehicle 1 to vehicle 3, and its unlock takes 40 of the 100 coins. select
		// makes it current and cnext moves its colour index from 1 to 2, shown as car3_black,
		// before garage rebuilds the screen.
		Play.Commands("prev", "unlock", "select", "cnext", "garage");
		screen = Play.Screen();
		Assert.Contains("label TotCoins: 60", screen);
		Assert.Contains("texture VehSpec: spec3", screen);
		Assert.Contains("on: VehSelectButton VehSelectedLabel", screen);
		Assert.Contains("player MyCar3(Clone) x 0.00 health 3 colour car3_black", screen);
	}

	[Fact]
	public void G1_InterstitialOnlyFromTheSixthEntry()
	{
		// Fresh with only a seed command never enters the garage, so the loop's five garage
		// commands are entries one to five.
		Play.Fresh("seed 1");
		for (int entry = 1; entry <= 5; entry++)
		{
			Assert.DoesNotContain("LoadInterstitialAd", Play.Commands("garage"));
		}
		// The sixth entry is the first one that loads an interstitial.
		Assert.Contains("AdMob: LoadInterstitialAd", Play.Commands("garage"));
	}

	[Fact]
	public void G2_BrowsingFollowsTheUnlockStateAndTheSavedChoice()
	{
		Play.Fresh("garage", "next");
		string screen = Play.Screen();

		Assert.Contains("texture VehSpec: spec2", screen);
		Assert.Contains("label VehPrice: 15", screen);
		// Vehicle 2 is locked on a fresh start, so its unlock button and lock show in place of
		// select, while weapon 1 stays selectable.
		Assert.Contains("on: VehUnlockButton VehLock WepSelectButton", screen);
		Assert.Contains("player MyCar2(Clone)", screen);
		Play.Commands("prev");
		// Back on vehicle 1, the saved current choice brings the selected label back.
		Assert.Contains("on: VehSelectButton VehSelectedLabel", Play.Screen());
	}

	[Fact]
	public void G3_SelectedVehicleIsDrivenInTheNextRace()
	{
		Play.Fresh("garage");
		PlayerPrefs.SetInt("PREFS_TOT_COINS", 100);
		Play.Commands("prev", "unlock", "select", "race");

		Assert.Equal(3, PlayerPrefs.GetInt("PREFS_CUR_VEHID", 0));
		Assert.Contains("player MyCar3(Clone)", Play.Screen());
	}

	[Fact]
	public void G4_UnlockTakesThePriceOnlyWhenCoinsCoverIt()
	{
		Play.Fresh("garage");
		PlayerPrefs.SetInt("PREFS_TOT_COINS", 20);
		Play.Commands("next", "unlock");
		// Vehicle 2 costs 15, so 20 coins leave 5. It then shows select without the selected
		// label, because it is not yet the current vehicle.
		Assert.Contains("label TotCoins: 5", Play.Screen());
		Assert.Contains("on: VehSelectButton WepSelectButton", Play.Screen());
		Assert.Equal(new[] { true, true, false }, PlayerPrefsX.GetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS));

		// Vehicle 3 costs 40, more than the 5 coins left, so unlock changes neither the coins nor
		// the unlock array.
		Play.Commands("next", "unlock");
		Assert.Contains("label TotCoins: 5", Play.Screen());
		Assert.Contains("on: VehUnlockButton VehLock", Play.Screen());
		Assert.Equal(5, PlayerPrefs.GetInt("PREFS_TOT_COINS", 0));
		Assert.Equal(new[] { true, true, false }, PlayerPrefsX.GetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS));
	}

	[Fact]
	public void G5_WeaponsAreBoughtAndSelectedLikeVehicles()
	{
		Play.Fresh("garage");
		PlayerPrefs.SetInt("PREFS_TOT_COINS", 30);
		// Two wnext steps reach weapon 3, which costs 25 of the 30 coins.
		Play.Commands("wnext", "wnext", "wunlock", "wselect");

		Assert.Contains("label TotCoins: 5", Play.Screen());
		Assert.Equal(3, PlayerPrefs.GetInt("PREFS_CUR_WEAPONID", 0));
		Assert.Equal(new[] { true, false, true, false, false }, PlayerPrefsX.GetBoolArray(GameData.PREFS_WEP_UNLOCKEDSTATUS));
		Play.Commands("wprev");
		// Weapon 2 stays locked at a price of 10. Back on weapon 3, which is now bought, unlock is
		// refused because its button is hidden.
		Assert.Contains("label WeaponPrice: 10", Play.Screen());
		Assert.Contains("WeaponLock WepUnlockButton", Play.Screen());
		Assert.Contains("wunlock: that button is hidden", Play.Commands("wnext", "wunlock"));
	}

	[Fact]
	public void G6_ColourIsSavedPerVehicleAndShownAgain()
	{
		// On vehicle 1, two cnext steps take colour 1 to 3, and vehicle 2 stays at 1. On vehicle
		// 3, one cnext gives 2, and the last next wraps to vehicle 1, which shows its saved 3 as
		// green.
		Play.Fresh("garage", "cnext", "cnext", "next", "next", "cnext", "next");

		Assert.Contains("player MyCar1(Clone) x 0.00 health 3 colour car1_green", Play.Screen());
		Assert.Equal(new[] { 3, 1, 2 }, PlayerPrefsX.GetIntArray(GameData.PREFS_VEH_COLOR));
		Play.Commands("cprev");
		// cprev changes only the current vehicle's entry, from 3 to 2.
		Assert.Equal(new[] { 2, 1, 2 }, PlayerPrefsX.GetIntArray(GameData.PREFS_VEH_COLOR));
	}

	[Fact]
	public void IdsWrapBothWaysForVehiclesWeaponsAndColours()
	{
		// prev from vehicle 1 wraps to vehicle 3 and next goes back to 1. Weapons wrap between 1
		// and 5, and colours between red and green, the same way.
		Play.Fresh("garage", "prev");
		Assert.Contains("player MyCar3(Clone)", Play.Screen());
		Play.Commands("next");
		Assert.Contains("player MyCar1(Clone)", Play.Screen());
		Play.Commands("wprev");
		Assert.Contains("texture Weapon: weapon5", Play.Screen());
		Play.Commands("wnext");
		Assert.Contains("texture Weapon: weapon1", Play.Screen());
		Play.Commands("cprev");
		Assert.Contains("colour car1_green", Play.Screen());
		Play.Commands("cnext");
		Assert.Contains("colour car1_red", Play.Screen());
	}
}
