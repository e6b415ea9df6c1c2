using UnityEngine;

/// <summary>
/// Gravity power-up: while the trigger is held it pulls the nearest ball to the paddle and holds
/// it there, draining energy. Releasing the trigger, or running out of energy, lets the ball go
/// along the paddle's forward axis at RELEASE_SPEED.
/// </summary>
public class GravityPaddlePU : PaddlePowerUp
{
    private const float DRAIN_RATE = 20;
    private const float PULL_SPEED = 30;
    private const float RELEASE_SPEED = 40;

    private BallVelocity m_Ball;
    private bool m_Pulling;

    public override void OnEnable()
    {
        base.OnEnable();
        UseAmount = DRAIN_RATE;
        Type = PowerUpTypes.GravityGun;
    }

    public override void TriggerDown()
    {
        m_Ball = NearestBall();
        if (m_Ball != null && Singleton<EnergyController>.I.m_CurrentEnergy > 0)
        {
            m_Pulling = true;
            Drain(true);
        }
    }

    /// <summary>
    /// BallVelocity heads the ball toward this transform and snaps it there within CATCH_DISTANCE.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (!m_Pulling)
        {
            return;
        }

        if (m_Ball == null || Singleton<EnergyController>.I.m_CurrentEnergy <= 0)
        {
            TriggerUp();
            return;
        }
        m_Ball.ForceChangeDirection(transform, PULL_SPEED);
    }

    public override void TriggerUp()
    {
        if (!m_Pulling)
        {
            return;
        }

        m_Pulling = false;
        Drain(false);
        if (m_Ball != null)
        {
            m_Ball.ForceChangeDirection(null);
            m_Ball.Velocity = transform.forward * RELEASE_SPEED;
        }
    }

    public override void OnDeactivate()
    {
        TriggerUp();
        base.OnDeactivate();
    }

    private BallVelocity NearestBall()
    {
        BallVelocity nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (BallVelocity ball in FindObjectsOfType<BallVelocity>())
        {
            float distance = Vector3.Distance(ball.transform.position, transform.position);
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearest = ball;
            }
        }
        return nearest;
    }
}
