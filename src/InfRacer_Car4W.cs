/*
 * Drives the player's car during play: each frame the accelerometer's x reading slides it sideways
 * between -sideTargetPoint and sideTargetPoint and yaws CarBody toward the tilt. It shares state
 * with InfRacer_GameManager, reading its ready flag, speed and bullet count, setting its
 * boostSpeed, and reporting health changes and game over back to it. Shooting runs as a coroutine
 * guarded by isShooting, spawning Weapons prefabs at SrcPoints while Heroes play shoot and sit
 * animations.
 */
using UnityEngine;
using System.Collections;

public class InfRacer_Car4W : MonoBehaviour {
	
	#region NewUpdates
	public float sideTargetPoint;    //How far left or right the player can steer
	#endregion
	
	//Sensor Values
	private bool isMovingLeft;
	private bool isMovingRight;
	private bool isSensorMoving;
	private Vector3 dir; //device acel	
	private float initZPos;
	
	//Acceleration
	private float accel;
	
	
	//Car Body tilting
	public GameObject CarBody;
	
	public GameObject[] Weapons;
	public GameObject[] SrcPoints;
	public GameObject[] Heroes;
	//Soldier Shooting
	private InfRacer_GameManager gameManager;
	private bool isShooting;
	private float defSpeed;		
	
	
	public GameObject hitEffect;
	
	private GameObject bgmObj;
	private GameObject vfxObj;
	
	//NOS enabling
	public GameObject NOS;
	public float sideSpeed = 5f; 	 //how fast the player moves left and right
	public float turnSpeed = 5f; 	 //how fast the car tilts when moving left and right   
	public float maxTurnAngle = 10f; 	//maximum tilt angle of the car
	public float boostSpeed = 1.2f;  //give more acceleration to your vehicle per second
    
	/// <summary>
	/// Each enemy bullet removes 1, so the default of 3 survives two hits; an obstacle collision
	/// sets it straight to 0.
	/// </summary>
	public int health = 3;
	public float minEngineSoundPitch = 0.75f;
	public float maxEngineSoundPitch = 1.75f;
	
	private MyVehicleProp myVehProp;
	private AudioSource carAudio;
	
	// Use this for initialization
	void Start () {
		
		bgmObj = GameObject.FindGameObjectWithTag("bgm");
		vfxObj = GameObject.FindGameObjectWithTag("vfx");
		myVehProp = gameObject.GetComponent<MyVehicleProp>();
		
		carAudio = gameObject.GetComponent<AudioSource>();	
		// Sound preference 1, the default, plays engine audio at full volume; any other value
		// mutes it.
		int car_audio_state = PlayerPrefs.GetInt(GameData.PREFS_SOUND_STATE, 1);
		if(car_audio_state == 1) carAudio.volume = 1.0f;
		else carAudio.volume = 0.0f;
		
        hitEffect.SetActive(false);

        initZPos = transform.position.z;
		
		gameManager = GameObject.FindGameObjectWithTag("Logic").GetComponent<InfRacer_GameManager>();
		// The garage display hides Heroes on vehicles other than id 2; play turns them all back
		// on.
		for(int i = 0; i < Heroes.Length; i++)
			Heroes[i].SetActive(true);
		defSpeed = gameManager.speed;

	}
	
	
    void Update(){

		#region Accelerometer Sensor
		
		// Steering stops while the manager is not ready, time is frozen, or the pause panel is
		// open.
		if(!gameManager.isReady || Time.timeScale == 0 || gameManager.PanelPause.activeSelf) return;

		// Only dir.x is ever assigned, so normalizing caps the reading at 1. With x 0.5, sideSpeed
		// 5 and a 0.02 s frame, the car moves 0.5*0.02*5*4 = 0.2 units along its local x.
		dir.x = Input.acceleration.x;
        if (dir.sqrMagnitude > 1)
            dir.Normalize();
        dir *= Time.deltaTime * sideSpeed * 4.0f;
        transform.Translate(dir.x, 0, 0);		
		
		// After moving, x is clamped to the lane edges, and CarBody eases back to straight while
		// pinned there.
		if(transform.position.x >= sideTargetPoint)
		{
			transform.position = new Vector3(sideTargetPoint, transform.position.y, transform.position.z);
			CarBody.transform.rotation = Quaternion.Slerp(CarBody.transform.rotation, Quaternion.Euler(0, 0,0), Time.deltaTime * turnSpeed);			
		}
		else if(transform.position.x <= -sideTargetPoint)
		{
			transform.position = new Vector3(-sideTargetPoint, transform.position.y, transform.position.z);
			CarBody.transform.rotation = Quaternion.Slerp(CarBody.transform.rotation, Quaternion.Euler(0, 0,0), Time.deltaTime * turnSpeed);		
		}
		else
		{
			// Target yaw is 2*maxTurnAngle*acceleration.x: with maxTurnAngle 10 and x 0.5, the
			// body turns toward 10 degrees.
			CarBody.transform.rotation = Quaternion.Slerp(CarBody.transform.rotation, Quaternion.Euler(0, 2.0f * maxTurnAngle * Input.acceleration.x, 0), Time.deltaTime * turnSpeed);		
		}
		
		
		#endregion
		
    }
	
