/*
 * Moves a player bullet forward each frame at a speed set by the saved weapon id, and removes it
 * beyond that weapon's range from the Player object or on any hit.
 */
using UnityEngine;

public class GunBullet : MonoBehaviour {
	
	
	private GameObject playerVeh;
	
	private int currentWeaponId;
	
	/// <summary>
	/// Weapon id n uses entry n-1: weapon 3 travels 40 units per second and is removed beyond 38
	/// units.
	/// </summary>
	private float[] bulletSpeeds = {20, 30, 40, 45, 50}; //bullet speed per weapon
	private float[] bulletRanges = {30, 35, 38, 45, 60};  //max bullet range
	
	
	// Use this for initialization
	void Start () {
		playerVeh = GameObject.FindGameObjectWithTag("Player");
		currentWeaponId = PlayerPrefs.GetInt("PREFS_CUR_WEAPONID", 1);
	}
	
	// Update is called once per frame
	void Update () {
	
		transform.Translate(Vector3.forward * bulletSpeeds[currentWeaponId-1] * Time.deltaTime);
		if(Vector3.Distance(transform.position, playerVeh.transform.position) > bulletRanges[currentWeaponId-1])
			Destroy(gameObject);
		
	}
	
	void OnCollisionEnter(Collision col)
	{
		Destroy(gameObject);
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(!col.transform.CompareTag("Player"))
		{
			Destroy(gameObject);	
		}
		
	}
	
	
}
