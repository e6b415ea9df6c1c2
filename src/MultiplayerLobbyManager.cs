/*
 * Drives the networked lobby for three ways in: LAN host or join, matchmaker quick or named
 * matches kept in two separate domains, and an AI game on the host. Match create and join results
 * flow into OnMatchCreate and OnMatchJoined, which start the host or client or fall back to the
 * lobby scene. When the game scene loads, each lobby seat's avatar, name and AI flag, plus an
 * alternating player id, are copied into the game player. Stop removes a match this host created,
 * or stops the host or client, and the stop overrides then run the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;


public class MultiplayerLobbyManager : NetworkLobbyManager
{
    /// <summary>
    /// Quick and named matches are listed, created, joined and destroyed in separate domains, so
    /// neither search sees the other kind.
    /// </summary>
    public const int QUICK_DOMAIN = 21;
    private const int PRIVATE_DOMAIN = 22;

    /// <summary>
    /// Set by Host and by a successful create. Stop uses it to choose StopHost or StopClient.
    /// </summary>
    private bool m_Host;
    private bool m_QuickMatch;
    private MultiplayerLobbyMenu m_MultiplayerLobbyMenu;
    /// <summary>
    /// Set only when this host's match is created, and cleared in Stop once the destroy request is
    /// sent.
    /// </summary>
    private MatchInfo m_CreatedMatchInfo;
    private CP_Util.Callback m_OnStopCallback;
    /// <summary>
    /// Makes OnLobbyServerCreateLobbyPlayer turn a seat into the CPU player.
    /// </summary>
    private bool m_AI;
    private bool m_LAN;

    // Assign controller positions on new Server. Controller0 (left as viewed from standing behind player) assigned first
    private int m_NextPlayerID = 1;

    /// <summary>
    /// Alternates between 1 and 2: the first call returns 1, the next 2, then 1 again.
    /// </summary>
    public int ClaimPlayerID()
    {
        int playerID = m_NextPlayerID;
        m_NextPlayerID = (m_NextPlayerID == 1 ? 2 : 1);
        return playerID;
    }

    void Awake()
    {
        // Must be set before Start calls StartMatchMaker.
        matchHost = ServerSelectMenu.GetServer();
    }

    void Start()
    {
        m_MultiplayerLobbyMenu = FindObjectOfType<MultiplayerLobbyMenu>();
        StartMatchMaker();
    }

    public override void OnStopClient()
    {
        if (m_OnStopCallback != null)
        {
            m_OnStopCallback();
        }

        base.OnStopClient();
    }

    public override void OnStopHost()
    {
        if (m_OnStopCallback != null)
        {
            m_OnStopCallback();
        }

        base.OnStopHost();
    }

    public override void OnSetMatchAttributes(bool success, string extendedInfo)
    {
        if (!success)
        {
            Debug.LogError("SetMatchAttributes failed:" + extendedInfo);
            // Goes back to the lobby scene but still lets the base class handle the result.
            Singleton<SceneTransitionManager>.I.LoadScene("MultiplayerLobby");
        }

        base.OnSetMatchAttributes(success, extendedInfo);
    }

    public override void OnDestroyMatch(bool success, string extendedInfo)
    {
        if (!success)
        {
            Debug.LogError("DestroyMatch failed:" + extendedInfo);
            Singleton<SceneTransitionManager>.I.LoadScene("MultiplayerLobby");
        }

        // Stops the host even when the destroy fails, so OnStopHost still runs the stop callback.
        StopHost();
        base.OnDestroyMatch(success, extendedInfo);
    }

    public void Host()
    {
        m_LAN = true;
        m_Host = true;
        StartHost();
    }

    public void Join(string address)
    {
        m_LAN = true;
        networkAddress = address;
        networkPort = 7777;
        StartClient();
    }

    /// <summary>
    /// Joins the first quick match with a free seat, or creates one for the next player to find.
    /// </summary>
    public void QuickMatch()
    {
        m_QuickMatch = true;
        matchMaker.ListMatches(0, 10, string.Empty, true, 0, QUICK_DOMAIN, (success, extendedInfo, matchList) =>
        {
            // Only the first 10 listings are checked. A failed listing is handled like finding no
            // open seat, so a new match is created.
            MatchInfoSnapshot open = success ? matchList.Find(m => m.currentSize < m.maxSize) : null;
            if (open != null)
                matchMaker.JoinMatch(open.networkId, string.Empty, string.Empty, string.Empty, 0, QUICK_DOMAIN, OnMatchJoined);
            else
                matchMaker.CreateMatch("QuickMatch", matchSize, true, string.Empty, string.Empty, string.Empty, 0, QUICK_DOMAIN, OnMatchCreate);
        });
    }

    /// <summary>
    /// The password is the match's name in the private domain, so only a player given it finds the
    /// match.
    /// </summary>
    public void CreateNamedMatch(string matchName)
    {
        m_QuickMatch = false;
        // Anyone who lists the private domain with this name can find the match.
        matchMaker.CreateMatch(matchName, matchSize, true, string.Empty, string.Empty, string.Empty, 0, PRIVATE_DOMAIN, OnMatchCreate);
    }

    public void JoinNamedMatch(string matchName)
    {
        matchMaker.ListMatches(0, 10, matchName, true, 0, PRIVATE_DOMAIN, (success, extendedInfo, matchList) =>
        {
            // The name filter is narrowed to an exact match. When none is found, it goes through
            // the same failure path as a failed join.
            MatchInfoSnapshot match = success ? matchList.Find(m => m.name == matchName) : null;
            if (match != null)
                matchMaker.JoinMatch(match.networkId, string.Empty, string.Empty, string.Empty, 0, PRIVATE_DOMAIN, OnMatchJoined);
            else
                OnMatchJoined(false, "No match named " + matchName, null);
        });
    }

    /// <summary>
    /// Leaves the session; OnStopHost/OnStopClient then call onStop. A match this host created is
    /// taken off the matchmaker first, and OnDestroyMatch stops the host.
    /// </summary>
    public void Stop(CP_Util.Callback onStop)
    {
        m_OnStopCallback = onStop;
        if (m_CreatedMatchInfo != null)
        {
            // The domain must match the one the match was created in, and m_QuickMatch holds that
            // choice.
            matchMaker.DestroyMatch(m_CreatedMatchInfo.networkId, m_QuickMatch ? QUICK_DOMAIN : PRIVATE_DOMAIN, OnDestroyMatch);
            m_CreatedMatchInfo = null;
        }
        else if (m_Host)
            StopHost();
        else
            StopClient();
    }

    public void AIGame()
    {
        m_LAN = true;
        m_AI = true;
        // Host starts the server and client, then two more seats are requested on the host
        // connection.
        Host();

        // Force join by AI player on host
        TryToAddPlayer();
        TryToAddPlayer();
    }

    public override GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId)
    {
        // When a seat is created while exactly one lobby seat exists, that existing seat is made
        // the CPU.
        if (m_AI && FindObjectsOfType<LobbyPlayerData>().Length == 1)
        {
            FindObjectOfType<LobbyPlayerData>().SetAI();
        }

        return base.OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
    }

    public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
    {
        LobbyPlayerData lobbyPlayerData = lobbyPlayer.GetComponent<LobbyPlayerData>();
        NetworkPlayer netPlayer = gamePlayer.GetComponent<NetworkPlayer>();
        // Each call claims the next id, so the order in which players' scenes finish loading
        // decides who gets 1 and who gets 2.
        netPlayer.Initialize(lobbyPlayerData.AvatarID, lobbyPlayerData.PlayerName, ClaimPlayerID(), lobbyPlayerData.AI, m_LAN);

        return base.OnLobbyServerSceneLoadedForPlayer(lobbyPlayer, gamePlayer);
    }

    public override void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Create match succeeded");
            m_Host = true;
            m_CreatedMatchInfo = matchInfo;

            StartHost(matchInfo);
        }
        else
        {
            Debug.LogError("Create match failed:" + extendedInfo);
            Singleton<SceneTransitionManager>.I.LoadScene("MultiplayerLobby");
        }
    }

    public override void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            Debug.Log("Join match succeeded");
            // The match's access token is stored before connecting, so the client can use it.
            Utility.SetAccessTokenForNetwork(matchInfo.networkId, matchInfo.accessToken);
            StartClient(matchInfo);
        }
        else
        {
            Debug.LogError("Join match failed");
            Singleton<SceneTransitionManager>.I.LoadScene("MultiplayerLobby");
        }
    }

    // Happens when a client (but not host) quits
    public override void OnLobbyServerDisconnect(NetworkConnection conn)
    {
        Debug.Log("OnLobbyServerDisconnect");
        // Quitting only matters during the play scene. In the lobby, nothing is forced to end.
        if (SceneManager.GetActiveScene().name == playScene)
        {
            HandleQuitPlayer();
        }
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        Debug.Log("OnClientDisconnect");
        if (SceneManager.GetActiveScene().name == playScene)
        {
            HandleQuitPlayer();
        }

        base.OnClientDisconnect(conn);
    }

    public void RestoreLobby()
    {
        StartCoroutine(WaitRestoreLobby());
    }

    IEnumerator WaitRestoreLobby()
    {
        // Ensure lobby does not expect new players while transitioning back to it
        yield return new WaitForSeconds(0.5f);
        lobbyScene = "MultiplayerLobby";
    }

    // End current game session if end game menu not already encountered, like quitting
    private void HandleQuitPlayer()
    {
        Debug.Log("HandleQuitPlayer");

        // Every end-match menu found is forced to finish.
        EndMatchMultiMenu[] endMatchMultiMenu = FindObjectsOfType<EndMatchMultiMenu>();
        foreach (var endMatchMenu in endMatchMultiMenu)
        {
            endMatchMenu.ForceEnd();
        }
    }
}
