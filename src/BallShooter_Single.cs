/*
 * Fires a copy of the ball prefab from this transform every ballSpawnTime seconds by pushing its
 * Rigidbody along the transform's axis, optionally alternating direction between shots.
 */
using UnityEngine;

public class BallShooter_Single : MonoBehaviour 
{
	public GameObject ball;

	public float ballSpawnTime = 4.0f;
	private float timer;

	public float ballSpeed = 400.0f;

	public bool alternateShots;
	private bool alternateDirection;
	

	void Awake()
	{
		timer = ballSpawnTime;
	}

	
	void Update()
	{
		timer -= Time.deltaTime;
		
		if (timer <= 0.0f)
		{
			GameObject newBall = Instantiate(ball, transform.position, transform.rotation);

			// alternateDirection starts false, so the first shot goes along -forward, as does
			// every shot when alternateShots is off.
			if (alternateDirection)
			{
				newBall.GetComponent<Rigidbody>().AddForce(transform.forward * ballSpeed);
			} else
			{
				newBall.GetComponent<Rigidbody>().AddForce(transform.forward * -1.0f * ballSpeed);
			}

			if (alternateShots)
			{
				alternateDirection = !alternateDirection;
			}
			
			// Resets rather than subtracting, so frame overshoot is dropped and at most one ball
			// spawns per frame.
			timer = ballSpawnTime;
		}
	}
}
