using UnityEngine;

/// <summary>
/// Measures the paddle's velocity from how far it moved since the last frame. BallVelocity reads
/// it, with the face normal, when the ball hits the paddle.
/// </summary>
public class PaddleVelocity : MonoBehaviour
{
    public Vector3 Velocity { get; private set; }

    // The paddle's face lies in its local x and z axes.
    public Vector3 HittingNormal
    {
        get
        {
            return transform.up;
        }
    }

    private Vector3 m_PreviousPosition;

    private void OnEnable()
    {
        m_PreviousPosition = transform.position;
        Velocity = Vector3.zero;
    }

    private void Update()
    {
        Velocity = (transform.position - m_PreviousPosition) / Time.deltaTime;
        m_PreviousPosition = transform.position;
    }
}
