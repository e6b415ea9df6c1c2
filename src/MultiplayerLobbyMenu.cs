/*
 * Runs the multiplayer lobby screens. The match handlers hide the six menus in m_Menus, ask the
 * MultiplayerLobbyManager found in Awake to host, join, quick match, start a CPU game or use a
 * password-named match, then show the lobby panel and a description. AddLobbyPlayer places
 * arriving players at PlayerPositions and swaps the waiting indicators. The IP and match fields
 * take text from the SteamVR overlay keyboard through shared handlers. Update reloads the scene if
 * every menu stays hidden for FAILSAFE seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MultiplayerLobbyMenu : MonoBehaviour
{
    private const string EXT_IP_URL = "https://api.ipify.org";
    private const string IP_KEY = "last_IP";
    private const int IP_LIMIT = 15;
    /// <summary>
    /// Length of generated passwords, and the exact length OnMatchJoinPressed requires.
    /// </summary>
    private const int PASS_LENGTH = 5;
    /// <summary>
    /// Seconds that all menus may stay hidden before Update reloads the scene.
    /// </summary>
    private const float FAILSAFE = 10f;

    public GameObject MainMenu;
    public GameObject LANMenu;
    public GameObject ListMenu;
    public GameObject LobbyMenu;
    public GameObject IPMenu;
    public GameObject PasswordMenu;
    public GameObject BackButton;
    public Transform[] PlayerPositions;
    public GameObject CPUButton;
    public GameObject Credits;

    public Text DescriptionText;
    public InputField IPField;
    public InputField NameField;
    public InputField MatchField;
    public Text HelpText;

    public GameObject WaitPlayer;
    public GameObject WaitHost;

    /// <summary>
    /// Players placed so far; it indexes PlayerPositions and is reset by OnBackPressed.
    /// </summary>
    private int m_PlayerCount = 0;

    private MultiplayerLobbyManager m_LobbyManager;
    private InputField m_ActiveField;
    private List<GameObject> m_Menus;
    /// <summary>
    /// Countdown used by Update, reset to FAILSAFE whenever any menu is visible.
    /// </summary>
    private float m_Failsafe = FAILSAFE;

    /// <summary>
    /// Generated when the list menu opens and used as the hosted match's name.
    /// </summary>
    private string m_MatchPassword = string.Empty;
    private string m_HostIP = string.Empty;

    protected void Awake()
    {
        m_LobbyManager = FindObjectOfType<MultiplayerLobbyManager>();

        // Local address, shown in the host description next to the external one.
        m_HostIP = Network.player.ipAddress;

        AudioManager.I.PlayMusic("Audio/Music/MenuTrack01", true, true);

        MainMenu.SetActive(true);
        // The menus HideAllMenus turns off; BackButton and Credits are left as they are.
        m_Menus = new List<GameObject>() { MainMenu, LANMenu, ListMenu, this.LobbyMenu, IPMenu, PasswordMenu };
    }

    private void Update()
    {
        // The timer runs down only while all six menus are hidden, so the scene reloads once the
        // screen has been empty for FAILSAFE seconds in a row.
        if(!MainMenu.activeInHierarchy && !LANMenu.activeInHierarchy && !ListMenu.activeInHierarchy && !LobbyMenu.activeInHierarchy
            && !IPMenu.activeInHierarchy && !PasswordMenu.activeInHierarchy)
        {
            m_Failsafe -= Time.deltaTime;

            if(m_Failsafe <= 0f)
            {
                SceneTransitionManager.I.LoadScene("MultiplayerLobby");
            }
        }
        else
        {
            m_Failsafe = FAILSAFE;
        }
    }

    public void CreditsButtonPressed()
    {
        Credits.SetActive(!Credits.activeInHierarchy);
    }

    /// <summary>
    /// Places each arriving player at the next free position and ignores players beyond the
    /// available positions. The first player shows the waiting-for-player indicator; later ones
    /// hide it and play a sound.
    /// </summary>
    public void AddLobbyPlayer(GameObject lobbyPlayer)
    {
        if (m_PlayerCount >= PlayerPositions.Length)
            return;

        if (m_PlayerCount == 0)
        {
            WaitHost.SetActive(false);
            WaitPlayer.SetActive(true);
        }
        else
        {
            WaitPlayer.SetActive(false);
            AudioManager.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_PowerUpCollect_02");
        }

        // Post-increment uses the current slot and then advances the count.
        lobbyPlayer.transform.position = PlayerPositions[m_PlayerCount++].position;
    }

    public void OnQuickMatchPressed()
    {
        HideAllMenus();
        m_LobbyManager.QuickMatch();
        this.LobbyMenu.SetActive(true);
    }

    public void OnListPressed()
    {
        HideAllMenus();
        // A fresh password is made each time the list menu opens, so hosting uses a new match
        // name.
        m_MatchPassword = GenPass();
        SetDescription("Host or join a password protected match.");
        ListMenu.SetActive(true);
    }

    public void OnLanPressed()
    {
        SetDescription("Connect to an opponent directly via IP address.");
        HideAllMenus();
        LANMenu.SetActive(true);
    }

    public void OnJoinLANPressed()
    {
        HideAllMenus();
        IPMenu.SetActive(true);

        // Prefills the last joined IP, lifting the limit during the assignment so the stored text
        // is not cut.
        if(PlayerPrefs.HasKey(IP_KEY))
        {
            int length = IPField.characterLimit;
            IPField.characterLimit = 0;
            IPField.text = PlayerPrefs.GetString(IP_KEY);
            IPField.characterLimit = length;
        }

        SetDescription("Enter your opponent's IP address.");
    }

    public void OnHostPressed()
    {
        HideAllMenus();
        m_LobbyManager.Host();
        this.LobbyMenu.SetActive(true);

        StartCoroutine(GetExternalIP());
    }

    public void OnJoinPressed()
    {
        HideAllMenus();
        // Saved before joining so OnJoinLANPressed can prefill it next time.
        PlayerPrefs.SetString(IP_KEY, IPField.text);
        m_LobbyManager.Join(IPField.text);
        this.LobbyMenu.SetActive(true);
        HelpText.gameObject.SetActive(false);
        SetDescription("Host IP: " + IPField.text + "\nPort: 7777");
    }

    /// <summary>
    /// Waits for the external IP request and shows the result with the local address and port; if
    /// the response text is empty, only the local address is shown.
    /// </summary>
    private IEnumerator GetExternalIP()
    {
        WWW www = new WWW(EXT_IP_URL);
        yield return www;

        string ip = www.text;

        if (!string.IsNullOrEmpty(ip))
        {
            SetDescription("Internal IP\n" + m_HostIP + "\nExternal IP\n" + ip + "\nPort: 7777");
        }
        else
        {
            SetDescription("Internal IP\n" + m_HostIP + "\nPort: 7777");
        }
    }

    public void OnIPPressed()
    {
        m_ActiveField = IPField;

        if (SteamVR.instance != null)
        {
            SteamVR_Utils.Event.Listen("KeyboardCharInput", new SteamVR_Utils.Event.Handler(OnKeyboard));
            SteamVR_Utils.Event.Listen("KeyboardDone", new SteamVR_Utils.Event.Handler(OnKeyboardDone));

            SteamVR.instance.overlay.ShowKeyboard(0, 0, "Description", (uint)m_ActiveField.characterLimit, string.Empty, false, 0);
        }
    }

    public void OnMatchHostPressed()
    {
        HideAllMenus();
        m_LobbyManager.CreateNamedMatch(m_MatchPassword);
        this.LobbyMenu.SetActive(true);
        SetDescription("Password: " + m_MatchPassword + "\n\n Send this password to your opponent.");
    }

    /// <summary>
    /// Joins only when exactly PASS_LENGTH characters are entered; otherwise the press does
    /// nothing.
    /// </summary>
    public void OnMatchJoinPressed()
    {
        if(MatchField.text.Length == PASS_LENGTH)
        { 
            HideAllMenus();
            m_LobbyManager.JoinNamedMatch(MatchField.text);
            this.LobbyMenu.SetActive(true);
            SetDescription("Password: " + MatchField.text);
        }
    }

    public void OnMatchJoinMenuPressed()
    {
        HideAllMenus();
        PasswordMenu.SetActive(true);
        SetDescription("Enter the password your opponent sent you.");
    }

    public void OnMatchNamePressed()
    {
        m_ActiveField = MatchField;

        if (SteamVR.instance != null)
        {
            SteamVR_Utils.Event.Listen("KeyboardCharInput", new SteamVR_Utils.Event.Handler(OnKeyboard));
            SteamVR_Utils.Event.Listen("KeyboardDone", new SteamVR_Utils.Event.Handler(OnKeyboardDone));

            SteamVR.instance.overlay.ShowKeyboard(0, 0, "Description", (uint)m_ActiveField.characterLimit, string.Empty, false, 0);
        }
    }

    /// <summary>
    /// On the main menu, back leaves for the Lobby scene. Elsewhere it resets the player count,
    /// hides the menus, and either stops the active network or reloads this scene.
    /// </summary>
    public void OnBackPressed()
    {
        if (MainMenu.activeInHierarchy)
        {
            SceneTransitionManager.I.LoadScene("Lobby");
        }
        else
        {
            m_PlayerCount = 0;
            HideAllMenus();

            if (m_LobbyManager.isNetworkActive)
                m_LobbyManager.Stop(null);
            else
                SceneTransitionManager.I.LoadScene("MultiplayerLobby");
        }
    }

    public void OnCPUPressed()
    {
        HideAllMenus();
        m_LobbyManager.AIGame();
        this.LobbyMenu.SetActive(true);
    }

    private void OnKeyboardMinimal(params object[] args)
    {
        var keyboardEvent = (Valve.VR.VREvent_t)args[0];

        if (keyboardEvent.data.keyboard.cNewInput == "\b")
        {
            if (m_ActiveField.text.Length > 0)
            {
                m_ActiveField.text = m_ActiveField.text.Substring(0, m_ActiveField.text.Length - 1);
            }
        }
        else if (keyboardEvent.data.keyboard.cNewInput == "\x1b") // escape
        {
            SteamVR.instance.overlay.HideKeyboard();
            SteamVR_Utils.Event.Remove("KeyboardCharInput", new SteamVR_Utils.Event.Handler(OnKeyboard));
        }
        else if (m_ActiveField.text.Length <= m_ActiveField.characterLimit)
        {
            m_ActiveField.text += keyboardEvent.data.keyboard.cNewInput;
        }
    }

    /// <summary>
    /// Copies the overlay's whole text into the active field, with the limit lifted for the
    /// assignment.
    /// </summary>
    private void OnKeyboard(params object[] args)
    {
        int length = m_ActiveField.characterLimit;
        m_ActiveField.characterLimit = 0;

        System.Text.StringBuilder sb = new System.Text.StringBuilder(length);
        // The buffer size counts the terminating null.
        SteamVR.instance.overlay.GetKeyboardText(sb, (uint)length + 1);

        m_ActiveField.text = sb.ToString();
        m_ActiveField.characterLimit = length;
    }

    /// <summary>
    /// Only the name field is saved here; both handlers are unregistered, which works with new
    /// delegates because they compare equal by target and method.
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
        image.color = new Color(0, 227f / 255f, 227f / 255f);
    }

    public void ButtonColorOut(Image image)
    {
        image.color = Color.white;
    }

    /// <summary>
    /// Builds a password of PASS_LENGTH characters from cryptographic random bytes.
    /// </summary>
    private string GenPass()
    {
        string pool = "abcdefghijkmnopqrstwxyz023456789";
        string createPass = string.Empty;

        byte[] randomBytes = new byte[PASS_LENGTH];
        using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            rng.GetBytes(randomBytes);
        }

        for (int i = 0; i < PASS_LENGTH; i++)
        {
            // The pool holds 32 characters and 256 is a multiple of 32, so each character is
            // equally likely; for example, byte 200 gives 200 % 32 = 8, the ninth character 'i'.
            createPass += pool[randomBytes[i] % pool.Length];
        }

        return createPass;
    }

    public void SetDescription(string description)
    {
        DescriptionText.text = description;
    }

    private void HideAllMenus()
    {
        foreach(GameObject go in m_Menus)
        {
            go.SetActive(false);
        }
    }
}
