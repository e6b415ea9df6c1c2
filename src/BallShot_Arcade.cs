/*
 * Fires one ball along this object's forward axis ballSpawnTime seconds after the object is
 * enabled. isShot blocks further shots until the object is disabled and enabled again, which
 * resets the countdown.
 */
using UnityEngine;

public class BallShot_Arcade : MonoBehaviour {
    public GameObject ball;
    public float ballSpawnTime = 1f;
    public float ballSpeed = 600;

    private bool isShot = false;
    private float timer = 0;

    void OnEnable()
    {
        isShot = false;
        timer = ballSpawnTime;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0 && !isShot)
        {
            GameObject newBall = Instantiate(ball, transform.position, transform.rotation);
            newBall.GetComponent<Rigidbody>().AddForce(transform.forward * ballSpeed);
            isShot = true;
        }
    }
}
