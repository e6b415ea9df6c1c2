/*
 * Pushes the ball with an impulse along a stored direction on each physics step while its speed is
 * at most maxSpeed. Every collision mirrors that direction about the first contact normal.
 */
using UnityEngine;

public class PongBall : MonoBehaviour
{

	private Vector3 Velocity;
	private Rigidbody rb;
    public float moveSpeed = 1.0F;
    public float maxSpeed = 1.0F;

	void Awake()
	{
		rb = GetComponent<Rigidbody> ();
		Velocity = Vector3.right;
	}

	void FixedUpdate()
	{
        if (rb.velocity.magnitude > maxSpeed)
        {
            return;
        }

        rb.AddForce ( Velocity * moveSpeed, ForceMode.Impulse);
	}

	void OnCollisionEnter(Collision col)
	{
		Rigidbody paddle = col.gameObject.GetComponent<Rigidbody> ();
		float hitFactor = 1f;

		if (paddle) {
			hitFactor = (paddle.velocity.y > 1.0f ? paddle.velocity.y : 1.0f);
		}

		Velocity = Vector3.Reflect (Velocity, col.contacts[0].normal);
        
	}
}
