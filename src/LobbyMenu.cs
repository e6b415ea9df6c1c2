/*
 * Drives the main lobby menu as a small state machine. Button handlers call SetState, which hides
 * the shared panels, records the new LobbyState, and then shows panels, loads a hologram, starts a
 * tween coroutine or loads a scene for that state. Avatar and level choices go into Datastore. The
 * avatar tweens shrink the other avatars to zero while moving the chosen one, and DeselectAvatar
 * reverses this using start values kept in Awake and AvatarSelected. The player name comes from
 * PlayerPrefs or the Steam username and can be edited through the SteamVR overlay keyboard, whose
 * handlers copy its text into the active field.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyMenu : MonoBehaviour
{
    /// <summary>
    /// Seconds for the forward tweens in SelectAvatar and SelectLevel; each frame lerps from the
    /// current value by elapsed/duration, so the step grows as the tween goes on.
    /// </summary>
    private const float TWEEN_DURATION = 2f;
    private const float RETURN_TWEEN_DURATION = 0.5f;
    /// <summary>
    /// Multiplier applied to the chosen avatar's current scale, e.g. a scale of 1 grows toward
    /// 1.33.
    /// </summary>
    private const float SELECTED_AVATAR_SCALE = 1.33f;
    /// <summary>
    /// Horizontal spacing between neighbouring level buttons, used by ConfigLevels.
    /// </summary>
    private const float LEVELBUTTON_X_OFFSET = 0.1f;

    public string SingleplayerScene;
    public string MultiplayerScene;
    public string TrainingScene;
    public GameObject ModeSelect;
    public GameObject AvatarConfirm;
    public GameObject BackButton;
    public InputField NameField;
    public HologramViewer HologramViewerRef;
    public GameObject AvatarOutPS;
    public GameObject[] Avatars;
    public GameObject[] AvatarNames;
    public LevelButton[] LevelButtons;
    public GameObject Credits;

    /// <summary>
    /// Field that receives overlay keyboard text; it is set when the keyboard opens and cleared in
    /// OnKeyboardDone.
    /// </summary>
    private InputField m_ActiveField;

    /// <summary>
    /// Avatar picked in AvatarSelected; both avatar tweens act on it, and DeselectAvatar clears it
    /// at the end.
    /// </summary>
    private GameObject m_SelectedAvatar;
    private LevelButton m_SelectedLevelButton;
    /// <summary>
    /// Local position of the chosen avatar before SelectAvatar slides it to x = 0, used by
    /// DeselectAvatar to move it back.
    /// </summary>
    private Vector3 m_AvatarStartPosn;
    /// <summary>
    /// Scale of each avatar captured in Awake, index for index with Avatars, so DeselectAvatar can
    /// restore avatars that were shrunk to zero.
    /// </summary>
    private Vector3[] m_AvatarStartScales;

    /// <summary>
    /// Chooses the single or multiplayer scene in ReadyPressed and SelectLevel.
    /// </summary>
    private bool m_Singleplayer;
    /// <summary>
    /// Set only by TrainingModePressed; while true, SelectLevel loads TrainingScene instead of the
    /// mode's scene.
    /// </summary>
    private bool m_TrainingMode;

    private LobbyState m_LobbyState;

    private void Awake()
    {
        // SetState turns all three shared panels off before enabling any, so starting here shows
        // only the mode panel.
        SetState(LobbyState.ModeSelect);

        // Scales must be captured before any avatar tween runs, because SelectAvatar changes them.
        m_AvatarStartScales = new Vector3[Avatars.Length];

        for (int i = 0; i < Avatars.Length; i++)
        {
            m_AvatarStartScales[i] = Avatars[i].transform.localScale;
        }
    
        // A saved non-empty name wins, and only otherwise is the Steam username used; SetName cuts
        // either to the field's limit and stores it back to PlayerPrefs.
        if (PlayerPrefs.HasKey("player_name") && !string.IsNullOrEmpty(PlayerPrefs.GetString("player_name")))
        {
            SetName(PlayerPrefs.GetString("player_name"));
        }
        else
        {
            if (SteamManager.Initialized)
            {
                SetName(SteamManager.Instance.GetUsername());
            }
        }
    }

    public void MultiplayerPressed()
    {
        Debug.Log("Multiplayer pressed.");
        m_Singleplayer = false;
        SetState(LobbyState.AvatarSelect);
    }

    public void SingleplayerPressed()
    {
        Debug.Log("Singleplayer pressed.");
        m_Singleplayer = true;
        SetState(LobbyState.AvatarSelect);
    }

    /// <summary>
    /// Training sets both flags and goes to level selection rather than avatar selection; the flags
    /// stay set for SelectLevel's scene choice.
    /// </summary>
    public void TrainingModePressed()
    {
        m_Singleplayer = true;
        m_TrainingMode = true;
        SetState(LobbyState.TrainingSelect);
    }

    public void BackPressed()
    {
        Debug.Log("Back pressed");

        // Each back step goes one state earlier with back set, so SetState reverses the avatar
        // tween instead of replaying it; ModeSelect, TrainingSelect and Exit have no back step
        // here.
        switch (m_LobbyState)
        {
            case LobbyState.AvatarSelect:
                SetState(LobbyState.ModeSelect, true);
                break;
            case LobbyState.AvatarConfirm:
                SetState(LobbyState.AvatarSelect, true);
                break;
            // From the scene-loading states the step returns to the confirm panel, with back set
            // so SelectAvatar is not restarted.
            case LobbyState.SingleSelect:
            case LobbyState.MultiSelect:
                SetState(LobbyState.AvatarConfirm, true);
                break;
            default:
                break;
        }
    }

    public void ReadyPressed()
    {
        Debug.Log("Ready pressed.");
        // The single and multi select states load their scene directly inside SetState.
        SetState(m_Singleplayer ? LobbyState.SingleSelect : LobbyState.MultiSelect);
    }

    public void AvatarPointerIn(GameObject avatar)
    {
        // Each avatar must carry a Spinner; hovering starts its spin and leaving stops it.
        avatar.GetComponent<Spinner>().Spin = true;
    }

    public void AvatarPointerOut(GameObject avatar)
    {
        avatar.GetComponent<Spinner>().Spin = false;
    }

    /// <summary>
    /// Stores the ID, picks the avatar whose name contains the ID's digits, and shows only the
    /// matching name labels. With several matches the last one in Avatars wins; for example, ID 1
    /// would match both "Avatar1" and "Avatar10".
    /// </summary>
    public void AvatarSelected(int playerID)
    {
        Datastore.Set("chosen_playerID", playerID);

        foreach (GameObject go in Avatars)
        {
            if (go.name.Contains(playerID.ToString()))
            {
                m_SelectedAvatar = go;
            }
        }

        foreach (GameObject go in AvatarNames)
        {
            go.SetActive(go.name.Contains(playerID.ToString()));
        }

        // The position is saved before SetState starts SelectAvatar, which moves the avatar;
        // DeselectAvatar returns it here.
        m_AvatarStartPosn = m_SelectedAvatar.transform.localPosition;

        SetState(LobbyState.AvatarConfirm);
    }

    /// <summary>
    /// As in AvatarSelected, the button whose name contains the ID's digits is chosen, the last
    /// match winning, and the Exit state then starts SelectLevel.
    /// </summary>
    public void LevelSelected(int levelID)
    {
        Datastore.Set("chosen_level", levelID);

        foreach (LevelButton levelButton in LevelButtons)
        {
            if (levelButton.name.Contains(levelID.ToString()))
            {
                m_SelectedLevelButton = levelButton;
            }
        }

        SetState(LobbyState.Exit);
    }

    public void CreditsButtonPressed()
    {
        // Flips the credits object on each press, based on its current active state.
        Credits.SetActive(!Credits.activeInHierarchy);
    }

    /// <summary>
    /// Over TWEEN_DURATION seconds, shrinks every other avatar toward zero while growing the chosen
    /// one and sliding it to x = 0.
    /// </summary>
    private System.Collections.IEnumerator SelectAvatar()
    {
        // Stopping by name works only because SetState starts both tweens with the string
        // overload; this keeps a running return tween from fighting this one.
        StopCoroutine("DeselectAvatar");
        // Colliders stay off so no other avatar can be picked mid-tween; DeselectAvatar turns them
        // back on.
        SetAvatarColliders(false);

        m_SelectedAvatar.GetComponent<Spinner>().Spin = false;

        float elapsedTime = 0;
        // The target is taken once from the current scale, e.g. 1 becomes 1.33; the y and z of the
        // position are kept.
        Vector3 targetScale = m_SelectedAvatar.transform.localScale * SELECTED_AVATAR_SCALE;
        Vector3 targetPosition = m_SelectedAvatar.transform.localPosition;
        targetPosition.x = 0;


        // One effect is spawned at each avatar that is about to shrink away.
        if (AvatarOutPS != null)
        {
            foreach (GameObject go in Avatars)
            {
                if (go != m_SelectedAvatar)
                {
                    GameObject effect = Instantiate(AvatarOutPS);
                    effect.transform.position = go.transform.position;
                }
            }
        }

        while (elapsedTime < TWEEN_DURATION)
        {
            foreach (GameObject go in Avatars)
            {
                if (go != m_SelectedAvatar)
                {
                    // Lerping from the current value with factor elapsed/duration covers a growing
                    // share of the remaining gap each frame; for example, at 1 of 2 seconds half
                    // of what is left is covered.
                    go.transform.localScale = Vector3.Lerp(go.transform.localScale, Vector3.zero, elapsedTime / TWEEN_DURATION);
                }
            }

            m_SelectedAvatar.transform.localScale = Vector3.Lerp(m_SelectedAvatar.transform.localScale, targetScale, elapsedTime / TWEEN_DURATION);
            m_SelectedAvatar.transform.localPosition = Vector3.Lerp(m_SelectedAvatar.transform.localPosition, targetPosition, elapsedTime / TWEEN_DURATION);

            elapsedTime += Time.deltaTime;

            // Waiting for the end of the frame gives one step per rendered frame, with deltaTime
            // advancing the clock.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Reverses SelectAvatar over RETURN_TWEEN_DURATION: every avatar returns to its Awake scale
    /// and the chosen one to its saved position.
    /// </summary>
    private System.Collections.IEnumerator DeselectAvatar()
    {
        StopCoroutine("SelectAvatar");

        foreach (GameObject go in AvatarNames)
        {
            go.SetActive(false);
        }
        // After all labels are hidden, only the first AvatarNames entry is shown while selecting
        // again.
        AvatarNames[0].SetActive(true);

        float elapsedTime = 0;

        while (elapsedTime < RETURN_TWEEN_DURATION)
        {
            for (int i = 0; i < Avatars.Length; i++)
            {
                Avatars[i].transform.localScale = Vector3.Lerp(Avatars[i].transform.localScale, m_AvatarStartScales[i], elapsedTime / RETURN_TWEEN_DURATION);
            }

            m_SelectedAvatar.transform.localPosition = Vector3.Lerp(m_SelectedAvatar.transform.localPosition, m_AvatarStartPosn, elapsedTime / RETURN_TWEEN_DURATION);

            elapsedTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // The selection is cleared only after the loop, because the loop reads it every frame.
        m_SelectedAvatar = null;

        SetAvatarColliders(true);
    }

    private void SetAvatarColliders(bool enabled)
    {
        foreach (GameObject go in Avatars)
        {
            // Every avatar needs a BoxCollider for this call.
            go.GetComponent<BoxCollider>().enabled = enabled;
        }
    }

    /// <summary>
    /// Shrinks every unchosen level button over TWEEN_DURATION, then loads TrainingScene in
    /// training mode, or else the single or multiplayer scene.
    /// </summary>
    private System.Collections.IEnumerator SelectLevel()
    {
        // All level colliders are disabled to block another pick during the tween, and nothing
        // here enables them again before the scene loads.
        SetLevelColliders(false);
        m_SelectedLevelButton.GetComponent<Spinner>().Spin = false;

        float elapsedTime = 0;

        if (AvatarOutPS != null)
        {
            foreach (var lb in LevelButtons)
            {
                if (lb != m_SelectedLevelButton)
                {
                    GameObject effect = Instantiate(AvatarOutPS);
                    effect.transform.position = lb.transform.position;
                }
            }
        }

        while (elapsedTime < TWEEN_DURATION)
        {
            foreach (var lb in LevelButtons)
            {
                if (lb != m_SelectedLevelButton)
                {
                    lb.transform.localScale = Vector3.Lerp(lb.transform.localScale, Vector3.zero, elapsedTime / TWEEN_DURATION);
                }
            }

            elapsedTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        if (!m_TrainingMode)
        {
            SceneTransitionManager.I.LoadScene(m_Singleplayer ? SingleplayerScene : MultiplayerScene);
        }
        else
        {
            SceneTransitionManager.I.LoadScene(TrainingScene);
        }
    }

    private void SetLevelColliders(bool enabled)
    {
        foreach (LevelButton lb in LevelButtons)
        {
            // Every level button needs a CapsuleCollider.
            lb.GetComponent<CapsuleCollider>().enabled = enabled;
        }
    }

    /// <summary>
    /// Activates the level buttons, lays them out in a row around index levels/2, and enables those
    /// up to the saved ArcadeLevel.
    /// </summary>
    private void ConfigLevels()
    {
        int levels = LevelButtons.Length;
        // With no saved key GetInt returns 0, so only the first button is enabled.
        int arcadeLevel = PlayerPrefs.GetInt("ArcadeLevel");
        int offset = levels / 2;

        for (int i = 0; i < levels; i++)
        {
            LevelButtons[i].gameObject.SetActive(true);

            Vector3 pos = LevelButtons[i].transform.localPosition;
            // The offset uses integer division; for example, 5 buttons give offset 2 and x values
            // of -0.2, -0.1, 0, 0.1 and 0.2, while 4 buttons give -0.2 to 0.1.
            pos.x = (i - offset) * LEVELBUTTON_X_OFFSET;
            LevelButtons[i].transform.localPosition = pos;

            LevelButtons[i].SetEnabled(i <= arcadeLevel);
        }

        for (int i = levels; i < LevelButtons.Length; i++)
        {
            LevelButtons[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every call first hides the three shared panels, so each case enables only what its state
    /// needs; back marks a backward step.
    /// </summary>
    private void SetState(LobbyState state, bool back = false)
    {
        ModeSelect.SetActive(false);
        AvatarConfirm.SetActive(false);
        BackButton.SetActive(false);

        m_LobbyState = state;

        switch (m_LobbyState)
        {
            case LobbyState.ModeSelect:
                ModeSelect.SetActive(true);
                HologramViewerRef.LoadHologram((int)LobbyHolograms.Title);
                break;
            case LobbyState.AvatarSelect:
                BackButton.SetActive(true);

                HologramViewerRef.LoadHologram((int)LobbyHolograms.Avatars);

                // Coming back from confirm runs the return tween, which re-enables colliders when
                // it finishes; arriving fresh enables them at once.
                if (back)
                    StartCoroutine("DeselectAvatar");
                else
                    SetAvatarColliders(true);

                break;
            case LobbyState.AvatarConfirm:
                // On a back step the avatar is already in its selected pose, so the tween is not
                // restarted.
                if (!back)
                    StartCoroutine("SelectAvatar");

                AvatarConfirm.SetActive(true);
                BackButton.SetActive(true);

                HologramViewerRef.LoadHologram((int)LobbyHolograms.Avatars);

                break;
            case LobbyState.SingleSelect:
                SceneTransitionManager.I.LoadScene(SingleplayerScene);
                break;
            case LobbyState.MultiSelect:
                SceneTransitionManager.I.LoadScene(MultiplayerScene);
                break;
            case LobbyState.TrainingSelect:
                ConfigLevels();
                break;
            case LobbyState.Exit:
                // Started by name, like the avatar tweens.
                StartCoroutine("SelectLevel");
                break;
        }
    }

    /// <summary>
    /// Opens the SteamVR overlay keyboard for the name field only when SteamVR is running, passing
    /// the field's character limit as the overlay's maximum.
    /// </summary>
    public void OnPlayerNamePressed()
    {
        m_ActiveField = NameField;

        if (SteamVR.instance != null)
        {
            SteamVR_Utils.Event.Listen("KeyboardCharInput", new SteamVR_Utils.Event.Handler(OnKeyboard));
            SteamVR_Utils.Event.Listen("KeyboardDone", new SteamVR_Utils.Event.Handler(OnKeyboardDone));

            SteamVR.instance.overlay.ShowKeyboard(0, 0, "Description", (uint)m_ActiveField.characterLimit, string.Empty, false, 0);
        }
    }

    /// <summary>
    /// Reads the overlay's whole text on each character event instead of appending, so edits made
    /// on the keyboard are mirrored. The limit is set to 0 during the assignment and restored
    /// after.
    /// </summary>
    private void OnKeyboard(params object[] args)
    {
        int length = m_ActiveField.characterLimit;
        m_ActiveField.characterLimit = 0;

        System.Text.StringBuilder sb = new System.Text.StringBuilder(length);
        // The buffer size counts the terminating null, so the read text fills the field's limit.
        SteamVR.instance.overlay.GetKeyboardText(sb, (uint)length + 1);

        m_ActiveField.text = sb.ToString();
        m_ActiveField.characterLimit = length;
    }

    /// <summary>
    /// Saves the text only when the name field was being edited, then unregisters both handlers;
    /// removing a newly built delegate works because C# delegates compare equal when target and
    /// method match.
    /// </summary>
    private void OnKeyboardDone(params object[] args)
    {
        if (m_ActiveField == NameField)
        {
            PlayerPrefs.SetString("player_name", m_ActiveField.text);
        }

        SteamVR_Utils.Event.Remove("KeyboardCharInput", new SteamVR_Utils.Event.Handler(OnKeyboard));
        SteamVR_Utils.Event.Remove("KeyboardDone", new SteamVR_Utils.Event.Handler(OnKeyboardDone));
        m_ActiveField = null;
    }

    public void ButtonColorIn(Image image)
    {
        // Hover colour: red at 0, green and blue at 227 of 255.
        image.color = new Color(0, 227f / 255f, 227f / 255f);
    }

    public void ButtonColorOut(Image image)
    {
        image.color = Color.white;
    }

    /// <summary>
    /// Cuts the name to the field's character limit, e.g. a limit of 12 keeps the first 12
    /// characters of a 15-character name. It then sets the text with the limit lifted and saves the
    /// name to PlayerPrefs.
    /// </summary>
    private void SetName(string name)
    {
        int length = NameField.characterLimit;
        NameField.characterLimit = 0;

        if (name.Length >= length)
            name = name.Substring(0, length);

        NameField.text = name;
        NameField.characterLimit = length;

        PlayerPrefs.SetString("player_name", name);
    }

    /// <summary>
    /// Members are cast to int for LoadHologram, so each member's position is the index passed.
    /// </summary>
    private enum LobbyHolograms
    {
        Title,
        Avatars,
        LevelsSingle,
        LevelsMulti
    }

    /// <summary>
    /// States that SetState switches on; SingleSelect and MultiSelect load scenes, and Exit starts
    /// SelectLevel.
    /// </summary>
    private enum LobbyState
    {
        ModeSelect,
        AvatarSelect,
        AvatarConfirm,
        SingleSelect,
        MultiSelect,
        TrainingSelect,
        Exit
    };
}
