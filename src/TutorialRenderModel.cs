/*
 * Blinks buttons on a controller model by alternating each button's shared material between a
 * default and an active material. Each Blink method turns on a glow object and starts one looping
 * BlinkButton coroutine per button. The coroutines are recorded in blinkCoroutines, so StopBlink
 * can stop all of them, hide the glows and reset the materials.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialRenderModel : MonoBehaviour
{
    private const float BLINK_TIME = 0.2f;

    public Material DefualtMat;
    public Material ActiveButtonMat;
    public MeshRenderer TouchPad;
    public MeshRenderer Gripleft;
    public MeshRenderer GripRight;
    public MeshRenderer Trigger;
    public MeshRenderer PauseButton;

    public GameObject TouchPadGlow;
    public GameObject GripGlow;
    public GameObject TriggerGlow;
    public GameObject PauseMenuArrow;

    /// <summary>
    /// Created in Start, so a Blink call before Start runs would find it null.
    /// </summary>
    private List<Coroutine> blinkCoroutines;

    private void Start()
    {
        blinkCoroutines = new List<Coroutine>();
    }

    private void Update()
    {
        // The stopped coroutine stays in the list until StopBlink clears it.
        if(Input.GetKeyDown(KeyCode.Space) && blinkCoroutines.Count > 0)
        {
            // Stops only the first tracked blink.
            StopCoroutine(blinkCoroutines[0]);
        }
    }

    public void BlinkTouchPad()
    {
        TouchPadGlow.SetActive(true);
        Coroutine c1 = StartCoroutine(BlinkButton(TouchPad));
        blinkCoroutines.Add(c1);
    }

    public void BlinkGrips()
    {
        GripGlow.SetActive(true);
        Coroutine c1 = StartCoroutine(BlinkButton(Gripleft));
        Coroutine c2 = StartCoroutine(BlinkButton(GripRight));
        blinkCoroutines.Add(c1);
        blinkCoroutines.Add(c2);
    }

    public void BlinkTrigger()
    {
        TriggerGlow.SetActive(true);
        Coroutine c1 = StartCoroutine(BlinkButton(Trigger));
        blinkCoroutines.Add(c1);
    }
    public void BlinkPause()
    {
        PauseMenuArrow.SetActive(true);
        Coroutine c1 = StartCoroutine(BlinkButton(PauseButton));
        blinkCoroutines.Add(c1);
    }

    public void StopBlink()
    {
        TouchPadGlow.SetActive(false);
        GripGlow.SetActive(false);
        TriggerGlow.SetActive(false);
        TouchPad.sharedMaterial = DefualtMat;
        Gripleft.sharedMaterial = DefualtMat;
        GripRight.sharedMaterial = DefualtMat;
        Trigger.sharedMaterial = DefualtMat;
        foreach (Coroutine c in blinkCoroutines)
        {
            StopCoroutine(c);
        }
        // Emptying the list means later blinks start a fresh record.
        blinkCoroutines.Clear();
    }

    /// <summary>
    /// Loops until stopped, one full blink every 0.4 s: 0.2 s active, then 0.2 s default.
    /// </summary>
    private IEnumerator BlinkButton(MeshRenderer button)
    {
        while (true)
        {
            button.sharedMaterial = ActiveButtonMat;
            yield return new WaitForSeconds(BLINK_TIME);
            button.sharedMaterial = DefualtMat;
            yield return new WaitForSeconds(BLINK_TIME);
        }
    }

}
