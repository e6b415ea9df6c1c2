/*
 * Moves a Pong paddle's Rigidbody each physics step, either from the Up/Down arrow keys or, when
 * isAI is set, toward the ball's height. Player impulses stop once vertical speed reaches
 * maxSpeed.
 */
using UnityEngine;

public class PongPaddle : MonoBehaviour {

    public Transform ball;
    public float moveSpeed = 1;
    public float maxSpeed = 3;
    public bool isAI = false;

    private Rigidbody rb;

    /// <summary>
    /// Requires a Rigidbody on the same object.
    /// </summary>
    void Awake () {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate () {
        if (isAI)
            MoveAI();
        else {

            if (Input.GetKey(KeyCode.UpArrow)) {
                // The limit equals maxSpeed: with maxSpeed 3, pushes stop at velocity.y 3.
                if (rb.velocity.y < (Vector3.up * maxSpeed).y)
                    rb.AddForce(Vector3.up * moveSpeed, ForceMode.Impulse);
            } else if (Input.GetKey(KeyCode.DownArrow)) {
                if (rb.velocity.y > (Vector3.down * maxSpeed).y)
                    rb.AddForce(Vector3.down * moveSpeed, ForceMode.Impulse);
            } else
                rb.velocity = Vector3.zero;

        }
    }

    /// <summary>
    /// Unlike player input, this has no speed cap, and it adds no force when the heights are equal.
    /// </summary>
    void MoveAI () {
        if (ball.position.y > transform.position.y)
            rb.AddForce(Vector3.up * moveSpeed, ForceMode.Impulse);
        
        if (ball.position.y < transform.position.y)
            rb.AddForce(Vector3.down * moveSpeed, ForceMode.Impulse);
    }

}
