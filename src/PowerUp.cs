/*
 * Moves a pickup toward the player at 1.5 times a quarter of the manager's speed and destroys it
 * 20 units behind. On touching the Player, it passes its own tag to UpdatePower and destroys
 * itself.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour 
{
	GameObject playerVeh;
	float distBuffer = 20.0f;
	float speed = 1.5f;
	InfRacer_GameManager gameManager;
	void Start ()
	{
		playerVeh = GameObject.FindGameObjectWithTag ("Player");
		gameManager = GameObject.FindGameObjectWithTag ("Logic").GetComponent<InfRacer_GameManager> ();
	}

	void Update()
	{
		if (Time.timeScale == 0 || gameManager.PanelPause.activeSelf)
			return;
		
		if (transform.position.z < playerVeh.transform.position.z - distBuffer) {
			Destroy (this.gameObject);
		}
		transform.Translate (-Vector3.forward * speed * (gameManager.speed/4.0f) * Time.deltaTime);
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.transform.tag.Equals ("Player")) 
		{
			gameManager.UpdatePower (this.gameObject.transform.tag);
			Destroy (this.gameObject);
		}
	}
}
