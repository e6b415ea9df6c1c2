/*
 * When a Paddle-layer collider enters this trigger, this object joins the paddle's parent and the
 * paddle snaps to its position.
 */
using UnityEngine;

public class PaddleSelect : MonoBehaviour
{
	// Use this for initialization
	void Awake () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Paddle"))
        {
            Transform move = other.transform.parent;
            gameObject.transform.parent = move;
            other.gameObject.transform.position = gameObject.transform.position;

        }
    }
}
