/*
 * A singleton that persists across scene loads and holds the in game, out of game and network
 * references. On Start it creates the multiplayer game mode only when isNetworkedGame is set; the
 * single player mode is created only when StartSinglePlayerGame is called. It also shows or hides
 * a message object loaded from Resources, and F1 and F2 load build scenes 0 and 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    private GameObject m_CurrentGameModeGO;

    [SerializeField]
    private InGame m_InGame;
    public OutGame OutGame
    {
        get
        {
            return m_OutGame;
        }
    }
    public InGame InGame
    {
        get
        {
            return m_InGame;
        }
    }

    [SerializeField]
    private OutGame m_OutGame;

    [SerializeField]
    private NetworkManager_CP m_NetworkManager;
    public NetworkManager_CP NetworkManager
    {
        get
        {
            return m_NetworkManager;
        }
    }

    private GameObject m_RemoveHMDMessageGO;

    GameObject m_PlayerGO;

    [SerializeField]
    private bool isNetworkedGame = false;

    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(transform.gameObject);
    }

    void Start()
    {
        StartGame();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
             SceneManager.LoadScene(0);
        }

        if (Input.GetKeyDown(KeyCode.F2))
        {
            SceneManager.LoadScene(1);
        }
    }

    private void StartGame()
    {
        if (isNetworkedGame)
        {
            StartMultiplayerGame();
        }
    }

    public void ShowRemoveHMDMessage(bool isShow)
    {
        if (isShow)
        {
            // The message is created on the first show and reused after that; hiding before any
            // show does nothing.
            if (m_RemoveHMDMessageGO == null)
            {
                m_RemoveHMDMessageGO = Instantiate(Resources.Load("OutGame/RemoveHMDMessage")) as GameObject;
            }

            m_RemoveHMDMessageGO.SetActive(true);

            // The canvas is bound to the player's camera only when m_PlayerGO is set.
            if (m_PlayerGO != null)
            {
                m_RemoveHMDMessageGO.GetComponent<Canvas>().worldCamera = m_PlayerGO.GetComponent<PlayerController>().Camera;
            }
        }
        else
        {
            if (m_RemoveHMDMessageGO != null)
            {
                m_RemoveHMDMessageGO.SetActive(false);
            }
        }
    }

    #region GameSetup

    public void StartSinglePlayerGame()
    {
        // Parenting under this persistent object carries the mode across scene loads. A second
        // call replaces the reference without destroying the earlier instance.
        m_CurrentGameModeGO = Instantiate(Resources.Load("GameMode/SinglePlayerGame")) as GameObject;
        m_CurrentGameModeGO.transform.parent = transform;
    }

    public void StartMultiplayerGame()
    {
        m_CurrentGameModeGO = Instantiate(Resources.Load("GameMode/MultiplayerGame")) as GameObject;
        m_CurrentGameModeGO.transform.parent = transform;
    }

    #endregion

}
