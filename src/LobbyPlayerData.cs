/*
 * Keeps one lobby seat's name, avatar and ready flag in step between server and clients, and shows
 * them on a name label, an avatar mesh and a ready marker. The local player sends its saved avatar
 * and name to the server through CallCmdLoadPlayerInfo. The server stores them through the
 * Network* setters, which run the hooks on a host and mark dirty bits 1, 2 and 4. OnSerialize and
 * OnDeserialize then carry the dirty fields to the other clients in that bit order. Ready is
 * flipped locally by ToggleReady, or by SetAI for a CPU seat, and other clients mirror it in
 * Update.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class LobbyPlayerData : NetworkLobbyPlayer
{
    public TextMesh NameTM;
    public MeshRenderer AvatarMR;
    public MeshRenderer ReadyMR;

    /// <summary>
    /// Dirty bit 4. It has no hook, so remote copies only show it through Update.
    /// </summary>
    [SyncVar]
    private bool m_Ready;

    /// <summary>
    /// Command ids, set in the static constructor. The Call methods write them into outgoing
    /// messages and the same values are registered for dispatch, so each pair must match.
    /// </summary>
    static int kCmdCmdLoadPlayerInfo;
    static int kCmdCmdUpdatePlayerName;

    /// <summary>
    /// Dirty bit 1. OnDeserialize sends changes through OnPlayerName rather than assigning the
    /// field directly.
    /// </summary>
    [SyncVar(hook = "OnPlayerName")]
    private string m_PlayerName = "Player";
    /// <summary>
    /// Dirty bit 2. The default 1 is the same fallback used in OnStartLocalPlayer and SetAI.
    /// </summary>
    [SyncVar(hook = "OnAvatarID")]
    private int m_AvatarID = 1;

    public string PlayerName { get { return m_PlayerName; } }
    public int AvatarID { get { return m_AvatarID; } }
    /// <summary>
    /// Not a sync var, so it is true only on the instance where SetAI ran. The lobby manager reads
    /// it when building the game player.
    /// </summary>
    public bool AI { get; private set; } // Only AI controls ready for itself

    void Awake()
    {
        // The ready marker stays hidden until ToggleReady or Update turns it on.
        ReadyMR.enabled = false;
    }

    // Client syncs this since leaving lobby and moving into game will result in Networkm_PlayerName() (below) being called once for sync var, and the ClientScene.localPlayers[0].gameObject.GetComponent<LobbyPlayerData>() won't be set yet
    void Update()
    {
        NameTM.text = m_PlayerName; // Set in CmdLoadPlayerInfo()

        // The local instance shows ready directly in ToggleReady. Remote instances copy the synced
        // value every frame.
        if (!isLocalPlayer) // Local player controls it's own ready for itself
        {
            ReadyMR.enabled = m_Ready;
        }
    }

    void OnAvatarID(int avatarID)
    {
        // Assigns through the setter. When the setter itself called this hook, the hook guard is
        // already set, so the setter skips the hook instead of recursing.
        Networkm_AvatarID = avatarID; // Store to sync

        // Reads m_AvatarID after the line above has stored the new value.
        AvatarMR.material = Resources.Load<Material>(AvatarUtils.GetAvatarMaterialPath((uint)m_AvatarID, true));
    }

    void OnPlayerName(string playerName)
    {
        Networkm_PlayerName = playerName;
        NameTM.text = m_PlayerName;
    }

    public override void OnClientEnterLobby()
    {
        base.OnClientEnterLobby();

        // The initial state read in OnDeserialize assigns fields without hooks, so remote seats
        // apply the name and avatar here once. The local seat gets them back after its
        // CmdLoadPlayerInfo round trip.
        if (!isLocalPlayer)
        {
            // Part of sync var clientside callback
            OnAvatarID(m_AvatarID);
            OnPlayerName(m_PlayerName);
        }
        
        // Add self to lobby menu
        FindObjectOfType<MultiplayerLobbyMenu>().AddLobbyPlayer(gameObject);
    }

    public override void OnClientExitLobby()
    {
        // Only happens in AI mode
        StartCoroutine(CoWaitAndDestroy());
    }

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();

        // Player info sent to server, then replicated to all clients
        int avatarID = Datastore.Has("chosen_playerID") ? Datastore.Get<int>("chosen_playerID") : 1;
        string playerName = PlayerPrefs.HasKey("player_name") ? PlayerPrefs.GetString("player_name") : "Player";

        CallCmdLoadPlayerInfo(avatarID, playerName);
    }

    // End user interface callback
    public void HoverReady(bool hoverIn)
    {
        // Hover feedback only for the human's own seat: cyan on hover in, half-transparent grey on
        // hover out.
        if (!isLocalPlayer || AI)
        {
            return;
        }

        if (hoverIn)
        {
            ReadyMR.material.color = new Color(0f, 227f / 255f, 227f / 255f);
        }
        else
        {
            ReadyMR.material.color = new Color(128f / 255f, 128f / 255f, 128f / 255f, 128f / 255f);
        }
    }

    // End user interface callback
    public void ToggleReady()
    {
        if (!isLocalPlayer || AI) // AI should use SetAI() instead
        {
            return;
        }

        // Written through the setter so dirty bit 4 is set, and the branch below reads the value
        // just stored.
        Networkm_Ready = !m_Ready;

        if (m_Ready)
        {
            // Keeps the lobby's readyToBegin in step with m_Ready and tells the lobby manager
            // which way it went.
            readyToBegin = true;
            SendReadyToBeginMessage();
            ReadyMR.enabled = true;
        }
        else
        {
            readyToBegin = false;
            SendNotReadyToBeginMessage();
            ReadyMR.enabled = false;
        }
    }

    public void SetAI()
    {
        int avatarID = 1; // Default AI avatar
        string playerName = "CPU";

        // Must run while AI is still false, because ToggleReady returns early for AI seats. It
        // also does nothing unless this is the local player.
        ToggleReady();
        AI = true;

        // The seat then takes avatar 1 and the name "CPU" through the same command path as a
        // human.
        CallCmdLoadPlayerInfo(avatarID, playerName);
    }

    IEnumerator CoWaitAndDestroy()
    {
        // Local can see it counting down, no need to sync
        transform.localScale = Vector3.zero;
        // A zero scale hides the seat at once, and the object is destroyed five seconds later.
        yield return new WaitForSeconds(5f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs on the server. The setters run hooks on a host and set dirty bits 1 and 2, so the next
    /// delta carries both values.
    /// </summary>
    [Command]
    public void CmdLoadPlayerInfo(int avatarID, string name)
    {
        Networkm_PlayerName = name;
        Networkm_AvatarID = avatarID;
    }

    [Command]
    public void CmdUpdatePlayerName(string name)
    {
        Networkm_PlayerName = name;
    }

    #region UNET Versions

    void UNetVersion() { }

    public string Networkm_PlayerName
    {
        get { return m_PlayerName; }
        set
        {
            // Only on a host, and only when not already inside the hook. The hook runs once before
            // the value is stored.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnPlayerName(value);
                syncVarHookGuard = false;
            }
            SetSyncVar<string>(value, ref m_PlayerName, 1u);
        }
    }

    public int Networkm_AvatarID
    {
        get { return m_AvatarID; }
        set
        {
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                OnAvatarID(value);
                syncVarHookGuard = false;
            }
            SetSyncVar<int>(value, ref m_AvatarID, 2u);
        }
    }

    public bool Networkm_Ready
    {
        get { return m_Ready; }
        set { SetSyncVar<bool>(value, ref m_Ready, 4u); }
    }



    /// <summary>
    /// Server-side dispatch. It reads the arguments in the order CallCmdLoadPlayerInfo wrote them:
    /// packed avatar id, then name.
    /// </summary>
    protected static void InvokeCmdCmdLoadPlayerInfo(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdLoadPlayerInfo called on client.");
            return;
        }
        ((LobbyPlayerData)obj).CmdLoadPlayerInfo((int)reader.ReadPackedUInt32(), reader.ReadString());
    }

    protected static void InvokeCmdCmdUpdatePlayerName(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdUpdatePlayerName called on client.");
            return;
        }
        ((LobbyPlayerData)obj).CmdUpdatePlayerName(reader.ReadString());
    }



    public void CallCmdLoadPlayerInfo(int avatarID, string name)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdLoadPlayerInfo called on server.");
            return;
        }

        // A host is already the server, so it runs the command in place rather than sending it.
        if (isServer)
        {
            CmdLoadPlayerInfo(avatarID, name);
            return;
        }

        // Message layout: header, command type, command id, object net id, then the arguments. The
        // matching Invoke method reads this layout on the server.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdLoadPlayerInfo);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.WritePackedUInt32((uint)avatarID);
        writer.Write(name);
        SendCommandInternal(writer, 0, "CmdLoadPlayerInfo");
    }

    public void CallCmdUpdatePlayerName(string name)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdUpdatePlayerName called on server.");
            return;
        }

        if (isServer)
        {
            CmdUpdatePlayerName(name);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdUpdatePlayerName);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(name);
        SendCommandInternal(writer, 0, "CmdUpdatePlayerName");
    }

    // Manually set up network delegates since Awake() is never called to do this
    static LobbyPlayerData()
    {
        kCmdCmdLoadPlayerInfo = 403433942;
        // Maps an incoming command id for this type to its Invoke method.
        NetworkBehaviour.RegisterCommandDelegate(typeof(LobbyPlayerData), kCmdCmdLoadPlayerInfo, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdLoadPlayerInfo));
        kCmdCmdUpdatePlayerName = -1411289194;
        NetworkBehaviour.RegisterCommandDelegate(typeof(LobbyPlayerData), kCmdCmdUpdatePlayerName, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdUpdatePlayerName));


        NetworkCRC.RegisterBehaviour("LobbyPlayerData", 0);
    }



    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteData = base.OnSerialize(writer, forceAll);

        // A full snapshot writes all three fields in fixed order with no mask. OnDeserialize's
        // initialState branch reads them in that order.
        if (forceAll)
        {
            writer.Write(m_PlayerName);
            writer.WritePackedUInt32((uint)m_AvatarID);
            writer.Write(m_Ready);
            return true;
        }

        // The mask goes out once, before the first dirty field. For example, with dirty bits 5 the
        // output is mask 5, name, ready.
        bool wroteSyncVar = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(m_PlayerName);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.WritePackedUInt32((uint)m_AvatarID);
        }
        if ((syncVarDirtyBits & 4u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(m_Ready);
        }
        // When nothing is dirty, the mask is still written, so the reader always finds one.
        if (!wroteSyncVar)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteSyncVar | wroteData;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);

        if (initialState)
        {
            m_PlayerName = reader.ReadString();
            m_AvatarID = (int)reader.ReadPackedUInt32();
            m_Ready = reader.ReadBoolean();
            return;
        }
        // Reads the mask, then only the fields whose bits are set, in the same order OnSerialize
        // wrote them. Name and avatar go through their hooks so the label and material refresh.
        int dirtyBits = (int)reader.ReadPackedUInt32();
        if ((dirtyBits & 1) != 0)
        {
            OnPlayerName(reader.ReadString());
        }
        if ((dirtyBits & 2) != 0)
        {
            OnAvatarID((int)reader.ReadPackedUInt32());
        }
        if ((dirtyBits & 4) != 0)
        {
            m_Ready = reader.ReadBoolean();
        }
    }

    #endregion
}
