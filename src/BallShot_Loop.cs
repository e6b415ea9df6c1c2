/*
 * Fires a ball along this object's forward axis every ballSpawnTime seconds while enabled,
 * counting from the moment it is enabled.
 */
using UnityEngine;

public class BallShot_Loop : MonoBehaviour 
{
    public GameObject ball;
    public float ballSpawnTime = 1f;
    public float ballSpeed = 600;

    bool isShot = false;
    float timer = 0;

    void OnEnable()
    {
        isShot = false;
        timer = ballSpawnTime;

    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            GameObject newBall = Instantiate(ball, transform.position, transform.rotation);
            newBall.GetComponent<Rigidbody>().AddForce(transform.forward * ballSpeed);
            // The timer is reset rather than added to, so time that overshot zero is dropped and
            // each interval runs slightly long.
            timer = ballSpawnTime;
        }
    }
}
