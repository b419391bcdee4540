/*
 * Runs one endless-racer session. Start counts the play, reads the chosen vehicle, the weapon and
 * the coin-doubling purchase from PlayerPrefs, spawns the player car and plays an intro camera
 * sequence that ends by setting isReady. Update scrolls the road chunk toward the camera and, once
 * ready, adds to score and distance; repeating invokes spawn traffic and pickups every two seconds
 * and raise speed every twenty. Obstacles and pickups call back through UpdateScore, UpdatePower
 * and DeductBullet, and GameOver saves the high score, may show an interstitial and animates the
 * coin award.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfRacer_GameManager : MonoBehaviour 
{
	public GameObject[] RoadChunks;
	public float[] LanePoints;
	public int VehId = 1;
	public GameObject[] TrafficVehs;
	public Vector3 initRoadPos;
	public Quaternion initRoadRot;
	/// <summary>
	/// Base road speed. IncreaseSpeed raises it and GameOver drops it to 20; pickups and static
	/// obstacles read it to scale their own motion.
	/// </summary>
	[HideInInspector]
	public float speed = 80.0f;
	public float boostSpeed = 1.0f;
	/// <summary>
	/// When the road chunk's z falls below this, Update snaps it back to initRoadPos so the road
	/// loops.
	/// </summary>
	public float shiftZPos = -800.0f;
	private float playerBoostSpeed = 1.0f;
	/// <summary>
	/// Starting ammunition; bullet pickups add to it and DeductBullet removes one per shot.
	/// </summary>
	private int bulletCnt = 6;
	public Quaternion initRot;
	public Vector3 initPos;
	private Transform playerVeh;
	public GameObject healthPrefab;
	public GameObject bulletPrefab;

	public GameObject InitCam;
	public GameObject MainCam;
	public bool isReady;

	public GameObject PanelIntro;
	public GameObject PanelGame;
	public GameObject PanelResult;
	public GameObject PanelPause;
	public UITexture NOSTexture;

	float scorePts;
	float dist;
	public UILabel labelScore;
	public UILabel labelDist;
	public UILabel labelSpeed;
	public UIProgressBar pbHealth;
	public UILabel labelBullets;
	public UILabel labelResScore;
	public UILabel labelResHighScore;
	public UILabel labelResDist;
	public UILabel labelResCoinsEarned;
	public UILabel labelInfo;
	bool isGameOver;
	public GameObject HideObjs;
	GameObject bgmObj;
	GameObject vfxObj;

	private int currentWeaponId;

	private bool hasMagnet;

	private bool isPC;

	private int playCnt;

	/// <summary>
	/// Set to 1 normally and 2 when the coins-doubled purchase flag is set; it multiplies the coin
	/// award.
	/// </summary>
	private int coinsDblBonus = 1;

	void Start()
	{
		// Update Play Count
		playCnt = PlayerPrefs.GetInt ("PREFS_PLAY_COUNT", 0);
		playCnt++;
		PlayerPrefs.SetInt ("PREFS_PLAY_COUNT", playCnt);
		// End Update Play Count


		bgmObj = GameObject.FindGameObjectWithTag ("bgm");
		vfxObj = GameObject.FindGameObjectWithTag ("vfx");

		VehId = PlayerPrefs.GetInt ("PREFS_CUR_VEHID", 1);
		if (bgmObj)
		{
			BGMManager.instance.SetVolume (0.4f);
		}

		if (vfxObj) 
		{
			VFXManager.instance.PlayHeliIntro ();
		}

		Application.targetFrameRate = 300;
		Init ();
		StartCoroutine (CamSeq ());

		// Traffic starts six seconds in and repeats every two seconds; GenerateTraffic checks
		// isReady, so calls during the intro spawn nothing.
		InvokeRepeating ("GenerateTraffic", 6.0f, 2.0f);
		InvokeRepeating ("IncreaseSpeed", 20.0f, 20.0f);

		UpdateLeaderboard ();

		currentWeaponId = PlayerPrefs.GetInt ("PREFS_CUR_WEAPONID", 1);

		int isDouble = PlayerPrefs.GetInt ("IAP_COINS_DOUBLED", 0);
		if (isDouble == 0)
		{
			coinsDblBonus = 1;
		}
		else
		{
			coinsDblBonus = 2;
		}
	}

	void Init()
	{
		PanelIntro.SetActive (true);
		PanelGame.SetActive (false);
		PanelPause.SetActive (false);
		PanelResult.SetActive (false);

		isReady = false;

		InitCam.SetActive (true);
		MainCam.SetActive (false);
		if (VehId == 2 || VehId == 3)
		{
			// Subtracting (0, -0.15, -0.95) raises the intro camera by 0.15 and moves it 0.95
			// forward for vehicles 2 and 3.
			InitCam.transform.position = InitCam.transform.position - new Vector3 (0, -0.15f, -0.95f);
			MainCam.transform.position = new Vector3 (0, 7.0f, -5.0f);
			MainCam.transform.rotation = Quaternion.Euler(37,0,0);
		}

		RoadChunks[0].transform.position = initRoadPos;
		// Loads the Resources prefab named MyCar plus the id, for example MyCar2 for VehId 2.
		playerVeh = (Instantiate (Resources.Load ("MyCar"+VehId), initPos, initRot) as GameObject).transform;
	}

	IEnumerator CamSeq()
	{
		// This relies on the car spawned in Init carrying the Player tag and a MyVehicleProp.
		GameObject plr = GameObject.FindGameObjectWithTag ("Player");
		MyVehicleProp curVehProp = plr.GetComponent<MyVehicleProp> ();
		if (curVehProp.shadowTexture2 != null)
		{
			curVehProp.shadowMaterial.mainTexture = curVehProp.shadowTexture2;
		}

		yield return new WaitForSeconds (1.0f);

		// For about three seconds the camera creeps 0.01 forward and 0.001 up per frame, so the
		// distance it covers depends on frame rate.
		float t = 0.0f;
		while (t < 3.0f) {
			InitCam.transform.localPosition = new Vector3 (
				InitCam.transform.localPosition.x,
				InitCam.transform.localPosition.y + 0.001f,
				InitCam.transform.localPosition.z + 0.01f
			);
			yield return null;
			t += Time.deltaTime;
		}

		plr.GetComponent<InfRacer_Car4W> ().ShootAtTarget (3, 0);

		playerBoostSpeed = plr.GetComponent<InfRacer_Car4W> ().boostSpeed;
		yield return new WaitForSeconds (0.5f);

		InitCam.SetActive (false);
		MainCam.SetActive (true);
		if (VehId != 2 && VehId != 3) 
		{
			for (int i = 0; i < plr.GetComponent<InfRacer_Car4W> ().Heroes.Length; i++) {
				plr.GetComponent<InfRacer_Car4W> ().Heroes [i].SetActive (false);
			}
		}
		// From here on, Update adds score and GenerateTraffic spawns objects.
		isReady = true;
		HideObjs.SetActive (false);

		PanelIntro.SetActive (false);
		PanelGame.SetActive (true);
	}

	void Update()
	{
		labelTemp.text = Time.timeScale.ToString ();
		if (Time.timeScale == 0 || PanelPause.activeSelf)
			return;
		if (RoadChunks [0].transform.position.z < shiftZPos) {
			RoadChunks [0].transform.position = initRoadPos;
		}

		curSpeed = speed * boostSpeed;
		RoadChunks [0].transform.Translate (-Vector3.forward * Time.deltaTime * (curSpeed));

		if (isReady) {
			// Score grows by speed/8 points per second; at speed 80 that is 10 per second.
			scorePts += 1 * Time.deltaTime * (speed / 8.0f);
			labelScore.text = Mathf.RoundToInt (scorePts).ToString ();

			// Distance grows by speed/1000 km per second; at speed 80 that adds 0.08 km each
			// second.
			dist += 1 * Time.deltaTime * speed / 1000;
			labelDist.text = dist.ToString ("0.00 Kms");

			labelSpeed.text = Mathf.RoundToInt(curSpeed).ToString () + " Km/h";
		}
	}

	void IncreaseSpeed()
	{
		// Steps of 5 from 80 end at 205, because the check still allows one step when speed is
		// exactly 200.
		if (speed <= 200) 
		{
			speed += 5.0f;
			StartCoroutine (DispMsg ("Speeding Up!"));
		}
	}

	IEnumerator DispMsg(string msg)
	{
		labelInfo.text = msg;
		yield return new WaitForSeconds (1.5f);
		labelInfo.text = string.Empty;
	}

	public void UpdateScore(int pts)
	{
		scorePts += pts;
	}

	public void UpdateHealth()
	{
		// Health is shown as a fraction of 3, so a health of 2 fills about 0.67 of the bar.
		pbHealth.value = (playerVeh.gameObject.GetComponent<InfRacer_Car4W> ().health / 3.0f);
	}

	public void UpdatePower(string tag)
	{
		if (tag.Equals ("powerup_bullet")) 
		{
			if (vfxObj)
			{
				VFXManager.instance.PlayPowerup ();
			}
			
			// Bullet pickups give 2 rounds for weapons 1 and 2, 4 for weapons 3 and 4, and 7 for
			// any other id.
			if ((currentWeaponId == 1) || (currentWeaponId == 2)) 
			{
				bulletCnt += 2;
			}
			else if ((currentWeaponId == 3) || (currentWeaponId == 4))
			{
				bulletCnt += 4;
			}
			else
			{
				bulletCnt += 7;
			}
			labelBullets.text = bulletCnt.ToString ();
		}
		else if (tag.Equals ("powerup_health")) 
		{
			if (vfxObj)
			{
				VFXManager.instance.PlayPowerup ();
			}
			playerVeh.gameObject.GetComponent<InfRacer_Car4W> ().health += 1;
			UpdateHealth ();
		}
	}

	public void DeductBullet()
	{
		bulletCnt -= 1;
		labelBullets.text = bulletCnt.ToString ();
	}

	public int GetBulletCnt()
	{
		return bulletCnt;
	}

	/// <summary>
	/// Traffic and pickups spawn this far ahead of the player's z.
	/// </summary>
	float trafficDenDist = 120.0f;
	void GenerateTraffic()
	{
		if (isReady) 
		{
			playerVeh = GameObject.FindGameObjectWithTag ("Player").transform;
			AddTrafficObjects (playerVeh.position.z + trafficDenDist);

			// Bullets
			if (bulletCnt <= 2) {
				int rand = Random.Range (0, 10);
				if (rand > 5) {
					Instantiate (bulletPrefab, new Vector3 (LanePoints [Random.Range (0, 3)], 2.7f, playerVeh.position.z + trafficDenDist), bulletPrefab.transform.rotation);
				}
			}

			// At 1 health, a health pickup spawns 5 units further on with a chance of 1 in 10
			// (rand of 9 only).
			if (playerVeh.gameObject.GetComponent<InfRacer_Car4W> ().health == 1) {
				int rand = Random.Range (0, 10);
				if (rand > 8) {
					Instantiate (healthPrefab, new Vector3 (LanePoints [Random.Range (0, 3)], 2.7f, playerVeh.position.z + trafficDenDist + 5), healthPrefab.transform.rotation);
				}
			}
		}
	}

	/// <summary>
	/// Each lane gets a vehicle on a coin flip, but cnt caps spawns at one fewer than the lane
	/// count; with three lanes at most two cars appear, so a lane stays open.
	/// </summary>
	void AddTrafficObjects(float zPos)
	{
		int cnt = 0;
		for (int i = 0; i < LanePoints.Length; i++) 
		{

			bool isTurnON = Random.Range (0, 2) == 1;

			if (isTurnON) 
			{
				if (cnt < LanePoints.Length - 1) 
				{
					cnt++;
					// Spreads cars from -3.5 to 21.5 units along z so they don't spawn side by
					// side.
					float zPadding = -3.5f + Random.Range(0.0f,25.0f);
					int vIdx = Random.Range(0, TrafficVehs.Length);
					Instantiate (TrafficVehs[vIdx], new Vector3 (LanePoints [i], TrafficVehs[vIdx].transform.position.y, zPos+zPadding), Quaternion.identity);
				}
			}
		}
	}

	public void TurnONNOSEffect()
	{
		// Moves alpha only part of the way toward 0.6 per call, so the effect fades in only while
		// this is called every frame.
		NOSTexture.alpha = Mathf.Lerp (NOSTexture.alpha, 0.6f, Time.deltaTime*5.0f);
	}

	public void TurnOffNOSEffect()
	{
		NOSTexture.alpha = Mathf.Lerp (NOSTexture.alpha, 0.0f, Time.deltaTime*5.0f);
	}

	public void GameOver()
	{
		// The isGameOver flag makes every call after the first do nothing.
		if (!isGameOver) 
		{
			playerVeh.GetComponent<AudioSource> ().volume = 0;
			isGameOver = true;

			isReady = false;
			PanelGame.SetActive (false);
			PanelPause.SetActive (false);
			PanelResult.SetActive (true);


			// Speed drops to 20, so the road keeps scrolling slowly behind the results panel.
			speed = 20;

			int crntScore = Mathf.RoundToInt (scorePts);
			int hscore;
			hscore = PlayerPrefs.GetInt ("PREFS_PLAYER_HISCORE", 0);

			if (crntScore > hscore) {
				hscore = crntScore;
				PlayerPrefs.SetInt ("PREFS_PLAYER_HISCORE", crntScore);
			}

			UpdateLeaderboard ();
			labelResScore.text = crntScore.ToString();
			labelResHighScore.text = hscore.ToString();
			labelResDist.text = dist.ToString ("0.00 Kms");

			// From the fourth play on, non-PC runs show an interstitial with a chance of 7 in 10.
			if (!isPC) 
			{
				if (playCnt > 3) 
				{
					if (Random.Range (0, 10) < 7) 
					{
						AdManagerScript.instance.ShowAdmobInterstitialAd ();
					}
				}
			}

			StartCoroutine (ResultCoinsEarned ());
		}
	}

	IEnumerator ResultCoinsEarned()
	{
		// Score 800 and 3.4 km give (800/8 + 3) * 1 = 103 coins, or 206 when doubled.
		int coinsEarned = ((Mathf.RoundToInt (scorePts) / 8) + Mathf.RoundToInt (dist)) * coinsDblBonus;
		int totCoins = PlayerPrefs.GetInt ("PREFS_TOT_COINS", 0);
		totCoins += coinsEarned;
		PlayerPrefs.SetInt ("PREFS_TOT_COINS", totCoins);
		int baseCoins = 0;
		// Above 100 coins the count-up starts 90 below the total, so it lasts at most 90 frames;
		// 103 counts from 13.
		if (coinsEarned > 100) 
		{
			baseCoins = coinsEarned - 90;
		}
		for (int i = baseCoins; i < coinsEarned; i++) 
		{
			labelResCoinsEarned.text = i.ToString();
			yield return null;
		}
		labelResCoinsEarned.text = coinsEarned.ToString();

		// This also halts a running DispMsg, which leaves its text on the label.
		StopAllCoroutines ();
	}

	void UpdateLeaderboard()
	{
		// Submits the saved high score only while a Google Play Games user is signed in.
		if (GoogleGPGS.Instance ().IsUserLoggedIn ()) 
		{
			long hscore = PlayerPrefs.GetInt ("PREFS_PLAYER_HISCORE", 0);
			GoogleGPGS.Instance ().SubmitScore ("YOUR_LEADERBOARD_ID", hscore);
		}
	}

	/// <summary>
	/// Speed times boost, recomputed each unpaused frame; traffic vehicles read it to set their
	/// pace.
	/// </summary>
	public float curSpeed = 1.0f;

	public UILabel labelTemp;
}