	public void ShootAtTarget(int srcNos, int weaponType)
	{
		// No shot without bullets. isShooting blocks new volleys until the coroutine ends, and one
		// bullet is deducted per volley, which is started with three source points and weapon
		// index 0.
		if(gameManager.GetBulletCnt() <= 0) return;
		
		if(!isShooting){
			isShooting = true;
			
			if(vfxObj)
			{
				VFXManager.instance.PlayShootTrigger();
			}
			
			gameManager.DeductBullet();
			StartCoroutine(ShootWithDelay(3, 0));
		}
	}
	
	private IEnumerator ShootWithDelay(int srcNos, int weaponType){
		// Vehicles other than 2 and 3 show all Heroes, fire from the first srcNos of them and hide
		// them again; Heroes and SrcPoints need at least srcNos entries. The volley takes 0.7 +
		// 0.5 = 1.2 s before isShooting clears.
		if(myVehProp.vehId != 2 && myVehProp.vehId != 3)
		{
			for(int i = 0; i < Heroes.Length; i++)
			{
				Heroes[i].SetActive(true);
			}

			for(int i = 0; i < srcNos; i++)
			{
				Heroes[i].GetComponent<Animation>().CrossFade("hero_shoot");
				Instantiate(Weapons[weaponType], SrcPoints[i].transform.position, SrcPoints[i].transform.rotation);
			}
			yield return new WaitForSeconds(0.7f);
			for(int i = 0; i < srcNos; i++)
			{
				Heroes[i].GetComponent<Animation>().CrossFade("hero_sit");
			}
			yield return new WaitForSeconds(0.5f);
			
			for(int i = 0; i < Heroes.Length; i++)
			{
				Heroes[i].SetActive(false);
			}
		}
		else
		{
			// Vehicles 2 and 3 animate only Heroes[0] but still spawn three projectiles from
			// SrcPoints 0 to 2, and leave the heroes visible; the next volley is possible after
			// 0.7 s.
			srcNos = 3;
			for(int i = 0; i < srcNos; i++)
			{
				Heroes[0].GetComponent<Animation>().CrossFade("hero_shoot");
				Instantiate(Weapons[weaponType], SrcPoints[i].transform.position, SrcPoints[i].transform.rotation);
			}
			yield return new WaitForSeconds(0.7f);
			for(int i = 0; i < srcNos; i++)
			{
				Heroes[0].GetComponent<Animation>().CrossFade("hero_sit");
			}
		}
		
		
		isShooting = false;
	}
	
