/*
 * Shows a radial power-up menu on a tracked controller's touchpad and applies the chosen power-up
 * to the hand. Awake builds one invisible region per slot around a unit circle. Each frame while
 * the game is running, the touch axis is matched to the nearest region, which highlights its slot.
 * Releasing the touchpad with a nonzero axis sends that selection to HandController, and the grip
 * clears it. The show and hide coroutines share showingMenu and hidingMenu, so starting one stops
 * the other's tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valve.VR;
using UnityEngine.UI;

public class TouchPadMenu : MonoBehaviour {
    const float TWEEN_IN_DURATION = 1;
    const float TWEEN_OUT_DURATION = 0.5f;
    public Material ActiveMat;
    public Material DefaultMat;
    public List<GameObject> PowerUpSlots;
    public GameObject UIButtons;
    public HandController HandController;

    public int NumberOfMenus = 5;
    private Vector3 REGION_SCALE = new Vector3(0.3f, 0.3f, 0.3f);
    private int newPowerUp;

    /// <summary>
    /// Static, so every menu instance shares it, and each Awake resets it to false; it turns true
    /// whenever a selection is applied.
    /// </summary>
    public static bool UsedPowerUp = false;

    Vector2 result;
    List<GameObject> circleRegions;
    /// <summary>
    /// Index of the last highlighted slot, which is also cast to PowerUpTypes when applied, so the
    /// slot order must match the enum values.
    /// </summary>
    protected int PowerUp;
    protected Vector2 InputAxis;
    protected SteamVR_TrackedObject tObj;

    protected bool endlessMode;
    protected bool hidingMenu;
    protected bool showingMenu;


    private void Awake() {
        circleRegions = new List<GameObject>();
        tObj = GetComponentInParent<SteamVR_TrackedObject>();

        // The slot count overrides the inspector value, so there is one region per slot; with no
        // slots no region is built and CheckRegion always returns -1.
        NumberOfMenus = PowerUpSlots.Count;

        MakeCircleRegions();

        // The menu starts collapsed, and ShowUIButtons grows it on the first touchpad press.
        UIButtons.transform.localScale = Vector3.zero;

        // The mode is fixed here: if an ArcadeModeEndless exists at wake, input is gated on its
        // InGame state, otherwise on ArcadeMode's PlayingWave.
        ArcadeModeEndless endless = FindObjectOfType<ArcadeModeEndless>();
        if (endless)
        {
            endlessMode = true;
        }

        UsedPowerUp = false;
    }

    public virtual void Update() {
        // Get the device from the input of the specific hand using SteamVR_Controller.Input()
        var device = SteamVR_Controller.Input((int)tObj.index);

        // The two branches differ only in which game state gates the input.
        if (endlessMode)
        {
            if (Singleton<ArcadeModeEndless>.I.InGame())
            {
                // While the touchpad is held, the highlight follows the finger every frame, but
                // nothing is applied until release.
                if (device.GetPress(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    InputAxis = device.GetAxis(EVRButtonId.k_EButton_Axis0);
                    UpdateUISelection();
                }

                if (device.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad) && !showingMenu)
                {
                    StartCoroutine(ShowUIButtons());
                }

                if (device.GetPressUp(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    InputAxis = device.GetAxis(EVRButtonId.k_EButton_Axis0);
                    // A zero axis gives no position to match, so nothing is applied; the menu
                    // still hides.
                    if (InputAxis != Vector2.zero)
                    {
                        UpdateUISelection();
                        SetPowerUpOnPaddle();
                    }
                    if (!hidingMenu)
                    {
                        StartCoroutine(HideUIButtons());
                    }
                }

                // The grip removes the active power-up by requesting NONE, and only when one is
                // active.
                if (device.GetPressDown(SteamVR_Controller.ButtonMask.Grip) && HandController.ActivePowerUp != null)
                {
                    StartCoroutine(HandController.SetPowerUpEvent(PowerUpTypes.NONE));
                    if (!hidingMenu)
                    {
                        StartCoroutine(HideUIButtons());
                    }
                }
            }
        }
        else
        {
            if (Singleton<ArcadeMode>.I.PlayingWave)
            {
                if (device.GetPress(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    InputAxis = device.GetAxis(EVRButtonId.k_EButton_Axis0);
                    UpdateUISelection();
                }

                if (device.GetPressDown(SteamVR_Controller.ButtonMask.Touchpad) && !showingMenu)
                {
                    StartCoroutine(ShowUIButtons());
                }

                if (device.GetPressUp(SteamVR_Controller.ButtonMask.Touchpad))
                {
                    InputAxis = device.GetAxis(EVRButtonId.k_EButton_Axis0);
                    if (InputAxis != Vector2.zero)
                    {
                        UpdateUISelection();
                        SetPowerUpOnPaddle();
                    }
                    if (!hidingMenu)
                    {
                        StartCoroutine(HideUIButtons());
                    }
                }

                if (device.GetPressDown(SteamVR_Controller.ButtonMask.Grip) && HandController.ActivePowerUp != null)
                {
                    StartCoroutine(HandController.SetPowerUpEvent(PowerUpTypes.NONE));
                    if (!hidingMenu)
                    {
                        StartCoroutine(HideUIButtons());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Highlights change when the nearest region changes, and the same region lights its slot again
    /// after a zero axis cleared all highlights.
    /// </summary>
    protected void UpdateUISelection() {
        newPowerUp = CheckRegion();
        if (newPowerUp != -1) {
            if (PowerUp != newPowerUp) {
                SetNewPowerUpUI(newPowerUp);
            } else {
                PowerUpSlots[PowerUp].GetComponent<MeshRenderer>().sharedMaterial = ActiveMat;
            }
        } else {
            ClearPowerUpUISelection();
        }
    }


    /// <summary>
    /// Returns the index of the region whose PositionArea is nearest the axis, or -1 for a zero
    /// axis; on a tie the lower index wins. With 5 regions at 0°, 72°, 144°, 216° and 288°, an axis
    /// of (0, 1) is about 0.31 from region 1 at (0.31, 0.95) and about 0.91 from region 2, so 1 is
    /// returned.
    /// </summary>
    int CheckRegion() {

        int newPowerUp = -1;
        if (InputAxis != Vector2.zero) {
            float lastDist = float.MaxValue;
            for (int i = 0; i < circleRegions.Count; i++) {
                float dist = Vector2.Distance(circleRegions[i].GetComponent<RadialSection>().PositionArea, InputAxis);
                if (dist < lastDist) {
                    lastDist = dist;
                    newPowerUp = i;
                }
            }

        }
        return newPowerUp;
    }

    /// <summary>
    /// Places region i at angle i × 360 / NumberOfMenus on a unit circle, and stores the point both
    /// as PositionArea and as the local x/z position. For 4 slots the points are about (1,0),
    /// (0,1), (-1,0) and (0,-1), so touching right picks slot 0 and touching up picks slot 1.
    /// </summary>
    void MakeCircleRegions() {
        Vector2[] pos = new Vector2[NumberOfMenus];
        float angle = 360f / NumberOfMenus;
        result = new Vector2();
        float radius = 1;
        for (int i = 0; i < NumberOfMenus; i++) {
            result.x = radius * Mathf.Cos((angle * i) * Mathf.Deg2Rad);
            result.y = radius * Mathf.Sin((angle * i) * Mathf.Deg2Rad);
            var g = new GameObject();
            g.AddComponent<RadialSection>().PositionArea = result;
            g.transform.parent = transform;
            g.transform.localPosition = new Vector3(result.x, 0, result.y);
            g.transform.localScale = REGION_SCALE;
            g.gameObject.name = i.ToString();
            circleRegions.Add(g);
        }
    }

    /// <summary>
    /// Precondition: newPU differs from PowerUp, because with equal indices the second line would
    /// leave the slot unlit; UpdateUISelection calls this only after checking for that.
    /// </summary>
    void SetNewPowerUpUI(int newPU) {
        PowerUpSlots[newPU].GetComponent<MeshRenderer>().sharedMaterial = ActiveMat;
        PowerUpSlots[PowerUp].GetComponent<MeshRenderer>().sharedMaterial = DefaultMat;
        PowerUp = newPU;
    }

    /// <summary>
    /// PowerUp keeps its value here, and only the materials are reset.
    /// </summary>
    void ClearPowerUpUISelection() {
        foreach (var item in PowerUpSlots) {
            item.GetComponent<MeshRenderer>().sharedMaterial = DefaultMat;
        }
    }

    /// <summary>
    /// Sends the selected index as a PowerUpTypes value, but skips the request when that type is
    /// already active, so an equal selection sends nothing.
    /// </summary>
    protected virtual void SetPowerUpOnPaddle() 
    {
        UsedPowerUp = true;
        if (HandController.ActivePowerUp != null)
        {
            if ((int)HandController.ActivePowerUp.Type != PowerUp)
            {
                StartCoroutine(HandController.SetPowerUpEvent((PowerUpTypes)PowerUp));
            }
        }
        else
        {
            StartCoroutine(HandController.SetPowerUpEvent((PowerUpTypes)PowerUp));
        }
    }

    /// <summary>
    /// Grows the menu by lerping from its current scale toward one with t = elapsed / 1 s, which
    /// gives an easing curve; at 0.5 s, for example, each frame moves the scale halfway to one. It
    /// stops early once HideUIButtons sets hidingMenu.
    /// </summary>
    protected IEnumerator ShowUIButtons() {
        hidingMenu = false;
        showingMenu = true;
        UIButtons.transform.localScale = Vector3.zero;
        float elapsedTime = 0;
        while (elapsedTime < TWEEN_IN_DURATION && !hidingMenu) {
            UIButtons.transform.localScale = Vector3.Lerp(UIButtons.transform.localScale, Vector3.one, elapsedTime / TWEEN_IN_DURATION);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        showingMenu = false;
    }

    /// <summary>
    /// Mirrors ShowUIButtons: it shrinks the menu toward zero over 0.5 s and stops early when a
    /// show starts.
    /// </summary>
    protected IEnumerator HideUIButtons() {
        showingMenu = false;
        hidingMenu = true;
        float elapsedTime = 0;
        while (elapsedTime < TWEEN_OUT_DURATION && !showingMenu) {
            UIButtons.transform.localScale = Vector3.Lerp(UIButtons.transform.localScale, Vector3.zero, elapsedTime / TWEEN_OUT_DURATION);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        hidingMenu = false;
    }
}
/// <summary>
/// Holds a region's point on the unit circle, which CheckRegion reads; MakeCircleRegions adds this
/// component with AddComponent and sets the field directly.
/// </summary>
class RadialSection : MonoBehaviour {
    public Vector2 PositionArea;
    public RadialSection(Vector2 pos) {
        PositionArea = pos;
    }
}
