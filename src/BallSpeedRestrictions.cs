/*
 * Keeps a rigidbody's speed between 20 and 35 in every physics step by rescaling its velocity
 * while keeping its direction.
 */
using UnityEngine;

public class BallSpeedRestrictions : MonoBehaviour 
{
    Rigidbody Ball;
    private float MaxSpeed = 35;
    private float MinSpeed = 20;
	void Awake () 
    {
        Ball = GetComponent<Rigidbody>();
	}
	
    void FixedUpdate()
    {
        if(Ball.velocity.magnitude > MaxSpeed)
        {
            Ball.velocity = Ball.velocity.normalized * MaxSpeed;
        }

        // A zero velocity normalizes to zero, so a stopped body stays stopped.
        if(Ball.velocity.magnitude < MinSpeed)
        {
            Ball.velocity = Ball.velocity.normalized * MinSpeed;
        }
    }
}
