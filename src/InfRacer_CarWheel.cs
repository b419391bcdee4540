using UnityEngine;

/// <summary>
/// Spins the wheel in proportion to game speed; does nothing when no Logic object is found.
/// </summary>
public class InfRacer_CarWheel : MonoBehaviour {
	
	private InfRacer_GameManager gameManager;
	
	// Use this for initialization
	void Start () {
		GameObject logicGObj = GameObject.FindGameObjectWithTag("Logic");
		if(logicGObj)
		{
			gameManager = logicGObj.GetComponent<InfRacer_GameManager>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(gameManager)
		{
			// The rotation is per frame, not scaled by deltaTime, so the spin rate depends on
			// frame rate.
			transform.Rotate(Vector3.right * gameManager.speed);
		}
		
	}
}
