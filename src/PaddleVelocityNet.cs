using UnityEngine;

/// <summary>
/// Paddle of the networked match, beside a PaddleVelocity. A ball touching it is sent along the
/// swing, or back off the face when the paddle is nearly still, as BallVelocity does. The hitter
/// plots the new path itself and hands it to the server through the local player, as
/// BallVelocityNet.ExtraTargets does.
/// </summary>
public class PaddleVelocityNet : MonoBehaviour
{
    private const float MIN_SWING = 0.06f;

    /// <summary>
    /// Set while the paddle is inside a DisablePaddleZone; the ball then passes through it.
    /// </summary>
    public bool DisableInput;

    private PaddleVelocity m_PaddleVelocity;

    void Awake()
    {
        m_PaddleVelocity = GetComponent<PaddleVelocity>();
    }

    void OnTriggerEnter(Collider other)
    {
        BallVelocityNet ball = other.GetComponent<BallVelocityNet>();
        // The local player is known once the ball's owner message has arrived.
        if (ball == null || DisableInput || ball.m_LocalPlayer == null)
        {
            return;
        }

        Vector3 direction = m_PaddleVelocity.Velocity;
        if (direction.magnitude < MIN_SWING)
        {
            // The face the ball comes against sends it back.
            Vector3 normal = m_PaddleVelocity.HittingNormal;
            direction = Vector3.Dot(ball.LastDirection, normal) < 0f ? normal : -normal;
        }

        uint[] targets = ball.GenerateTargets(ball.transform.position, direction.normalized);
        float[] times = ball.GetTimes(targets);
        ball.SetTargets(targets, times);
        ball.SetIgnore();
        ball.m_LocalPlayer.CallCmdSetBallTarget(targets, times, ball.m_Elapsed);
    }
}
