/*
 * Keeps one energy value between 0 and 100, starting at 50, and pushes it every frame to the
 * energy displays of whichever arcade UI manager is present. Energy rises when HandController
 * reports a collected orb. It falls by per hand drain rates set through Drain and by single costs
 * through Use, which include the penalty for losing the last ball. The orb event subscription
 * lasts from OnEnable to OnDisable, and OnEnable also resets energy to 50.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnergyController : Singleton<EnergyController>
{
    //Events
    public delegate void EnergyUsed();
    public event EnergyUsed EnergyUsedStartEvent;
    public event EnergyUsed EnergyUsedStopEvent;

    //Constants
    const int START_ENERGY = 50;
    const float BALL_LOST_AMOUNT = 10f;

    public KeyValuePair<int, bool> HandUse;

    public bool isDraining_Right = false;
    public bool isDraining_Left = false;

    public float drainRate_Left = 0;
    public float drainRate_Right = 0;

    public float m_CurrentEnergy;
    public float CurrentEnergy
    {
        get;
        set;
    }

    public bool debugEnergy = false;
    int m_OrbsCollected = 0;

    void OnEnable()
    {
        m_CurrentEnergy = START_ENERGY;
        HandController.EnergyCollectedEvent += EnergyCollected;
    }

    void OnDisable()
    {
        HandController.EnergyCollectedEvent -= EnergyCollected;
    }

    // An orb that touches a paddle gives its energy and bursts.
    void EnergyCollected(Energy energy)
    {
        // SMALL gives 10, LARGE gives 30, and any other type gives 20.
        Gain(energy.EnergyType == EnergyType.SMALL ? Energy.SMALL_ENERGY : energy.EnergyType == EnergyType.LARGE ? Energy.LARGE_ENERGY : Energy.MEDIUM_ENERGY);
        energy.Explode();
    }

    // Update is called once per frame
    void Update()
    {
        // Clamping comes before draining, so within a frame the value can sit above 100 after Gain
        // or below 0 after a drain until the next frame.
        if(m_CurrentEnergy > 100)
        {
            m_CurrentEnergy = 100;
        }
        if (m_CurrentEnergy < 0)
        {
            m_CurrentEnergy = 0;
        }

        if(isDraining_Right || isDraining_Left)
        {
            if (m_CurrentEnergy > 0)
            {
                // Each hand drains at its own rate, which Drain sets to 0 when that hand stops.
                m_CurrentEnergy -= (drainRate_Left + drainRate_Right) * Time.deltaTime;
            }
        }

        // The endless UI manager is used when one exists in the scene, otherwise the standard one.
        if (FindObjectOfType<ArcadeUIManagerEndless>())
        {
            foreach(EnergyUI ui in Singleton<ArcadeUIManagerEndless>.I.EnergyUI)
            {
                ui.EnergyAmount = m_CurrentEnergy;
            }
        }
        else
        {
            foreach (EnergyUI ui in Singleton<ArcadeUIManager>.I.EnergyUI)
            {
                ui.EnergyAmount = m_CurrentEnergy;
            }
        }
    }

    public void Gain(float amount)
    {
        // Counts each gain; the 50th gain unlocks an achievement, and since the counter only grows
        // this happens once.
        if(++m_OrbsCollected == START_ENERGY)
            SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.ENDLESS_ACHIEVEMENT_05);

        m_CurrentEnergy += amount;
    }
    /// <summary>
    /// A cost larger than the current energy is refused whole: with 8 left, Use(10) changes
    /// nothing.
    /// </summary>
    public void Use(float cost)
    {
        if (m_CurrentEnergy - cost < 0)
        {
            return;
        }
        m_CurrentEnergy -= cost;
    }

    /// <summary>
    /// Hand values other than LEFT and RIGHT are ignored.
    /// </summary>
    public void Drain(bool isDrain, Hand_Vive hand, float rate = 0)
    {
        switch (hand)
        {
            case Hand_Vive.LEFT:
                isDraining_Left = isDrain;
                drainRate_Left = rate;
                break;
            case Hand_Vive.RIGHT:
                isDraining_Right = isDrain;
                drainRate_Right = rate;
                break;
        }
    }

    public void Reset()
    {
        m_CurrentEnergy = START_ENERGY;
    }
    public void LastBallLost()
    {
        Use(BALL_LOST_AMOUNT);
    }
}