	private void SensorMoveRight(){
		// Steps toward the right edge at sideSpeed per second and sets the direction flags that
		// SensorChangeCarRotation reads; at the edge both flags clear.
		if(transform.position.x < sideTargetPoint){
			isMovingLeft = false;
			isMovingRight = true;
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(sideTargetPoint, transform.position.y, transform.position.z), sideSpeed * Time.deltaTime);
        }else{
			isMovingLeft = false;
			isMovingRight = false;
        }

	}
		
	public void ApplyNOS()
	{
			gameManager.boostSpeed = boostSpeed;
			// Pitch target is Lerp(min, max, speed*10/600): at speed 30 that is 0.75 + 0.5*1.0 =
			// 1.25. Lerp clamps t, so Time.deltaTime*50 at 0.02 s is 1 and the pitch jumps
			// straight to the target.
			carAudio.pitch = Mathf.Lerp(carAudio.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, ((gameManager.speed * 10.0f)/600.0f)), Time.deltaTime * 50);
			
			NOS.SetActive(true);	
			gameManager.TurnONNOSEffect();		
	}
	
	public void StopNOS()
	{
			gameManager.boostSpeed = 1.0f;
			// Without boost the ratio is speed/400, so speed 30 gives t = 0.075 and a target near
			// 0.825.
			carAudio.pitch = Mathf.Lerp(carAudio.pitch, Mathf.Lerp(minEngineSoundPitch, maxEngineSoundPitch, ((gameManager.speed * 1.0f)/400.0f)), Time.deltaTime * 50);
			
			NOS.SetActive(false);
			gameManager.TurnOffNOSEffect();
	}
	
	
	
	private void SensorMoveLeft(){
		if(transform.position.x > -sideTargetPoint){            
			isMovingLeft = true;
			isMovingRight = false;
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(-sideTargetPoint, transform.position.y, transform.position.z), sideSpeed * Time.deltaTime);
        }else{
			isMovingLeft = false;
			isMovingRight = false;
        }
	
	}
	
	private void SensorChangeCarRotation(){
		if(isMovingLeft){
			// The sensor variant turns to half of maxTurnAngle; ChangeCarRotation uses the full
			// angle.
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, -maxTurnAngle/2.0f, 0), Time.deltaTime * turnSpeed);
		}else if(isMovingRight){
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, maxTurnAngle/2.0f, 0), Time.deltaTime * turnSpeed);
		}else{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * turnSpeed);
		}
	}
	
	
	private void MoveRight(){
	
		//if player not at right most end side
		if(transform.position.x < sideTargetPoint){
			isMovingLeft = false;
			isMovingRight = true;
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(sideTargetPoint, transform.position.y, transform.position.z), sideSpeed * Time.deltaTime);
        }else{
			isMovingLeft = false;
			isMovingRight = false;
        }
	
	}
	
	private void MoveLeft(){
	
		if(transform.position.x > -sideTargetPoint){            
			isMovingLeft = true;
			isMovingRight = false;
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(-sideTargetPoint, transform.position.y, transform.position.z), sideSpeed * Time.deltaTime);
        }else{
			isMovingLeft = false;
			isMovingRight = false;
        }
	
	}
	
	private void ChangeCarRotation(){
		if(isMovingLeft){
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, -maxTurnAngle, 0), Time.deltaTime * turnSpeed);
		}else if(isMovingRight){
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, maxTurnAngle, 0), Time.deltaTime * turnSpeed);
		}else{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, 0), Time.deltaTime * turnSpeed);
		}
	}

	
	void OnCollisionEnter(Collision col){
		if(col.transform.CompareTag("obstacle")){
			// An obstacle ends the run at once, whatever health remains; UpdateHealth is called
			// before GameOver.
			health = 0;
			if(vfxObj)
			{
				VFXManager.instance.PlayCrashSound();
			}
			
			gameManager.UpdateHealth();
			if(health == 0){
				CarBody.SetActive(false);
				gameManager.GameOver();	
			}
		}
	}
	
    void OnTriggerEnter(Collider col){
        if(col.transform.CompareTag("enemy_bullet_obs")){
			if(vfxObj)
			{
				VFXManager.instance.PlayHitSound();
			}
			
            StartCoroutine(PlayHitEffect());
            // Health falls by 1 per enemy bullet trigger, and PlayHitEffect flashes hitEffect for
            // 0.4 s.
            health = health - 1;
            gameManager.UpdateHealth();
            if(health == 0){
                CarBody.SetActive(false);
                gameManager.GameOver();
            }
        }
    }
	
    private IEnumerator PlayHitEffect(){
        hitEffect.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        hitEffect.SetActive(false);
    }
	
}
