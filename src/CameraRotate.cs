/*
 * Moves the object back and forth along the world x axis between -50 and 50, turning it to face
 * LookAtTarget every frame. Reaching either end starts SwitchDirDelay. That coroutine halts
 * movement for two seconds, then restores the speed from RotateSpeed and flips forwardDir.
 */
using UnityEngine;
using System.Collections;

public class CameraRotate : MonoBehaviour
{

    private const float RANGE_MIN = -50;
    private const float RANGE_MAX = 50;
    private const float SWITCH_DIR_DELAY = 2;

    public bool forwardDir = true;
    public float RotateSpeed = 1.0f;
    private float CurrentRotateSpeed;

    public Transform LookAtTarget;

    // Use this for initialization
    void Start()
    {
        CurrentRotateSpeed = RotateSpeed;
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(LookAtTarget);

        if (transform.position.x >= RANGE_MAX && forwardDir)
        {
            StartCoroutine(SwitchDirDelay(false));
        }
        if (transform.position.x <= RANGE_MIN && !forwardDir)
        {
            StartCoroutine(SwitchDirDelay(true));
        }

        if (gameObject.activeSelf)
        {
            Rotate();
        }
    }

    void Rotate()
    {
        if (forwardDir)
        {
            // Lerping toward a point 10 units ahead moves 10 × deltaTime × speed while that
            // fraction stays at most 1. At speed 1 and 50 frames per second that is 0.2 units per
            // frame, or 10 units per second.
            transform.position = Vector3.Lerp(transform.position, transform.position + new Vector3(10, 0, 0), Time.deltaTime * CurrentRotateSpeed);
        }
        else
        {
            transform.position = Vector3.Lerp(transform.position, transform.position + new Vector3(-10, 0, 0), Time.deltaTime * CurrentRotateSpeed);
        }
    }

    IEnumerator SwitchDirDelay(bool newForward)
    {
        CurrentRotateSpeed = 0;
        yield return new WaitForSeconds(SWITCH_DIR_DELAY);
        CurrentRotateSpeed = RotateSpeed;
        forwardDir = newForward;
    }
}
