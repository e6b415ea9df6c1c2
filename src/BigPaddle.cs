using UnityEngine;

/// <summary>
/// Big paddle power-up: the paddle's face grows while it is active, draining energy, and goes
/// back to its size when deactivated. HandController returns to the default paddle when the energy
/// runs out.
/// </summary>
public class BigPaddle : PaddlePowerUp
{
    private const float DRAIN_RATE = 5;
    private const float GROW_SCALE = 2;

    private Vector3 m_NormalScale;

    private void Awake()
    {
        m_NormalScale = transform.localScale;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        UseAmount = DRAIN_RATE;
        Type = PowerUpTypes.BigPaddle;
    }

    /// <summary>
    /// The face is in the local x and z axes, as SmallPaddlePU shrinks it; y keeps its size.
    /// </summary>
    public override void OnActivate(float PowerUpDuration = 0, Transform objTransform = null, Hand_Vive vHand = default(Hand_Vive))
    {
        base.OnActivate(PowerUpDuration, objTransform, vHand);
        transform.localScale = new Vector3(m_NormalScale.x * GROW_SCALE, m_NormalScale.y, m_NormalScale.z * GROW_SCALE);
        Drain(true);
    }

    public override void OnDeactivate()
    {
        transform.localScale = m_NormalScale;
        Drain(false);
        base.OnDeactivate();
    }
}
