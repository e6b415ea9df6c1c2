using UnityEngine;

/// <summary>
/// A laser shot: flies along its forward axis at CurrentSpeed and is gone after hitting a block,
/// which Block breaks, or after MAX_DISTANCE.
/// </summary>
public class Laser : MonoBehaviour
{
    private const float MAX_DISTANCE = 100;

    // The pause menu sets this to 0 and back.
    public float CurrentSpeed = 50;

    private Vector3 m_StartPosition;

    private void Start()
    {
        m_StartPosition = transform.position;
    }

    private void FixedUpdate()
    {
        transform.position += transform.forward * CurrentSpeed * Time.fixedDeltaTime;

        if (Vector3.Distance(m_StartPosition, transform.position) > MAX_DISTANCE)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision c)
    {
        if (c.gameObject.GetComponent<Block>())
        {
            Destroy(gameObject);
        }
    }
}
