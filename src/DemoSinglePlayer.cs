/*
 * Runs a repeating countdown, 4 seconds at first and then 7, and lets F12 recenter the VR display
 * pose through OVRManager.
 */
using UnityEngine;

public class DemoSinglePlayer : MonoBehaviour
{
    [SerializeField]
    private GameObject ballGO;
    [SerializeField]
    private Transform ballSpawnPoint;

    private float timer;
    private float ballSpawnTime = 7f;
    private float firstBallSpawnTime = 4f;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        timer = firstBallSpawnTime;
    }

    private void Update()
    {
        BallSpawnTimer();

        if (Input.GetKeyDown(KeyCode.F12))
            OVRManager.display.RecenterPose();
    }

    private void BallSpawnTimer()
    {
        // The timer must go below zero before it resets, so it spends one frame negative; e.g.
        // 0.01 minus a 0.02 frame gives -0.01, then 7.
        if (timer >= 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            timer = ballSpawnTime;
        }
    }
}
