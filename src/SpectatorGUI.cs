/*
 * Draws a camera menu in the screen's lower right and mirrors the endless mode's wave timer into
 * TimerText every frame. A toggle opens four view buttons and a cycle button. The first view turns
 * every camera off. Each other view activates one camera, then SetCamsOff raises cameraSwitched
 * and disables the rest. The cycle coroutine steps through the first three cameras ten seconds
 * apart, sharing currentCam with the view buttons. Two helpers map power-up types to icon textures
 * for the left and right boxes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class SpectatorGUI : MonoBehaviour
{

    public delegate void voidswitchCamera();
    /// <summary>
    /// SinglePlayerHeadMesh listens here and activates its head on the first switch.
    /// </summary>
    public static event voidswitchCamera cameraSwitched;

    const string TOOGLE_TEXT_SHOW = "Cameras";
    const string TOOGLE_TEXT_HIDE = "Hide Options";
    const string CYCLE_START = "Cycle Cameras";
    const string CYCLE_STOP = "Stop Cycle";
    const string CAM_1 = "First Person";
    const string CAM_2 = "Third Person";
    const string CAM_3 = "Top View";
    const string CAM_4 = "Rotating";

    const float BUTTON_HEIGHT = 25;
    const float BUTTON_WIDTH = 120;
    const float BUTTON_SPACING = 25;
    const float BUTTON_PADDING = 25;
    const int NUMBER_OF_BUTTONS = 4;
    const float CYCLE_DELAY = 10;

    public List<GameObject> Cameras;
    public GUIStyle buttonStyle;
    public Texture NoPowerUpIcon;
    public Texture BigPaddleIcon;
    public Texture LaserGunIcon;
    public Texture RocketLauncherIcon;
    public Texture GravityGunIcon;
    public Texture EnergyTic;
    Texture leftPaddleIconBox;
    Texture rightPaddleIconBox;

    /// <summary>
    /// Labels for the view buttons from bottom to top. Label k, counting from 1, goes with
    /// Cameras[k - 2]; the first label has no camera.
    /// </summary>
    string[] camText = new string[]{CAM_1, CAM_2, CAM_3, CAM_4
	};


    public string TimerText;
    public EnergyUI Energy;
    bool showingButtons = false;
    bool cycling = false;
    string buttonText;
    string cycleText;
    GameObject currentCam;

    Coroutine cameraCycle;


    public float ICONBOX_OFFSET = 100f;
    public float ICONBOX_OFFSETx = 100f;

    void OnEnable()
    {
        buttonText = TOOGLE_TEXT_SHOW;
        cycleText = CYCLE_START;
        // A cycle running when the component was disabled was stopped with it.
        cameraCycle = null;
        // TimerText is filled at once. When no endless UI exists, WaveTimer returns the current
        // value, so text set in the inspector is kept.
        TimerText = WaveTimer();
        // Each child is appended after any cameras already in the list and starts inactive.
        foreach (Transform Cam in this.transform)
        {
            Cameras.Add(Cam.gameObject);
            Cam.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // The search runs every frame, so TimerText follows the endless UI's text as it changes
        // and picks it up if that UI appears later.
        TimerText = WaveTimer();
    }

    // Only the endless scene has a wave timer; in the other solo scenes the text stays as it is.
    string WaveTimer()
    {
        ArcadeUIManagerEndless ui = FindObjectOfType<ArcadeUIManagerEndless>();
        return ui != null ? ui.WaveTimerText.text : TimerText;
    }

    void OnGUI()
    {
        // The toggle sits 25 pixels in from the right and bottom edges; on a 1920 by 1080 screen
        // its rectangle starts at (1775, 1030).
        if (GUI.Button(
                new Rect(Screen.width - BUTTON_WIDTH - BUTTON_PADDING, Screen.height - BUTTON_HEIGHT - BUTTON_PADDING, BUTTON_WIDTH, BUTTON_HEIGHT),
                buttonText,
                buttonStyle
            ))
        {
            showingButtons = !showingButtons;
        }
        else
        {
            // The label resets to the show text on every pass without a click. It is overridden
            // below while the menu is open, so the label follows showingButtons.
            buttonText = TOOGLE_TEXT_SHOW;
        }

        if (showingButtons)
        {
            buttonText = TOOGLE_TEXT_HIDE;
            for (int i = 1; i <= NUMBER_OF_BUTTONS; i++)
            {
                // Buttons stack upward, one button height apart. On a 1080-pixel screen, view 1
                // starts at y 1005 and view 4 at y 930.
                if (GUI.Button(
                        new Rect(Screen.width - BUTTON_WIDTH - BUTTON_PADDING, Screen.height - BUTTON_HEIGHT * i - BUTTON_PADDING * 2, BUTTON_WIDTH, BUTTON_HEIGHT),
                        camText[i - 1],
                        buttonStyle))
                {
                    if (i == 1)
                    {
                        currentCam = null;
                        SetCamsOff();
                    }
                    else
                    {
                        // The chosen camera must be activated here, because SetCamsOff only
                        // switches cameras off and skips currentCam.
                        Cameras[i - 2].SetActive(true);
                        currentCam = Cameras[i - 2];
                        SetCamsOff();
                    }
                }
            }
            if (GUI.Button(
                    new Rect(Screen.width - BUTTON_WIDTH - BUTTON_PADDING, Screen.height - BUTTON_HEIGHT * NUMBER_OF_BUTTONS - BUTTON_PADDING * 2 - BUTTON_SPACING, BUTTON_WIDTH, BUTTON_HEIGHT),
                    cycleText,
                    buttonStyle))
            {

                // The label resets here. When a cycle starts, the coroutine's first step runs
                // inside StartCoroutine and changes the label to the stop text.
                cycleText = CYCLE_START;
                if (cameraCycle == null)
                {
                    cycling = true;
                    cameraCycle = StartCoroutine(CameraCycleLoop());
                }
                else
                {
                    cycling = false;
                    StopCoroutine(cameraCycle);
                    cameraCycle = null;
                }


            }
        }

    }

    void SetCamsOff()
    {
        if (cameraSwitched != null)
        {
            cameraSwitched();
        }
        // Only the first three entries, one per camera view, are touched. With currentCam null,
        // all three are turned off.
        for (int i = 0; i < (NUMBER_OF_BUTTONS - 1); i++)
        {

            if (currentCam == null)
            {
                Cameras[i].SetActive(false);
            }
            else if (Cameras[i] != currentCam)
            {
                Cameras[i].SetActive(false);
            }
        }
    }

    IEnumerator CameraCycleLoop()
    {
        cycleText = CYCLE_STOP;

        while (cycling)
        {
            for (int i = 0; i < (NUMBER_OF_BUTTONS - 1); i++)
            {

                Cameras[i].SetActive(true);
                currentCam = Cameras[i];
                SetCamsOff();
                yield return new WaitForSeconds(CYCLE_DELAY);
            }
        }

    }
    /// <summary>
    /// Picks the left box's icon for a power-up type; any value without a case leaves the box as it
    /// was.
    /// </summary>
    void updateLeftPaddleIcon(PowerUpTypes type)
    {
        switch (type)
        {
            case PowerUpTypes.BigPaddle:
                leftPaddleIconBox = BigPaddleIcon;
                break;
            case PowerUpTypes.GravityGun:
                leftPaddleIconBox = GravityGunIcon;
                break;
            case PowerUpTypes.LaserGun:
                leftPaddleIconBox = LaserGunIcon;
                break;
            case PowerUpTypes.Rocket:
                leftPaddleIconBox = RocketLauncherIcon;
                break;
            case PowerUpTypes.NONE:
                leftPaddleIconBox = NoPowerUpIcon;
                break;

        }
    }
    /// <summary>
    /// Picks the right box's icon the same way as the left.
    /// </summary>
    void updateRightPaddleIcon(PowerUpTypes type)
    {
        switch (type)
        {
            case PowerUpTypes.BigPaddle:
                rightPaddleIconBox = BigPaddleIcon;
                break;
            case PowerUpTypes.GravityGun:
                rightPaddleIconBox = GravityGunIcon;
                break;
            case PowerUpTypes.LaserGun:
                rightPaddleIconBox = LaserGunIcon;
                break;
            case PowerUpTypes.Rocket:
                rightPaddleIconBox = RocketLauncherIcon;
                break;
            case PowerUpTypes.NONE:
                rightPaddleIconBox = NoPowerUpIcon;
                break;

        }
    }




}
