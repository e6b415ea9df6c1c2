/*
 * Shows the energy value pushed into EnergyAmount either as an image fill from 0 to 1 or, with
 * Bars set, as up to 20 child objects that each stand for 5 energy. Bar mode only toggles the bars
 * between the old and new counts, which are tracked in currentBarsShow. It assumes all 20 bars
 * start visible unless energy is 0 at Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EnergyUI : MonoBehaviour
{
    public Image energy;
    public float drainRate = 30;
    public bool isDrainEnergy;
    private float fillAmount = 10;

    public float EnergyAmount;
    bool isInit = false;
    List<GameObject> EnergyBars;

    public bool Bars = false;

    int currentBarsShow = 20;
    float lastEnergy;

    private void Awake()
    {
        if (Bars)
        {
            lastEnergy = EnergyAmount;
            EnergyBars = new List<GameObject>();

            // Children are taken in hierarchy order, so bar i covers energy 5*i to 5*i+5.
            foreach (Transform child in transform)
            {
                EnergyBars.Add(child.gameObject);
            }

            if (Singleton<EnergyController>.I.m_CurrentEnergy == 0)
            {
                ShowEnergyBarRange(0, 20, false);
                currentBarsShow = 0;
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(EnergyAmount > 100)
        {
            EnergyAmount = 100;
        }
        if (EnergyAmount < 0)
        {
            EnergyAmount = 0;
        }

        if (!Bars)
        {
            energy.fillAmount = EnergyAmount / 100;
        }
        else
        {
            ShowEnergyBars();
        }
    }

    void ShowEnergyBars()
    {
        if(EnergyAmount == lastEnergy)
        {
            return;
        }

        if(EnergyAmount == 0)
        {
            ShowEnergyBarRange(0, currentBarsShow, false);
            currentBarsShow = 0;
            return;
        }

        // Truncates, so 37 energy shows 7 bars. Dropping from 10 hides bars 7 to 9, and rising
        // from 5 shows bars 5 and 6.
        int newBarShow = (int)(EnergyAmount / 5);

        if(newBarShow == currentBarsShow)
        {
            return;
        }

        if(newBarShow < currentBarsShow)
        {
            ShowEnergyBarRange(newBarShow, currentBarsShow, false);
        }
        else
        {
            ShowEnergyBarRange(currentBarsShow, newBarShow, true);
        }

        currentBarsShow = newBarShow;
    }

    void ShowEnergyBarRange(int low, int high, bool active)
    {
        for (int i = low; i < high; i++)
        {
            EnergyBars[i].SetActive(active);
        }
        // lastEnergy changes only when bars are toggled, so the early return in ShowEnergyBars
        // compares against the value at the last toggle.
        lastEnergy = EnergyAmount;
    }

    public int BarsShown()
    {
        return currentBarsShow;
    }
}
