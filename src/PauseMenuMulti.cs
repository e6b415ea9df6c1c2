/*
 * Toggles a pause menu in the networked game from the application-menu button on either of the
 * first two listed controllers. Update rescans the scene for tracked objects until two with an
 * assigned index are listed, then polls both each frame. Showing and hiding the menu flips
 * isPaused and sets the PlayerControllerNet's state to MENU or IN_GAME.
 */
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public class PauseMenuMulti : MonoBehaviour
{

    public GameObject PauseMenuPrefab;

    private SteamVR_TrackedObject[] TrackedObjs;
    private List<SteamVR_TrackedObject> Controllers;
    private GameObject currentMenu;

    public bool isPaused = false;

    private void Awake()
    {
        // The menu object starts hidden, whatever its state in the scene.
        PauseMenuPrefab.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        Controllers = new List<SteamVR_TrackedObject>();
        GetControllers();
    }

    /// <summary>
    /// Adds tracked objects whose index is assigned and that are not yet listed, so repeated scans
    /// add no duplicates.
    /// </summary>
    void GetControllers()
    {
        TrackedObjs = FindObjectsOfType<SteamVR_TrackedObject>();
        foreach (SteamVR_TrackedObject o in TrackedObjs)
        {
            if (o.index != SteamVR_TrackedObject.EIndex.None && !Controllers.Contains(o))
            {
                Controllers.Add(o);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Controllers may lack an index at first, so the scan repeats each frame until two are
        // listed.
        if(Controllers.Count < 2)
        {
            GetControllers();
        }
        else
        {
                var device1 = SteamVR_Controller.Input((int)Controllers[0].index);
                var device2 = SteamVR_Controller.Input((int)Controllers[1].index);
                // A touch-down on either controller's menu button toggles the pause state.
                if (device1.GetTouchDown(SteamVR_Controller.ButtonMask.ApplicationMenu)
                    || device2.GetTouchDown(SteamVR_Controller.ButtonMask.ApplicationMenu))
                {
                    if (!isPaused)
                    {
                        ShowPauseMenu();
                    }
                    else if (isPaused)
                    {
                        HidePauseMenu();
                    }
                }
        }
    }

    void ShowPauseMenu()
    {
        isPaused = true;
        PauseMenuPrefab.SetActive(true);
        // Looks up the PlayerControllerNet on each call, so one must exist in the scene.
        FindObjectOfType<PlayerControllerNet>().SetNetPlayerState(NetPlayerState.MENU);
    }

    /// <summary>
    /// Public, so it can be called from outside as well as by the toggle in Update.
    /// </summary>
    public void HidePauseMenu()
    {
        isPaused = false;
        PauseMenuPrefab.SetActive(false);
        FindObjectOfType<PlayerControllerNet>().SetNetPlayerState(NetPlayerState.IN_GAME);
    }
}
