/*
 * Moves an enemy bullet forward at a rate scaled by the game manager's speed, removing it beyond
 * 50 units from the player or on touching the player.
 */
using UnityEngine;

public class GunBulletRev : MonoBehaviour {
	
	
	private GameObject playerVeh;
	
	private InfRacer_GameManager gameManager;
	
	float speed = 2.0f;
	float bulletRange = 50.0f;
	
	// Use this for initialization
	void Start () {
		
		playerVeh = GameObject.FindGameObjectWithTag("Player");
		gameManager = GameObject.FindGameObjectWithTag("Logic").GetComponent<InfRacer_GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Vector3.Distance(transform.position, playerVeh.transform.position) > bulletRange)
			Destroy(gameObject);		
		
		if(!gameManager.isReady) return;
		
		
		// Rate is 2 times gameManager.speed/4: a game speed of 8 gives 4 units per second. The
		// range check above runs even while not ready.
		transform.Translate(Vector3.forward * speed * (gameManager.speed / 4.0f) * Time.deltaTime);
	}
	

	void OnTriggerEnter(Collider col)
	{
		if(col.transform.CompareTag("Player"))
		{
			Destroy(gameObject);	
		}
		
	}
	
	
}
