/*
 * Drives one spawned traffic car toward the player at a pace scaled by the manager's curSpeed. The
 * car may fire every two seconds and may swerve to another lane once the player comes within 30
 * units. Each player bullet entering its trigger costs one health; at zero the collider is
 * disabled, the manager gains 50 points and the car explodes. The car also destroys itself 20
 * units behind the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfRcaer_TrafficVeh : MonoBehaviour 
{
	GameObject playerVeh;
	float distBuffer = 20.0f;
	float speed = 10.0f;
	public GameObject explosion;
	public GameObject fullBody;
	bool isDamaged;
	int health = 2;
	InfRacer_GameManager gameManager;

	// Weapons related
	public bool isShootable;
	public GameObject[] Weapons;
	public GameObject[] SrcPoints;

	float initXPos;

	// Lane Switching
	float switchSpeed = 0.1f;
	bool isLaneSwitchable;
	public GameObject[] indicators;

	GameObject bgmObj;
	GameObject vfxObj;

	private int currentWeaponId;

	void Start ()
	{
		bgmObj = GameObject.FindGameObjectWithTag ("bgm");
		vfxObj = GameObject.FindGameObjectWithTag ("vfx");

		currentWeaponId = PlayerPrefs.GetInt ("PREFS_CUR_WEAPONID", 1);

		// Health follows the player's weapon: it takes 2 hits for weapons 1 to 3 and 1 hit for any
		// other id.
		if ((currentWeaponId == 1) || (currentWeaponId == 2)) 
		{
			health = 2;
		}
		else if (currentWeaponId == 3)
		{
			health = 2;
		}
		else
		{
			health = 1;
		}

		playerVeh = GameObject.FindGameObjectWithTag ("Player");
		gameManager = GameObject.FindGameObjectWithTag ("Logic").GetComponent<InfRacer_GameManager> ();
		speed = Random.Range (1, 1);

		InvokeRepeating ("Shoot", 1.0f, 2.0f);
		initXPos = transform.position.x;

		indicators [0].SetActive (false);
		indicators [1].SetActive (false);

		int playCnt = PlayerPrefs.GetInt ("PREFS_PLAY_COUNT", 0);

		// After five plays, 70 percent of cars may change lanes; before that, 50 percent.
		if (playCnt > 5) 
		{
			if (Random.Range (0, 10) < 7) 
			{
				isLaneSwitchable = true;
			}
			else
			{
				isLaneSwitchable = false;
			}
		} 
		else 
		{
			if (Random.Range (0, 10) < 5) 
			{
				isLaneSwitchable = true;
			}
			else
			{
				isLaneSwitchable = false;
			}
		}
	}

	void Update()
	{
		if (Time.timeScale == 0 || gameManager.PanelPause.activeSelf)
			return;
		
		if (transform.position.z < playerVeh.transform.position.z - distBuffer) {
			Destroy (this.gameObject);
		}


		if (isLaneSwitchable) 
		{
			
			if (playerVeh.transform.position.z > transform.position.z - 30.0f) 
			{
				
				// Clearing the flag means the lane-switch coroutine starts only once per car.
				isLaneSwitchable = false;
				StartCoroutine (SwitchToTargetLane ());
			}
		}

		if (health <= 0 && !isDamaged)
		{
			// Disabling the collider stops further bullets from counting while the explosion
			// plays.
			GetComponent<BoxCollider>().enabled = false;
			// Destroy Body
			isDamaged = true;
			StartCoroutine (DestroyObjs ());
		}
		else
		transform.Translate (-Vector3.forward * speed * (gameManager.curSpeed / 4.0f) * Time.deltaTime);
	}

	IEnumerator SwitchToTargetLane()
	{
		yield return null;
		// The switch happens only if the 5-unit sphere holds at most one collider, so a neighbour
		// nearby cancels it.
		Collider[] hitColliders = Physics.OverlapSphere (transform.position, 5.0f);
		if (hitColliders.Length <= 1) 
		{

			float targetXPos = 0.0f;
			// Exact comparison works because spawn x is copied from LanePoints. The left lane
			// moves right, the middle lane picks either side at random, and the right lane targets
			// its own x.
			if (initXPos == gameManager.LanePoints [0]) 
			{
				indicators [1].SetActive (true);
				targetXPos = gameManager.LanePoints [1];
			} 
			else if (initXPos == gameManager.LanePoints [1])
			{
				if (Random.Range (0, 10) < 5) 
				{
					indicators [0].SetActive (true);
					targetXPos = gameManager.LanePoints [0];
				} 
				else 
				{
					indicators [1].SetActive (true);
					targetXPos = gameManager.LanePoints [2];
				}
			}
			else if (initXPos == gameManager.LanePoints [2])
			{
				targetXPos = gameManager.LanePoints [2];
			}

			float t = 0.0f;
			// Each frame closes a fraction t of the remaining gap; with switchSpeed 0.1 the loop
			// runs about ten seconds, and most of the move happens early.
			while (t < 1.0f) 
			{
				transform.position = Vector3.Lerp (transform.position, new Vector3 (targetXPos, transform.position.y, transform.position.z), t);
				yield return null;

				t += Time.deltaTime * switchSpeed;
			}
		}
	}

	IEnumerator DestroyObjs()
	{
		if (vfxObj)
		{
			VFXManager.instance.PlayExplosion ();
		}
		gameManager.UpdateScore (50);
		fullBody.SetActive (false);
		explosion.SetActive (true);
		yield return new WaitForSeconds (0.3f);
		StopAllCoroutines ();
		Destroy (this.gameObject);
	}

	public void Shoot()
	{
		if (isShootable) 
		{
			ShootAtTarget (0, 0);
		}
	}

	public void ShootAtTarget(int srcPnt, int weaponType)
	{
		// Spawns Weapons[weaponType] at the position and rotation of SrcPoints[srcPnt]; Shoot uses
		// index 0 of each.
		Instantiate(Weapons[weaponType], SrcPoints[srcPnt].transform.position, SrcPoints[srcPnt].transform.rotation);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.transform.CompareTag ("bullet")) {
			health--;
		}
	}
}
