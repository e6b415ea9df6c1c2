/*
 * Drives the power-up tutorial's touchpad menu. While a tutorial object is in the scene and the
 * wave and start text are live, grip presses drop the paddle back to no power-up, and touchpad
 * presses show, steer and hide the menu. Releasing the touchpad commits the highlighted power-up,
 * which is accepted only if it matches the one the tutorial allows. Each accepted pick resets the
 * tutorial's alert, switches its instructions and advances the step index.
 */
using UnityEngine;
using System.Collections;

public class TutorialTouchPadMenu : TouchPadMenu
{
    public PowerUpTypes selectablePowerUp;

    #region Public Variables
    /// <summary>
    /// Tutorial order of power-ups. PowerUpIndex starts at 1 (NONE) and only advances while it
    /// stays below this array's length.
    /// </summary>
    public PowerUpTypes[] sequenceList = new[]
    {
        PowerUpTypes.BigPaddle,
        PowerUpTypes.NONE,
        PowerUpTypes.LaserGun,
        PowerUpTypes.GravityGun,
        PowerUpTypes.Rocket
    };
    
    public int PowerUpIndex = 1;

    /// <summary>
    /// Seconds to wait after the paddle returns to normal before the laser gun step is shown.
    /// </summary>
    const float LASER_GUN_INSTRUCTION_DELAY = 0.50f;

    private bool tutorialStarted;

    public TextMesh TutorialText;
    public TextMesh NextIconText;
    public TextMesh InfoText;

    /// <summary>
    /// Set once the return-to-normal step has run, so later grip presses don't repeat it.
    /// </summary>
    public bool gripsClicked;
    #endregion
    #region Public Methods
    public override void Update()
    {
        SteamVR_Controller.Device device = SteamVR_Controller.Input((int)tObj.index);

        // All input is ignored unless a tutorial object exists and both the wave and the
        // tutorial's start text are active.
        if (FindObjectOfType<PowerUpTutorial>() || FindObjectOfType<MoveTutorialBlocks>())
        {
            if (Singleton<ArcadeMode>.I.PlayingWave && Singleton<PowerUpTutorial>.I.startTextShowing)
            {
                if (device.GetPressDown(SteamVR_Controller.ButtonMask.Grip))
                {
                    if (HandController.ActivePowerUp != null)
                    {
                        if (!hidingMenu)
                            StartCoroutine(HideUIButtons());

                        // Dropping from a real power-up to NONE counts as a tutorial step only
                        // once the next icon is showing. If NONE is already active, the event is
                        // simply sent again.
                        if (HandController.ActivePowerUp.Type != PowerUpTypes.NONE)
                        {
                            if (Singleton<PowerUpTutorial>.I.nextIconShowing)
                            {
                                StartCoroutine(HandController.SetPowerUpEvent(PowerUpTypes.NONE));
                                Singleton<PowerUpTutorial>.I.GripsClicked();
                                StartCoroutine(ReturnedToNormalPaddle());
                            }
                        }
                        else
                            StartCoroutine(HandController.SetPowerUpEvent(PowerUpTypes.NONE));
                    }
                }

                #region TouchPad Updates
                if (device.GetPress(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    // The axis is read again every frame the pad is held, so the highlight follows
                    // the thumb.
                    InputAxis = device.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0);

                    UpdateUISelection();

                    Singleton<PowerUpTutorial>.I.TouchPadHeldFirstTime();
                }

                if (device.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    if (!showingMenu)
                        StartCoroutine(ShowUIButtons());
                }

                if (device.GetPressUp(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    InputAxis = device.GetAxis(Valve.VR.EVRButtonId.k_EButton_Axis0);

                    // A zero axis on release selects and commits nothing, but the menu still
                    // hides.
                    if (InputAxis != Vector2.zero)
                    {
                        UpdateUISelection();

                        SetPowerUpOnPaddle();
                    }

                    if (!hidingMenu)
                        StartCoroutine(HideUIButtons());
                }
                #endregion
            }
        }
    }
    #endregion

    #region Private Methods
    #region Power-Up Setters
    protected override void SetPowerUpOnPaddle()
    {
        // Any pick other than the allowed power-up is refused with an alert sound and changes
        // nothing.
        if (PowerUp == (int)selectablePowerUp)
        {
            if (HandController.ActivePowerUp != null)
            {
                // Picking the power-up that is already active does nothing, not even the alert.
                if (PowerUp != (int)HandController.ActivePowerUp.Type)
                {
                    Singleton<PowerUpTutorial>.I.StopAlertVibration();

                    Singleton<PowerUpTutorial>.I.triggerClicked = false;
                    base.SetPowerUpOnPaddle();

                    if(selectablePowerUp == PowerUpTypes.Rocket)
                    {
                        // Energy is refilled to 100 whenever the rocket is picked.
                        Singleton<EnergyController>.I.m_CurrentEnergy = 100f;
                    }

                    Singleton<PowerUpTutorial>.I.SwitchInstructions(selectablePowerUp);

                    // The index stops at the last slot: with five entries it goes 1, 2, 3, 4 and
                    // then stays at 4.
                    if (PowerUpIndex + 1 < sequenceList.Length)
                    {
                        PowerUpIndex++;
                    }
                }
            }
            else
            {
                // With no active power-up, the same steps run without the duplicate check.
                Singleton<PowerUpTutorial>.I.StopAlertVibration();

                Singleton<PowerUpTutorial>.I.triggerClicked = false;
                base.SetPowerUpOnPaddle();

                if (selectablePowerUp == PowerUpTypes.Rocket)
                {
                    Singleton<EnergyController>.I.m_CurrentEnergy = 100f;
                }

                Singleton<PowerUpTutorial>.I.SwitchInstructions(selectablePowerUp);

                if (PowerUpIndex + 1 < sequenceList.Length)
                {
                    PowerUpIndex++;
                }
            }
        }
        else
        {            
            Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_Alert_01");
        }
    }
    /// <summary>
    /// Takes an enum value as an int and starts the alert vibration that a correct pick later
    /// stops.
    /// </summary>
    public void SetSelectablePowerUp(int index)
    {
        Singleton<PowerUpTutorial>.I.StartAlertVibration();

        selectablePowerUp = (PowerUpTypes)index;
    }
    IEnumerator ReturnedToNormalPaddle()
    {
        // Runs only the first time the paddle returns to NONE while NONE is the allowed pick.
        // After the delay, the tutorial moves on to the laser gun and blinks both triggers.
        if (!gripsClicked && selectablePowerUp == PowerUpTypes.NONE)
        {
            Debug.Log("grips clicked");
            yield return new WaitForSeconds(LASER_GUN_INSTRUCTION_DELAY);

            Singleton<PowerUpTutorialUI>.I.HideInstructionShowNext();
            Singleton<PowerUpTutorialUI>.I.SetActiveMenuIcon((int)PowerUpTypes.LaserGun);
            Singleton<PowerUpTutorial>.I.SwitchSelectable((int)PowerUpTypes.LaserGun);

            Singleton<PowerUpTutorialUI>.I.RightRenderModel.BlinkTrigger();
            Singleton<PowerUpTutorialUI>.I.LeftRenderModel.BlinkTrigger();

            gripsClicked = true;
        }
    }
    #endregion
    #endregion
}
