/*
 * Drives the power-up tutorial as a chain of prompts: energy bars, holding the touchpad, the big
 * paddle, the grip buttons, then the laser, gravity and rocket guns. Each step advances through
 * its public entry points (TouchPadHeldFirstTime, SwitchInstructions, GripsClicked) and through
 * trigger events on the paddles, and SwitchSelectable tells both tutorial menus which item comes
 * next. Two TutorialTouchPadMenu instances split the work: one shows the instruction text and the
 * other is the menu in use, and SetActiveController swaps them. Vibration coroutines and button
 * blinks on PowerUpTutorialUI's models prompt the player at each step, while Update keeps energy
 * from running out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpTutorial : Singleton<PowerUpTutorial>
{
    public PlayerController playerController;
    public bool PaddlesActive;
    private int numberOfActivePaddles = 0;
    /// <summary>
    /// The two tutorial menus; SetActiveController makes the instruction menu whichever one is not
    /// active.
    /// </summary>
    public TutorialTouchPadMenu ActiveController;
    public TutorialTouchPadMenu InstructionController;
    public List<TutorialTouchPadMenu> tutorialMenus;
    public List<TouchPadMenu> normalMenus;

    private const string ENERGY_TEXT = "These are your energy bars \n powerups use energy";

    private const string START_TEXT = "Click and hold the touchpad \n to show power up options";
    private const string TOUCH_TEXT = "Hold the touchpad down";

    private const string NONE_TEXT = "Click the grip buttons \n to return to normal paddle";
    private const string BIGPADDLE_TEXT = "This paddle will let \n you cover more area";

    private const string LASERGUN_TEXT = "Pull the trigger to \n shoot a laser";
    private const string GRAVITYGUN_TEXT = "Pull the trigger to \n grab orbs and \n release to shoot them";
    private const string ROCKET_TEXT = "Pull the trigger to fire \n a rocket";

    /// <summary>
    /// Seconds a text stays up before the next prompt or icon appears.
    /// </summary>
    private const float TEXT_DISPLAY_DELAY = 4f;

    private const ushort VIBRATE_STRENGTH_HIGH = 550;
    private const ushort VIBRATE_STRENGTH_LOW = 300;
    private const float VIBRATE_DELAY = 3f;
    private const float VIBRATE_DELAY_LONG = 8f;
    private const float VIBRATE_INTERVAL_LONG = 0.5f;
    private const float VIBRATE_INTERVAL_SHORT = 0.3f;

    /// <summary>
    /// Holds the WaitAndVibrate coroutine. It is not cleared when that coroutine ends, so
    /// StartAlertVibration does nothing again until StopAlertVibration sets it back to null.
    /// </summary>
    private Coroutine vibrateCoroutine;
    private Coroutine pulseCoroutine;
    private bool held;
    private bool instructionsStarted;

    /// <summary>
    /// These record which hand's grips were prompted, so a repeated value 0 in SwitchInstructions
    /// pulses that same side.
    /// </summary>
    private bool leftGripsblinking;
    private bool rightGripsblinking;

    public HandController powerUpController;
    public bool triggerClicked;
    public bool nextIconShowing;
    public bool startTextShowing;

    /// <summary>
    /// Loop conditions for AlertPulse and DelayedDoubleVibrate; clearing one ends its loop at the
    /// next check.
    /// </summary>
    private bool doPulse = true;
    private bool doAlert = true;

    /// <summary>
    /// Last type handled by SwitchInstructions; it is -1 before any type has been shown.
    /// </summary>
    private int powerUpIndex = -1;

    /// <summary>
    /// While this is true and the big paddle is the current step, Update pins energy at 100; a
    /// rocket trigger click clears it.
    /// </summary>
    private bool MaxEnergy = true;

    void OnEnable()
    {
        playerController = Singleton<ArcadeMode>.I.m_PC;
        // Ball spawning stays off during the lesson until the gravity gun step turns it back on.
        Singleton<ArcadeMode>.I.BallSpawner.gameObject.SetActive(false);
        tutorialMenus = new List<TutorialTouchPadMenu>();
        normalMenus = new List<TouchPadMenu>();
        // Every TouchPadMenu in the scene is split by runtime type; the index accesses below need
        // at least two of each, or they throw.
        TouchPadMenu[] touchpadMenus = FindObjectsOfType<TouchPadMenu>();
        Debug.Log(touchpadMenus.Length);

        for (int i = 0; i < touchpadMenus.Length; i++)
        {
            if (touchpadMenus[i] is TutorialTouchPadMenu)
            {
                tutorialMenus.Add((TutorialTouchPadMenu)touchpadMenus[i]);
            }
            else
            {
                normalMenus.Add(touchpadMenus[i]);
            }
        }

        normalMenus[0].enabled = false;
        normalMenus[1].enabled = false;
        tutorialMenus[0].enabled = true;
        tutorialMenus[1].enabled = true;

        // The first tutorial menu starts as the text display and the second as the menu in use.
        InstructionController = tutorialMenus[0];
        ActiveController = tutorialMenus[1];

        // Subscribed here and removed in OnDisable, so a disabled tutorial stops reacting to
        // triggers.
        playerController.GetLeftPaddle().PaddleTriggerPressedDownEvent += TriggerClickedLeft;
        playerController.GetRightPaddle().PaddleTriggerPressedDownEvent += TriggerClickedRight;
    }

    private void OnDisable()
    {
        playerController.GetLeftPaddle().PaddleTriggerPressedDownEvent -= TriggerClickedLeft;
        playerController.GetRightPaddle().PaddleTriggerPressedDownEvent -= TriggerClickedRight;

        // Turning the tutorial off hands control back to the normal menus and leaves energy at 50.
        tutorialMenus[0].enabled = false;
        tutorialMenus[1].enabled = false;
        normalMenus[0].enabled = true;
        normalMenus[1].enabled = true;

        Singleton<EnergyController>.I.m_CurrentEnergy = 50;
        leftGripsblinking = false;
        rightGripsblinking = false;
    }

    void Update()
    {
        // Starts the lesson on the first frame a wave is playing; instructionsStarted keeps this
        // to once.
        if (!instructionsStarted)
        {
            if (Singleton<ArcadeMode>.I.PlayingWave)
            {
                instructionsStarted = true;
                InstructionController.InfoText.text = ENERGY_TEXT;
                StartCoroutine(Singleton<PowerUpTutorialUI>.I.Tween(Singleton<PowerUpTutorialUI>.I.InstructionText, true));
                Singleton<PowerUpTutorialUI>.I.ShowEnergyArrows(true);
                StartCoroutine(ShowFirstInstructions());
            }
        }

        if(powerUpIndex == (int)PowerUpTypes.BigPaddle && MaxEnergy)
        {
            Singleton<EnergyController>.I.m_CurrentEnergy = 100f;
        }

        // Energy never runs out during the tutorial: any drop to 0 or below refills it to 100.
        if(Singleton<EnergyController>.I.m_CurrentEnergy <= 0f)
        {
            Singleton<EnergyController>.I.m_CurrentEnergy = 100f;
        }
    }

    public IEnumerator ShowFirstInstructions()
    {
        // After 4 s, the energy text gives way to the touchpad prompt and the alert starts.
        yield return new WaitForSeconds(TEXT_DISPLAY_DELAY);

        startTextShowing = true;
        Singleton<PowerUpTutorialUI>.I.ShowEnergyArrows(false);//Hide the energy arrows
        InstructionController.InfoText.text = START_TEXT;
        
        StartAlertVibration();
    }
    //Called when the touchpads know which menu item they are selecting.
    public void SwitchInstructions(PowerUpTypes type)
    {
        // A type equal to powerUpIndex counts as a repeat; only a new type changes the text and
        // icons.
        if((int)type != powerUpIndex)
        {
            powerUpIndex = (int)type;
            // These objects are hidden at once, so the later Tween-in calls, which skip active
            // objects, can bring them back.
            Singleton<PowerUpTutorialUI>.I.HideNextandIcons();

            switch (type)
            {
                // BigPaddle leads to NONE, NONE leads to LaserGun, and the guns wait for trigger
                // clicks handled in the Clicks region.
                case PowerUpTypes.NONE:
                    InstructionController.InfoText.text = NONE_TEXT;
                    // After NONE, the laser gun's icon is the next one to highlight.
                    StartCoroutine(ShowNextIcon((int)PowerUpTypes.LaserGun));
                    break;

                case PowerUpTypes.BigPaddle:
                    InstructionController.InfoText.text = BIGPADDLE_TEXT;
                    StartCoroutine(Singleton<PowerUpTutorialUI>.I.Tween(Singleton<PowerUpTutorialUI>.I.RadialMenuBox, false));
                    // The NONE icon also starts the grip instructions in ShowNextIcon.
                    StartCoroutine(ShowNextIcon((int)PowerUpTypes.NONE));
                    break;

                case PowerUpTypes.LaserGun:
                    InstructionController.InfoText.text = LASERGUN_TEXT;
                    StartCoroutine(BlinkController(PowerUpTypes.LaserGun));
                    break;

                case PowerUpTypes.GravityGun:
                    InstructionController.InfoText.text = GRAVITYGUN_TEXT;
                    // Ball spawning resumes only at the gravity gun step and stops again at the
                    // rocket step.
                    Singleton<ArcadeMode>.I.BallSpawner.gameObject.SetActive(true);
                    Singleton<ArcadeMode>.I.BallSpawner.SpawnBall();
                    StartCoroutine(BlinkController(PowerUpTypes.GravityGun));
                    break;

                case PowerUpTypes.Rocket:
                    InstructionController.InfoText.text = ROCKET_TEXT;
                    Singleton<ArcadeMode>.I.BallSpawner.gameObject.SetActive(false);
                    StartCoroutine(BlinkController(PowerUpTypes.Rocket));
                    break;
            }
            // Tween skips the instruction text if it is already active, so this only animates
            // after it has been hidden.
            StartCoroutine(Singleton<PowerUpTutorialUI>.I.Tween(Singleton<PowerUpTutorialUI>.I.InstructionText, true));
        }
        else if((int)type == 0)
        {
            if(leftGripsblinking)
            {
                // The hand whose grips were prompted pulses again.
                StartPulseVibration((int)HandController.ControllerInfo.Left);
                Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkGrips();
                Singleton<PowerUpTutorialUI>.I.LeftRenderModel.BlinkGrips();
            }
            else
            {
                StartPulseVibration((int)HandController.ControllerInfo.Right);
                Singleton<PowerUpTutorialUI>.I.LeftRenderModel.BlinkGrips();
                Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkGrips();
            }
        }
    }


    /// <summary>
    /// After the text delay, highlights the menu icon at index; for the NONE icon it also asks for a grip
    /// click on the hand that still holds a power-up.
    /// </summary>
    public IEnumerator ShowNextIcon(int index)
    {
        yield return new WaitForSeconds(TEXT_DISPLAY_DELAY);

        // The icon is highlighted by material, replacing whichever icon was active before.
        nextIconShowing = true;
        Singleton<PowerUpTutorialUI>.I.SetActiveMenuIcon(index);
        if (index == (int)PowerUpTypes.NONE)
        {
            // Both menus start the grip step with gripsClicked false.
            ActiveController.gripsClicked = false;
            InstructionController.gripsClicked = false;
            Singleton<PowerUpTutorialUI>.I.ShowGripInstructions();
            // If the left paddle still holds any power-up, the left hand gets the grip prompt;
            // otherwise the right hand does.
            if (playerController.GetLeftPaddle().ActivePowerUp != null)
            {
                StartPulseVibration((int)HandController.ControllerInfo.Left);
                Singleton<PowerUpTutorialUI>.I.LeftRenderModel.BlinkGrips();
                leftGripsblinking = true;
            }
            else
            {
                StartPulseVibration((int)HandController.ControllerInfo.Right);
                Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkGrips();
                rightGripsblinking = true;
            }
        }
    }

    public void SetActiveController(TutorialTouchPadMenu controller)
    {
        ActiveController = controller;
        // If the controller is neither tutorial menu, tutorialMenus[0] becomes the instruction
        // menu.
        if (controller == tutorialMenus[0])
        {
            InstructionController = tutorialMenus[1];
        }
        else
        {
            InstructionController = tutorialMenus[0];
        }
    }

    /// <summary>
    /// Moves both menus and the UI hint to the same item; ShowNextInstructions also calls
    /// StartAlertVibration.
    /// </summary>
    public void SwitchSelectable(int index)
    {
        InstructionController.SetSelectablePowerUp(index);
        ActiveController.SetSelectablePowerUp(index);
        Singleton<PowerUpTutorialUI>.I.ShowNextInstructions(index);
    }
    #region VibrationControl
    //Called when the touchpad should alert the user.
    public void StartAlertVibration()
    {
        if (vibrateCoroutine == null)
        {
            doAlert = true;
            vibrateCoroutine = StartCoroutine(WaitAndVibrate());
        }
    }
    //Called when the user starts touching the pad first.
    public void StopAlertVibration()
    {
        // Stops the vibration and blinking on both sides and clears both loop flags, which ends
        // any running pulse or double-vibrate loop.
        playerController.GetLeftPaddle().StopVibration();
        playerController.GetRightPaddle().StopVibration();
        Singleton<PowerUpTutorialUI>.I.LeftRenderModel.StopBlink();
        Singleton<PowerUpTutorialUI>.I.RightRenderModel.StopBlink();
  
        if(vibrateCoroutine != null)
            StopCoroutine(vibrateCoroutine);
        vibrateCoroutine = null;

        doPulse = false;
        doAlert = false;
    }

    public void StartPulseVibration(int controller)
    {
        doPulse = true;
        // One pulse loop at a time: a repeated NONE replaces the running one.
        if (pulseCoroutine != null)
            StopCoroutine(pulseCoroutine);
        pulseCoroutine = StartCoroutine(AlertPulse(controller));
    }


    private IEnumerator WaitAndVibrate()
    {        
        // After 3 s, both touchpads blink and both paddles vibrate at high strength; nothing here
        // stops that, so it lasts until StopAlertVibration.
        yield return new WaitForSeconds(VIBRATE_DELAY);
        Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkTouchPad();
        Singleton<PowerUpTutorialUI>.I.LeftRenderModel.BlinkTouchPad();
        playerController.GetLeftPaddle().StartVibration(VIBRATE_STRENGTH_HIGH);
        playerController.GetRightPaddle().StartVibration(VIBRATE_STRENGTH_HIGH);
    }

  
    /// <summary>
    /// While doAlert holds, each cycle is a 3 s wait, 0.3 s low, 0.3 s high and another 3 s wait,
    /// 6.6 s per repeat.
    /// </summary>
    private IEnumerator DelayedDoubleVibrate()
    {
        Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkTouchPad();
        Singleton<PowerUpTutorialUI>.I.LeftRenderModel.BlinkTouchPad();
        while (doAlert)
        {
            yield return new WaitForSeconds(VIBRATE_DELAY);
            playerController.GetLeftPaddle().StartVibration(VIBRATE_STRENGTH_LOW);
            playerController.GetRightPaddle().StartVibration(VIBRATE_STRENGTH_LOW);
            yield return new WaitForSeconds(VIBRATE_INTERVAL_SHORT);
            playerController.GetLeftPaddle().StopVibration();
            playerController.GetRightPaddle().StopVibration();
            playerController.GetLeftPaddle().StartVibration(VIBRATE_STRENGTH_HIGH);
            playerController.GetRightPaddle().StartVibration(VIBRATE_STRENGTH_HIGH);
            yield return new WaitForSeconds(VIBRATE_INTERVAL_SHORT);
            playerController.GetLeftPaddle().StopVibration();
            playerController.GetRightPaddle().StopVibration();
            yield return new WaitForSeconds(VIBRATE_DELAY);
        }
    }

    private IEnumerator AlertPulse(int controller)
    {
        // Pulses the chosen hand for about 0.2 s every 0.5 s; any controller value other than Left
        // pulses the right hand.
        while (doPulse)
        {
            if(controller == (int)HandController.ControllerInfo.Left)
                playerController.GetLeftPaddle().PulseForDuration(0.19999999f, VIBRATE_STRENGTH_HIGH);
            else
                playerController.GetRightPaddle().PulseForDuration(0.19999999f, VIBRATE_STRENGTH_HIGH);

            yield return new WaitForSeconds(VIBRATE_INTERVAL_LONG);
        }
    }
    #endregion
    #region Clicks

    private void TriggerClickedLeft()
    {
        // Acts only on the hand BlinkController picked, and only while triggerClicked is false.
        // The held power-up, which must be non-null here, picks the next step: laser leads to
        // gravity gun, gravity gun to rocket, and rocket ends the energy pinning.
        if(powerUpController == playerController.GetLeftPaddle() && !triggerClicked)
        {
            triggerClicked = true;
            StopAlertVibration();
            if (playerController.GetLeftPaddle().ActivePowerUp.Type == PowerUpTypes.LaserGun)
            {
                SwitchSelectable((int)PowerUpTypes.GravityGun);
            }
            else if (playerController.GetLeftPaddle().ActivePowerUp.Type == PowerUpTypes.GravityGun)
            {
                SwitchSelectable((int)PowerUpTypes.Rocket);
            }
            else if (playerController.GetLeftPaddle().ActivePowerUp.Type == PowerUpTypes.Rocket)
            {
                MaxEnergy = false;
            }
        }
    }

    private void TriggerClickedRight()
    {
        // Mirrors TriggerClickedLeft for the right paddle.
        if (powerUpController == playerController.GetRightPaddle() && !triggerClicked)
        {
            triggerClicked = true;
            StopAlertVibration();
            if (playerController.GetRightPaddle().ActivePowerUp.Type == PowerUpTypes.LaserGun)
            {
                Debug.Log("in here sel");
                SwitchSelectable((int)PowerUpTypes.GravityGun);
            }
            else if(playerController.GetRightPaddle().ActivePowerUp.Type == PowerUpTypes.GravityGun)
            {
                SwitchSelectable((int)PowerUpTypes.Rocket);
            }
            else if (playerController.GetRightPaddle().ActivePowerUp.Type == PowerUpTypes.Rocket)
            {
                MaxEnergy = false;
            }
        }
    }

    /// <summary>
    /// The first touchpad hold moves the hint to the BigPaddle icon; later holds are ignored.
    /// </summary>
    public void TouchPadHeldFirstTime()
    {
        if (!held)
        {
            InstructionController.InfoText.text = TOUCH_TEXT;
            SwitchSelectable((int)PowerUpTypes.BigPaddle);
            held = true;
        }
    }

    /// <summary>
    /// The NONE index is passed after the grip click, then the alert restarts from a clean state.
    /// </summary>
    public void GripsClicked()
    {
        // StopAlertVibration sets vibrateCoroutine to null, which is what lets the following
        // StartAlertVibration run again.
        SwitchSelectable((int)PowerUpTypes.NONE);
        StopAlertVibration();
        StartAlertVibration();
    }
    #endregion

    /// <summary>
    /// Picks the hand that holds the given power-up: the left hand if its power-up matches,
    /// otherwise the right hand, including when the left hand holds none. That hand's trigger
    /// blinks, and only its clicks count.
    /// </summary>
    private IEnumerator BlinkController(PowerUpTypes type)
    {
        //This coroutine is used since the pause menu needs time to update after the power up is activated
        yield return new WaitForSeconds(0.1f);
        if(playerController.GetLeftPaddle().ActivePowerUp != null)
        {
            if(playerController.GetLeftPaddle().ActivePowerUp.Type == type)
            {
                Singleton<PowerUpTutorialUI>.I.LeftRenderModel.BlinkTrigger();
                powerUpController = playerController.GetLeftPaddle();
            }
            else
            {
                Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkTrigger();
                powerUpController = playerController.GetRightPaddle();
            }
        }
        else
        {
            Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkTrigger();
            powerUpController = playerController.GetRightPaddle();
        }
    }

}
