/*
 * Moves an obstacle toward the player and destroys it once it falls 20 units behind. Static
 * obstacles copy the manager's speed at spawn, and others pick an integer speed from 10 to 19.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfRcaer_TrafficObs : MonoBehaviour 
{
	GameObject playerVeh;
	float distBuffer = 20.0f;
	float speed = 10.0f;
	public GameObject explosion;
	bool isDamaged;
	public bool isStaticObs;
	InfRacer_GameManager gameManager;
	int health = 3;

	void Start ()
	{
		playerVeh = GameObject.FindGameObjectWithTag ("Player");
		gameManager = GameObject.FindGameObjectWithTag ("Logic").GetComponent<InfRacer_GameManager> ();
		if (!isStaticObs) {
			speed = Random.Range (10, 20);
		} else {
			speed = gameManager.speed;
		}
	}

	void Update()
	{
		if (transform.position.z < playerVeh.transform.position.z - distBuffer) {
			Destroy (this.gameObject);
		}
		if (health <= 0 && !isDamaged)
		{
			// Destroy Body
			isDamaged = true;
			// The isDamaged flag makes sure the destroy coroutine starts only once.
			StartCoroutine (DestroyObjs ());
		}
		else
		transform.Translate (-Vector3.forward * speed * Time.deltaTime);
	}

	IEnumerator DestroyObjs()
	{
		if (explosion) 
		{
			explosion.SetActive (true);
		}
		// The explosion stays visible for 0.2 seconds before the obstacle is removed.
		yield return new WaitForSeconds (0.2f);
		Destroy (this.gameObject);
	}
}
