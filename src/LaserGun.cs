using UnityEngine;

/// <summary>
/// Laser power-up: each trigger click fires one laser while energy is at least LASER_COST.
/// </summary>
public class LaserGun : PaddlePowerUp
{
    private const int LASER_COST = 10;

    // Hidden like RocketLauncher's prototype; clones fly from its position and rotation.
    public GameObject m_LaserPrototype;

    public override void OnEnable()
    {
        base.OnEnable();
        UseAmount = LASER_COST;
        Type = PowerUpTypes.LaserGun;
        m_LaserPrototype.SetActive(false);
    }

    public override void TriggerClicked()
    {
        if (Singleton<EnergyController>.I.m_CurrentEnergy >= UseAmount)
        {
            UseEnergy();
            GameObject laser = Instantiate(m_LaserPrototype, m_LaserPrototype.transform.position, m_LaserPrototype.transform.rotation);
            laser.SetActive(true);
        }
    }
}
