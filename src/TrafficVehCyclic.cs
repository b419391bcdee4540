/*
 * Loops a car from startPos along its facing until it passes endPos on z, then sends it back. A
 * dir of 1 faces +z; any other value turns the car 180 degrees so it travels toward -z.
 */
using UnityEngine;

public class TrafficVehCyclic : MonoBehaviour 
{
	public Vector3 startPos;
	public Vector3 endPos;

	public float speed = 20.0f;
	public int dir = 1;
	void Start ()
	{
		transform.position = startPos;

		if (dir == 1) 
		{
			transform.rotation = Quaternion.Euler (0, 0, 0);
		}
		else
		{
			transform.rotation = Quaternion.Euler (0, 180, 0);
		}
	}

	void Update()
	{
		transform.Translate (Vector3.forward * speed * Time.deltaTime);

		if (dir == 1) 
		{
			if (transform.position.z > endPos.z) 
			{
				transform.position = startPos;
			}
		}
		else
		{
			if (transform.position.z < endPos.z) 
			{
				transform.position = startPos;
			}
		}
	}
}
