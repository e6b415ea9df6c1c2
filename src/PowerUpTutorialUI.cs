/*
 * Holds the tutorial's world-space prompts and shows, hides and highlights them for
 * PowerUpTutorial and the tutorial waves. Text objects scale in and out through the Tween
 * coroutine, menu icons are highlighted by swapping shared materials, and controller models blink
 * through TutorialRenderModel. Update watches the current wave and, once it reports cleared, hides
 * the instruction text and returns both paddles to no power-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpTutorialUI : Singleton<PowerUpTutorialUI>
{
    private const string GRIP_TEXT = "Click the grip buttons \n to return to normal paddle";

    private const string NEXT_ICON_TEXT = "Touch this icon next";

    /// <summary>
    /// Seconds used for both directions of Tween.
    /// </summary>
    private const float TWEEN_IN_DURATION = 1f;

    public Material ActiveHologramMat;
    public Material DefaultHologramMat;

    public GameObject InstructionText;
    public GameObject NextIconText;
    public GameObject RadialMenuBox;
    public GameObject RenderModel;

    public List<GameObject> ControllerModelMenus;
    public TutorialRenderModel LeftRenderModel;
    public TutorialRenderModel RightRenderModel;

    public TextMesh InstructionTextMesh;

    public GameObject EnergyArrows;

    public GameObject GameOverArrows;
    public GameObject GameOverZoneLaser;
    public GameObject GameOverZoneHoneyComb;


    //This can be changed, but needs to be in order of the PowerUpTypes enum
    public List<GameObject> MenuIcons;


    private bool FirstIconSet = false;

    /// <summary>
    /// This runs on every frame that the current wave reports cleared, so the paddle reset
    /// coroutines are started again on each such frame.
    /// </summary>
    void Update()
    {
        if (Singleton<ArcadeMode>.I.CurrentWave != null)
        {
            if (Singleton<ArcadeMode>.I.CurrentWave.Cleared())
            {
                InstructionText.SetActive(false);
                FirstIconSet = false;
                StartCoroutine(Singleton<ArcadeMode>.I.m_PC.GetLeftPaddle().SetPowerUpEvent(PowerUpTypes.NONE));
                StartCoroutine(Singleton<ArcadeMode>.I.m_PC.GetRightPaddle().SetPowerUpEvent(PowerUpTypes.NONE));
            }
        }
    }

    /// <summary>
    /// index follows the PowerUpTypes order of MenuIcons, and a value outside the list throws.
    /// Every icon is reset first, so only one stays highlighted.
    /// </summary>
    public void SetActiveMenuIcon(int index)
    {
        //Set all the icons to their default material
        foreach (GameObject icon in MenuIcons)
        {
            // sharedMaterial swaps the renderer's material asset without creating a per-object
            // copy.
            icon.GetComponent<MeshRenderer>().sharedMaterial = DefaultHologramMat;
        }
        //Set the passed in index material to the active material
        MenuIcons[index].GetComponent<MeshRenderer>().sharedMaterial = ActiveHologramMat;
    }
    //this is used to show a short text and icon to touch
    public void ShowNextInstructions(int index)
    {
        Debug.Log("showing instructions");
        // Tween ignores objects that are already active, so calling this again only updates the
        // text, the icon and the blinks.
        StartCoroutine(Tween(NextIconText, true));
        StartCoroutine(Tween(RadialMenuBox, true));
        NextIconText.GetComponentInChildren<TextMesh>().text = NEXT_ICON_TEXT;
        SetActiveMenuIcon(index);
        LeftRenderModel.BlinkTouchPad(); RightRenderModel.BlinkTouchPad();
        Singleton<PowerUpTutorial>.I.StartAlertVibration();
    }

    /// <summary>
    /// Turns off every controller glow menu and swaps the instruction text for the grip prompt.
    /// </summary>
    public void ShowGripInstructions()
    {
        foreach (GameObject menu in ControllerModelMenus)
        {
            menu.SetActive(false);
        }
        StartCoroutine(Tween(InstructionText, false));
        StartCoroutine(Tween(NextIconText, true));
        NextIconText.GetComponentInChildren<TextMesh>().text = GRIP_TEXT;
    }

    /// <summary>
    /// Each frame lerps from the current scale toward the target with t = elapsed / 1 s, so the
    /// motion eases: at 0.5 s, for example, it covers half the remaining gap. Tweening in restarts
    /// from zero scale and is skipped if obj is active; tweening out starts from full scale and
    /// deactivates obj at the end.
    /// </summary>
    public IEnumerator Tween(GameObject obj, bool tweenIn)
    {
        if (tweenIn)
        {
            if (obj.activeSelf)
                yield break;
            else
                obj.SetActive(true);
            obj.transform.localScale = Vector3.zero;
            float elapsedTime = 0;
            while (elapsedTime < TWEEN_IN_DURATION)
            {
                obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, Vector3.one, elapsedTime / TWEEN_IN_DURATION);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            obj.transform.localScale = Vector3.one;
            float elapsedTime = 0;
            while(elapsedTime < TWEEN_IN_DURATION)
            {
                obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, Vector3.zero, elapsedTime / TWEEN_IN_DURATION);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            obj.SetActive(false);
        }
    }

    /// <summary>
    /// Starts the alert, then swaps the original text for the "touch next" prompt and radial box
    /// and shows the controller model.
    /// </summary>
    public void HideInstructionShowNext()
    {
        Singleton<PowerUpTutorial>.I.StartAlertVibration();
        StartCoroutine(Tween(InstructionText, false));//Hide the original Instructions
        StartCoroutine(Tween(NextIconText, true));//Show the "Touch This Next" text
        NextIconText.GetComponentInChildren<TextMesh>().text = NEXT_ICON_TEXT;
        StartCoroutine(Tween(RadialMenuBox, true));
        RenderModel.SetActive(true);
    }

    /// <summary>
    /// Deactivates both at once, without tweening, so later Tween-in calls can bring them back.
    /// </summary>
    public void HideNextandIcons()
    {
        RadialMenuBox.SetActive(false);
        NextIconText.SetActive(false);
    }

    /// <summary>
    /// index into ControllerModelMenus; ShowGripInstructions turns all of them off again.
    /// </summary>
    public void ShowControllerGlow(int index)
    {
        ControllerModelMenus[index].SetActive(true);
    }

    public void ShowEnergyArrows(bool active)
    {
        EnergyArrows.SetActive(active);
    }
}
