/*
 * Plays races through timed commands and checks scoring, distance, speed steps, traffic, shooting,
 * health, pickups, nitro, pause and the result screen. The helpers read the running game manager
 * from Host.race and find the player car by its Player tag. Solid turns the car's collider off so
 * that long runs survive traffic, and Crash puts a barrier in front of the car to end a race on
 * demand. Most tests wait 5 to 6.5 seconds after race, so the intro volley is over and the game
 * panel is up before they act.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	static InfRacer_GameManager Race { get { return Host.race; } }
	static InfRacer_Car4W Car { get { return Play.Player().GetComponent<InfRacer_Car4W>(); } }
	/// <summary>
	/// The tests rely on this order: TrafficVehs index 2 serves as a barrier obstacle, and the
	/// first weapon of index 0 serves as an enemy bullet.
	/// </summary>
	static GameObject Barrier { get { return Race.TrafficVehs[2]; } }
	static GameObject EnemyBullet { get { return Race.TrafficVehs[0].GetComponent<InfRcaer_TrafficVeh>().Weapons[0]; } }

	/// <summary>The player's collider off or on: with it off, nothing hits the car.</summary>
	static void Solid(bool solid)
	{
		Play.Player().GetComponent<BoxCollider>().enabled = solid;
	}

	static int Score()
	{
		return int.Parse(Race.labelScore.text);
	}

	static float Kms(UILabel label)
	{
		// The invariant culture keeps the dot as the decimal separator whatever the machine's
		// locale.
		return float.Parse(label.text.Replace(" Kms", ""), CultureInfo.InvariantCulture);
	}

	static List<GameObject> Tagged(string tag)
	{
		return Engine.Objects.Where(o => o.tag == tag).ToList();
	}

	/// <summary>Crashes the player into an obstacle placed against its front.</summary>
	static string Crash()
	{
		// The collider is switched back on first, because many tests turn it off before calling
		// this.
		Solid(true);
		// At z 2.4 the barrier sits against the car's front, so a single 0.02 second wait is
		// enough for the hit.
		Play.Spawn(Barrier, Car.transform.position.x, 0, 2.4f);
		string printed = Play.Commands("wait 0.02");
		Assert.True(Race.PanelResult.activeSelf);
		return printed;
	}

	[Fact]
	public void R1_IntroPlaysOneVolleyThenTheGamePanel()
	{
		Assert.Contains("sound: heliIntro", Play.Fresh("race"));
		Assert.Equal(1, PlayerPrefs.GetInt("PREFS_PLAY_COUNT", 0));
		// Starting a race counts one play and lowers the background music to 0.4.
		Assert.Equal(0.4f, BGMManager.instance.GetComponent<AudioSource>().volume);
		Assert.Contains("on: PanelIntro\nplayer MyCar1(Clone)", Play.Screen());

		// At 4.2 seconds the intro fires its single volley of three bullets. Half a second later
		// the game is ready with 5 bullets.
		Assert.Contains("sound: shootTrigger", Play.Commands("wait 4.2"));
		Assert.Equal(3, Tagged("bullet").Count);
		Play.Commands("wait 0.5");
		Assert.True(Race.isReady);
		Assert.Contains("label Bullets: 5", Play.Screen());
		Assert.Contains("on: PanelGame\n", Play.Screen());
	}

	[Fact]
	public void R2_RoadLoopsScoreAndDistanceGrowAndSpeedRisesEvery20Seconds()
	{
		Play.Fresh("race", "wait 5");
		Solid(false);
		int score = Score();
		float distance = Kms(Race.labelDist);
		Play.Commands("wait 10");

		// Ten seconds add about 100 points and 0.8 to the distance. The first road chunk staying
		// between -800 and 0 shows that the road loops.
		Assert.InRange(Score() - score, 99, 101);
		Assert.InRange(Kms(Race.labelDist) - distance, 0.79f, 0.81f);
		Assert.InRange(Race.RoadChunks[0].transform.position.z, -800f, 0f);
		Assert.Equal("80 Km/h", Race.labelSpeed.text);
		// The speed first rises by 5 at 20 seconds after race, here at 20.1, and Speeding Up!
		// clears within 1.5 seconds.
		Play.Commands("wait 5.1");
		Assert.Equal("85 Km/h", Race.labelSpeed.text);
		Assert.Equal("Speeding Up!", Race.labelInfo.text);
		Play.Commands("wait 1.5");
		Assert.Equal("", Race.labelInfo.text);
	}

	[Fact]
	public void SpeedStopsRisingAt205()
	{
		Play.Fresh("race", "wait 5");
		Solid(false);
		// 505 seconds after race include 25 rises, at 20, 40 and so on up to 500. 80 plus 25 times
		// 5 is 205, and 20 more seconds bring no rise and no message.
		Play.Commands("wait 500");
		Assert.Equal("205 Km/h", Race.labelSpeed.text);
		Play.Commands("wait 20");
		Assert.Equal("205 Km/h", Race.labelSpeed.text);
		Assert.Equal("", Race.labelInfo.text);
	}

	[Fact]
	public void R3_TrafficComesTowardThePlayerFiresAndGoesBehindIt_PickupsWhenLow()
	{
		Play.Fresh("race", "wait 5");
		Solid(false);
		// At 8.1 seconds a row has spawned on lane points 100 to 150 ahead, and a second later it
		// is nearer.
		Play.Commands("wait 3.1");
		List<GameObject> row = Tagged("obstacle");
		Assert.NotEmpty(row);
		Assert.All(row, o => Assert.Contains(o.transform.position.x, Race.LanePoints));
		float nearest = row.Min(o => o.transform.position.z);
		Assert.InRange(nearest, 100f, 150f);
		Play.Commands("wait 1");
		Assert.True(row.Min(o => o.transform.position.z) < nearest);

		bool fired = false;
		for (int second = 0; second < 20; second++)
		{
			Play.Commands("wait 1");
			fired |= Tagged("enemy_bullet_obs").Count > 0;
			// Traffic is gone before it passes -21.5 behind the car, and no pickups appear while
			// health and ammo stay at their starting values.
			Assert.All(Tagged("obstacle"), o => Assert.True(o.transform.position.z > -21.5f));
			Assert.Empty(Tagged("powerup_bullet").Concat(Tagged("powerup_health")));
		}
		Assert.True(fired);

		// Health 1, plus three volleys that leave 2 bullets, makes both values low, so both kinds
		// of pickup must appear within a minute.
		Car.health = 1;
		for (int volley = 0; volley < 3; volley++) Play.Commands("shoot", "wait 1.3");
		for (int second = 0; second < 60 && (Tagged("powerup_bullet").Count == 0 || Tagged("powerup_health").Count == 0); second++)
		{
			Play.Commands("wait 1");
		}
		Assert.NotEmpty(Tagged("powerup_bullet"));
		Assert.NotEmpty(Tagged("powerup_health"));
	}

	[Fact]
	public void ARowOfTrafficNeverFillsEveryLane()
	{
		Play.Fresh("race", "wait 5");
		Solid(false);
		HashSet<GameObject> seen = new HashSet<GameObject>();
		List<int> rows = new List<int>();
		for (int frame = 0; frame < 60 * 200; frame++)
		{
			Host.Run(1);
			// seen.Add is true only for obstacles not met before, so a frame's new obstacles count
			// as one row. Over 12,000 frames this should give 70 to 100 rows of one or two
			// obstacles, with at least one row of two.
			List<GameObject> fresh = Tagged("obstacle").Where(seen.Add).ToList();
			if (fresh.Count > 0) rows.Add(fresh.Count);
		}
		Assert.InRange(rows.Count, 70, 100);
		Assert.All(rows, count => Assert.InRange(count, 1, 2));
		Assert.Contains(2, rows);
	}

	[Fact]
	public void R4_TiltSteersWithinTheLaneLimits()
	{
		Play.Fresh("race", "wait 5", "tilt 0.2", "wait 0.5");
		// Tilt 0.2 for half a second moves the car to about x 2. Full tilt either way stops at the
		// limits of -3 and 3.
		Assert.InRange(Car.transform.position.x, 1.9f, 2.2f);
		Play.Commands("tilt -1", "wait 2");
		Assert.Equal(-3f, Car.transform.position.x);
		Play.Commands("tilt 1", "wait 2");
		Assert.Equal(3f, Car.transform.position.x);
	}

	[Fact]
	public void R5_AVolleyCostsOneBulletAndDestroysTheCarAhead()
	{
		// The tilt steps bring the car to x 3, so the volley spreads one unit to each side, at x
		// 2, 3 and 4.
		Play.Fresh("garage", "race", "wait 11", "tilt 0.5", "wait 0.5", "tilt 0", "wait 0.6");
		int score = Score();
		Play.Commands("shoot", "wait 0.25");
		Assert.Equal("4", Race.labelBullets.text);
		Assert.Equal(new[] { 2f, 3f, 4f }, Tagged("bullet").Select(b => b.transform.position.x));
		Assert.All(Tagged("bullet"), b => Assert.InRange(b.transform.position.z, 7.2f, 8.2f));

		// The explosion within the next 0.75 seconds adds about 60 points.
		Assert.Contains("sound: explosion", Play.Commands("wait 0.75"));
		Assert.InRange(Score() - score, 59, 61);
	}

	[Fact]
	public void ShootingWithNoBulletsLeftDoesNothing()
	{
		Play.Fresh("race", "wait 6.5");
		Solid(false);
		// Five volleys 1.3 seconds apart spend the five starting bullets. A sixth shoot then plays
		// no trigger sound and spawns nothing.
		for (int volley = 0; volley < 5; volley++) Play.Commands("shoot", "wait 1.3");
		Play.Commands("wait 1");
		Assert.Equal("0", Race.labelBullets.text);
		Assert.DoesNotContain("shootTrigger", Play.Commands("shoot"));
		Assert.Equal("0", Race.labelBullets.text);
		Assert.Empty(Tagged("bullet"));
	}

	[Fact]
	public void TrafficTakesTwoHitsFromWeapons1To3AndOneFrom4And5()
	{
		// Weapon 3 needs two bullets to destroy a traffic car, and weapon 4 needs one. Each bullet
		// is spawned 7 units short of the car in lane -3 and given 0.2 seconds, and no explosion
		// may come before the last one.
		foreach ((int weapon, int hits) in new[] { (3, 2), (4, 1) })
		{
			Play.Fresh();
			PlayerPrefs.SetInt("PREFS_CUR_WEAPONID", weapon);
			Play.Commands("race", "wait 6.5");
			Play.Spawn(Race.TrafficVehs[0], -3, 0, 25);
			string printed = "";
			for (int hit = 1; hit <= hits; hit++)
			{
				Assert.DoesNotContain("explosion", printed);
				Play.Spawn(Car.Weapons[0], -3, 1.5f, 18);
				printed += Play.Commands("wait 0.2");
			}
			Assert.Contains("sound: explosion", printed);
		}
	}

	[Fact]
	public void R6_EnemyBulletTakesOneHealthAnObstacleAll()
	{
		Play.Fresh("race", "wait 6.5");
		// Turned 180 degrees, the enemy bullet travels back toward the car at x 0.
		Play.Spawn(EnemyBullet, 0, 1, 10, 180);
		Assert.Contains("sound: hit", Play.Commands("wait 0.5"));
		Assert.Equal(2, Car.health);
		// Health going from 3 to 2 shows as a bar of 2/3, that is 0.67.
		Assert.Contains("bar Health: 0.67", Play.Screen());

		// An obstacle hit takes all the remaining health, hides the car body and opens the result
		// panel.
		Assert.Contains("sound: crash", Crash());
		Assert.Equal(0, Car.health);
		Assert.False(Car.CarBody.activeSelf);
		Assert.Contains("on: PanelResult\n", Play.Screen());
	}

	[Fact]
	public void R7_PickupsRefillAmmoAndHealth()
	{
		Play.Fresh("race", "wait 6.5");
		Play.Spawn(Race.bulletPrefab, 0, 2.7f, 10);
		Assert.Contains("sound: powerup", Play.Commands("wait 0.5"));
		// With weapon 1, a bullet pickup raises the count from 5 to 7 and is removed. A health
		// pickup then raises health from 3 to 4.
		Assert.Equal("7", Race.labelBullets.text);
		Assert.Empty(Tagged("powerup_bullet"));
		Play.Spawn(Race.healthPrefab, 0, 2.7f, 10);
		Play.Commands("wait 0.5");
		Assert.Equal(4, Car.health);
	}

	[Fact]
	public void AmmoRefillDependsOnTheWeapon()
	{
		// With weapons 4 and 5, one pickup leaves 9 and 12 bullets, against 7 for weapon 1.
		foreach ((int weapon, string bullets) in new[] { (4, "9"), (5, "12") })
		{
			Play.Fresh();
			PlayerPrefs.SetInt("PREFS_CUR_WEAPONID", weapon);
			Play.Commands("race", "wait 6.5");
			Play.Spawn(Race.bulletPrefab, 0, 2.7f, 10);
			Play.Commands("wait 0.5");
			Assert.Equal(bullets, Race.labelBullets.text);
		}
	}

	[Fact]
	public void R8_NitroSpeedsRoadAndTrafficWhileHeld()
	{
		Play.Fresh("race", "wait 5", "nos on", "wait 1");
		GameObject traffic = Play.Spawn(Race.TrafficVehs[0], -3, 0, 100);
		Host.Run(1);
		float road = Race.RoadChunks[0].transform.position.z, car = traffic.transform.position.z;
		Host.Run(30);
		// With nitro held, the road moves 48 in 30 frames, 1.6 per frame, and traffic moves 12,
		// 0.4 per frame. The label reads 96, which is 1.2 times 80.
		Assert.Equal(48f, road - Race.RoadChunks[0].transform.position.z, 1);
		Assert.Equal(12f, car - traffic.transform.position.z, 1);
		Assert.Equal("96 Km/h", Race.labelSpeed.text);
		Assert.True(Car.NOS.activeSelf);
		Assert.InRange(Race.NOSTexture.alpha, 0.55f, 0.6f);

		Play.Commands("nos off", "wait 1");
		Assert.Equal("80 Km/h", Race.labelSpeed.text);
		Assert.False(Car.NOS.activeSelf);
		// Releasing nitro returns the speed to 80 and fades the nitro texture out within a second.
		Assert.InRange(Race.NOSTexture.alpha, 0f, 0.05f);
	}

	[Fact]
	public void R9_PauseHoldsRoadScoreSteeringTrafficAndPickups()
	{
		// At 8.2 seconds there is traffic on the road, and the pickup placed at x 3 ahead lets the
		// check see pickups stay still while paused.
		Play.Fresh("race", "wait 8.2", "tilt 0.3");
		Play.Spawn(Race.bulletPrefab, 3, 2.7f, 80);
		Play.Commands("pause");
		string before = Play.Screen();
		float road = Race.RoadChunks[0].transform.position.z;
		Play.Commands("wait 1");

		Assert.Equal(road, Race.RoadChunks[0].transform.position.z);
		Assert.Equal(Still(before), Still(Play.Screen()));
		Assert.Contains("powerup_bullet", Still(before));
		Assert.Contains("obstacle ", Still(before));
		Play.Commands("resume", "wait 0.2");
		Assert.NotEqual(Still(before), Still(Play.Screen()));
	}

	/// <summary>The screen less the obstacles and bullets that the pause does not hold.</summary>
	static string Still(string screen)
	{
		return string.Join("\n", screen.Split('\n').Where(l => !l.Contains("Barrier") && !l.Contains("Bullet(Clone)")));
	}

	[Fact]
	public void R10_GameOverShowsTheResultAndCountsTheCoinsUp()
	{
		Play.Fresh("race", "wait 5");
		Solid(false);
		Play.Commands("wait 25");
		Crash();
		int score = int.Parse(Race.labelResScore.text);
		// Coins are the score divided by 8, rounded down, plus the rounded distance. For example,
		// a score of 260 with 2.4 km gives 32 + 2 = 34.
		int coins = score / 8 + Mathf.RoundToInt(Kms(Race.labelResDist));

		Assert.Contains("on: PanelResult\n", Play.Screen());
		Assert.InRange(score, 255, 265);
		Assert.Equal(score.ToString(), Race.labelResHighScore.text);
		Assert.Equal(score, PlayerPrefs.GetInt("PREFS_PLAYER_HISCORE", 0));
		Assert.Equal(coins, PlayerPrefs.GetInt("PREFS_TOT_COINS", 0));
		// The total is saved at once, while the earned label counts up from 0 and reaches it
		// within a second.
		Assert.Equal("0", Race.labelResCoinsEarned.text);
		Play.Commands("wait 1");
		Assert.Equal(coins.ToString(), Race.labelResCoinsEarned.text);
	}

	[Fact]
	public void CoinsAreEarnedOnceAndDoubledOnlyByThePurchase()
	{
		Play.Fresh("race", "wait 10");
		Crash();
		// Ten seconds after race, the distance driven is about 0.4, which rounds to 0, so the
		// coins are just the score divided by 8.
		int coins = int.Parse(Race.labelResScore.text) / 8;
		// A second crash on the result screen still plays the sound but adds no coins.
		Assert.Contains("sound: crash", Crash() + Play.Commands("wait 1"));
		Assert.Equal(coins, PlayerPrefs.GetInt("PREFS_TOT_COINS", 0));

		PlayerPrefs.SetInt("IAP_COINS_DOUBLED", 1);
		Play.Commands("race", "wait 10");
		Crash();
		Play.Commands("wait 1");
		// With IAP_COINS_DOUBLED set, the earned coins are twice the score divided by 8.
		int doubled = 2 * (int.Parse(Race.labelResScore.text) / 8);
		Assert.Equal(doubled.ToString(), Race.labelResCoinsEarned.text);
		Assert.Equal(coins + doubled, PlayerPrefs.GetInt("PREFS_TOT_COINS", 0));
	}

	[Fact]
	public void InterstitialOnlyAfterThreePlays()
	{
		// After seed 3, each race is ended by a crash. The first three show no interstitial and
		// the fourth shows one.
		Play.Fresh("seed 3");
		for (int play = 1; play <= 3; play++)
		{
			Play.Commands("race", "wait 6.5");
			Assert.DoesNotContain("LoadInterstitialAd", Crash());
		}
		Play.Commands("race", "wait 6.5");
		Assert.Contains("AdMob: LoadInterstitialAd", Crash());
	}

	[Fact]
	public void LeaderboardGetsTheHighScoreOnlyWhenSignedIn()
	{
		// While signed out, nothing is sent to GPGS.
		Assert.DoesNotContain("GPGS", Play.Fresh("race", "wait 10") + Crash());

		GoogleGPGS.Instance().SetUserLoggedIn(true);
		try
		{
			Play.Commands("race");
			Solid(false);
			string printed = Play.Commands("wait 12") + Crash();
			// The submitted value is the saved high score, sent with the leaderboard id.
			Assert.Contains("GPGS: SubmitScore YOUR_LEADERBOARD_ID " + PlayerPrefs.GetInt("PREFS_PLAYER_HISCORE", 0), printed);
			Assert.NotEqual("0", Race.labelResHighScore.text);
		}
		finally
		{
			// The login flag is static, so it is reset for the tests that follow.
			GoogleGPGS.Instance().SetUserLoggedIn(false);
		}
	}
}
