/*
 * Holds a public force of 50 by default; Start does nothing.
 */
using UnityEngine;

public class testBall : MonoBehaviour {


    public float force = 50;

    private void Start() {
    }
}
