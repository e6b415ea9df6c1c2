/*
 * Referee for a two player match whose slots are indexed 0 and 1. Players signal readiness by
 * counting NeedReady down, and reaching zero calls StartGame. On first use StartGame finds the
 * NetworkPlayers, starts music and fills the end match menus. Each call then clears all counters,
 * switches players into the game, shows the countdown and serves a ball from a random shooter.
 * GoalScored advances points and games, shows popups, serves the next ball and refreshes the
 * scoreboard. ShowWinner ends the match. Clients learn of state changes only through RPC calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class MultiplayerGame : NetworkBehaviour
{
    public const int POINTS_FOR_GAME = 5;
    public const int GAMES_FOR_MATCH = 2;

    public static MultiplayerGame Instance = null;

    [SerializeField]
    private ScoreboardManager m_ScoreboardManager;
    [SerializeField]
    private PopupManager[] m_PopupManagers;
    [SerializeField]
    private List<EndMatchMultiMenu> m_EndMatchMenus;
    [SerializeField]
    private BallShooter_Network[] m_BallShooters;

    private NetworkPlayer[] m_NetworkPlayers;
    private bool m_Initialized = false;

    /// <summary>
    /// Points in the current game, games won, and points across the whole match, each indexed by
    /// player slot 0 or 1.
    /// </summary>
    private int[] m_Scores = new int[2];
    private int[] m_Games = new int[2];
    private int[] m_TotalScores = new int[2];
    /// <summary>
    /// Slot of the AI player, taken as its PlayerID minus one. It stays -1 when no AI player was
    /// found.
    /// </summary>
    private int m_AIPlayer = -1;
    private int m_NeedReady = 2;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// player is a slot, 0 or 1. With POINTS_FOR_GAME at 5, the fifth point adds a game to that
    /// slot, and a second game ends the match. If the match goes on, both slots' points reset and
    /// that slot's shooter serves the next ball.
    /// </summary>
    public void GoalScored(int player)
    {
        m_Scores[player]++;
        m_TotalScores[player]++;
        if (m_Scores[player] >= POINTS_FOR_GAME)
        {
            m_Games[player]++;
            int other = (player == 0) ? 1 : 0;
            m_PopupManagers[other].CallRpcShowPopup(PopupManager.PopupType.Won);
            m_PopupManagers[player].CallRpcShowPopup(PopupManager.PopupType.Lost);
            if (m_Games[player] >= GAMES_FOR_MATCH)
            {
                ShowWinner();
            }
            else
            {
                for (int i = 0; i < m_Scores.Length; i++)
                {
                    m_Scores[i] = 0;
                }

                ShootNextBall(player);
            }
        }
        else
        {
            ShootNextBall(player);
        }
        // When the match ends the points are not reset, so the scoreboard keeps the final 5.
        m_ScoreboardManager.UpdateScores(m_Scores[0], m_Scores[1], m_Games[0], m_Games[1]);
    }

    public void InitMenus()
    {
        NetworkPlayer player1 = null;
        NetworkPlayer player2 = null;

        foreach (NetworkPlayer np in m_NetworkPlayers)
        {
            np.CallRpcSetState(NetPlayerState.MENU);
            if (np.PlayerID == 1)
            {
                player1 = np;
            }
            if (np.PlayerID == 2)
            {
                player2 = np;
            }
        }

        // Each menu gets its own side's avatar and name first: menu 0 is seen from PlayerID 1,
        // menu 1 from PlayerID 2. Players with both IDs must be among those found.
        m_EndMatchMenus[0].CallRpcInitialize((uint)player1.AvatarID, (uint)player2.AvatarID, player1.PlayerName, player2.PlayerName);
        m_EndMatchMenus[1].CallRpcInitialize((uint)player2.AvatarID, (uint)player1.AvatarID, player2.PlayerName, player1.PlayerName);
    }

    public void ShowWinner()
    {
        NetworkPlayer player1 = null;
        NetworkPlayer player2 = null;

        foreach (NetworkPlayer np in m_NetworkPlayers)
        {
            np.CallRpcSetState(NetPlayerState.MENU);
            if (np.PlayerID == 1)
            {
                player1 = np;
            }
            if (np.PlayerID == 2)
            {
                player2 = np;
            }
        }

        // Each menu gets its own total, the opponent's total, and true when its side has won fewer
        // games.
        m_EndMatchMenus[1].CallRpcShow(m_TotalScores[1], m_TotalScores[0], m_Games[1] < m_Games[0]);
        m_EndMatchMenus[0].CallRpcShow(m_TotalScores[0], m_TotalScores[1], m_Games[0] < m_Games[1]);
    }

    public int NeedReady
    {
        get
        {
            return m_NeedReady;
        }
        // Setting zero starts the game. StartGame writes 2 back, which rearms the counter without
        // starting the game again.
        set
        {
            m_NeedReady = value;
            if (m_NeedReady == 0)
            {
                StartGame();
            }
        }
    }

    public void StartGame()
    {
        if (!m_Initialized)
        {
            Init();
        }

        for (int i = 0; i < m_Scores.Length; i++)
        {
            m_Scores[i] = 0;
        }
        for (int i = 0; i < m_Games.Length; i++)
        {
            m_Games[i] = 0;
        }
        for (int i = 0; i < m_TotalScores.Length; i++)
        {
            m_TotalScores[i] = 0;
        }

        m_ScoreboardManager.UpdateScores(m_Scores[0], m_Scores[1], m_Games[0], m_Games[1]);

        foreach (NetworkPlayer np in m_NetworkPlayers)
        {
            np.CallRpcSetState(NetPlayerState.IN_GAME);
        }

        NeedReady = 2;

        foreach (var pm in m_PopupManagers) 
        {
            pm.CallRpcShowPopup(PopupManager.PopupType.Countdown);
        }
        NetworkSound.Instance.CallRpcPlaySFX("Audio/Sfx/DorreZa/CP_SFX_StartCountdown");
        ShootNextBall(Random.Range(0, 2));
    }

    private void Init()
    {
        m_Initialized = true;
        m_NetworkPlayers = GameObject.FindObjectsOfType<NetworkPlayer>();
        foreach (NetworkPlayer np in m_NetworkPlayers)
        {
            if (np.AI)
            {
                m_AIPlayer = np.PlayerID - 1;
            }
        }

        NetworkSound.Instance.CallRpcPlayMusic("Audio/Music/GameTracks/GameTrack01", true);

        InitMenus();
    }

    public void ShootNextBall(int playerScored)
    {
        m_BallShooters[playerScored].CallRpcNewBall();
    }

    void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
