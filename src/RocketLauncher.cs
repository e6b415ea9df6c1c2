/*
 * Keeps one rocket loaded on the paddle while energy allows, and spends energy to fire it. Each
 * rocket is a clone of a hidden prototype made by Reload, either full-size on activation or grown
 * in over 0.2 s when Update finds no current rocket. Update also destroys a loaded, unfired rocket
 * once energy drops below the cost. m_Fired protects a fired rocket from that and blocks a second
 * shot until the next reload.
 */
using UnityEngine;
using System.Collections;

public class RocketLauncher : PaddlePowerUp
{
    private const int ROCKET_COST = 100;
    private const float SHOOT_DURATION = 1;

    public GameObject ShootFX;
    public GameObject m_RocketPrototype;

    private Rocket m_CurrentRocket;
    private bool m_Fired;

    public override void OnEnable()
    {
        base.OnEnable();
        UseAmount = ROCKET_COST;
        Type = PowerUpTypes.Rocket;
        // The prototype is hidden so that only its clones show. Reload re-enables it just for the
        // cloning, because Instantiate copies the active state.
        m_RocketPrototype.SetActive(false);
    }

    public void FireRocket()
    {
        if(m_CurrentRocket != null)
        {
            m_Fired = true;
            m_CurrentRocket.Fire();
            StartCoroutine(PlayShootFX());
        }
    }

    private void Reload(bool _Immediate)
    {
        m_Fired = false;
        m_RocketPrototype.SetActive(true);

        GameObject _NewRocket = Instantiate(m_RocketPrototype);
        m_RocketPrototype.SetActive(false);
        _NewRocket.transform.SetParent(transform);
        // The clone is placed at the prototype's world position after parenting, so it starts
        // where the prototype sits.
        _NewRocket.transform.position = m_RocketPrototype.transform.position;
        // A delayed reload starts at 1% size for ScaleRocketIn to grow; an immediate one is
        // full-size at once.
        _NewRocket.transform.localScale = _Immediate ? m_RocketPrototype.transform.localScale : Vector3.one * 0.01f;
        _NewRocket.transform.rotation = m_RocketPrototype.transform.rotation;
        _NewRocket.SetActive(true);
        m_CurrentRocket = _NewRocket.GetComponent<Rocket>();

        if (!_Immediate) StartCoroutine(ScaleRocketIn());
    }

    private IEnumerator ScaleRocketIn()
    {
        float elapsed = 0;
        var currScale = m_CurrentRocket.transform.localScale;
        // t = elapsed / 0.2, so after 0.1 s the rocket is halfway between 1% and full size, and
        // Vector3.Lerp clamps the last overshooting step to full size.
        while (elapsed < 0.2f)
        {
            elapsed += Time.deltaTime;
            m_CurrentRocket.transform.localScale = Vector3.Lerp(currScale, m_RocketPrototype.transform.localScale, elapsed / 0.2f);
            yield return null;
        }
    }

    private IEnumerator PlayShootFX()
    {
        ShootFX.SetActive(true);
        yield return new WaitForSeconds(SHOOT_DURATION);
        ShootFX.SetActive(false);
    }

    public override void OnActivate(float PowerUpDuration = 0, Transform objTransform = null, Hand_Vive vHand = default(Hand_Vive))
    {
        base.OnActivate(PowerUpDuration, objTransform, vHand);
        if (Singleton<EnergyController>.I.m_CurrentEnergy >= UseAmount)
        {
            Reload(true);
        }
    }

    public override void Update()
    {
        base.Update();
        // Unity reports a destroyed rocket as null, so this reloads once the old one is gone and
        // the energy covers the cost.
        if (m_CurrentRocket == null && Singleton<EnergyController>.I.m_CurrentEnergy >= UseAmount)
        {
            Reload(false);
        }

        // Energy falling below the cost, for example because it was spent elsewhere, removes a
        // loaded rocket, but never one already fired.
        if (m_CurrentRocket != null && Singleton<EnergyController>.I.m_CurrentEnergy < UseAmount && !m_Fired)
        {
            Destroy(m_CurrentRocket.gameObject);
        }
    }

    public override void TriggerClicked()
    {
        if (Singleton<EnergyController>.I.m_CurrentEnergy >= UseAmount && m_CurrentRocket != null && !m_Fired)
        {
            // Energy is deducted before firing, and only when a loaded, unfired rocket exists, so a
            // trigger press with no rocket costs nothing.
            Singleton<EnergyController>.I.m_CurrentEnergy -= UseAmount;
            FireRocket();
        }
    }
}
