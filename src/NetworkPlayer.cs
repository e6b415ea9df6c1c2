using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Game-scene player of a networked match. Seat, avatar, name and AI flag come from its lobby
/// player and sync to every peer; its commands carry paddle hits, goals and readiness to the server.
/// People play through the scene's PlayerControllerNet rig; an AI moves this object's own head and
/// paddles.
/// </summary>
public class NetworkPlayer : NetworkBehaviour
{
    /// <summary>
    /// Avatar head and paddles, moved only by an AI; the paddles start hidden and show for an AI.
    /// </summary>
    [SerializeField]
    private Transform m_Head;
    [SerializeField]
    private Transform m_LeftPaddle;
    [SerializeField]
    private Transform m_RightPaddle;

    [SyncVar]
    private int m_PlayerID;
    [SyncVar]
    private int m_AvatarID;
    [SyncVar]
    private string m_PlayerName;
    [SyncVar]
    private bool m_AI;

    static int kRpcRpcSetState;
    static int kCmdCmdSetReady;
    static int kCmdCmdSetBallTarget;
    static int kCmdCmdDestroyBall;

    /// <summary>
    /// 1-based seat, 1 or 2.
    /// </summary>
    public int PlayerID { get { return m_PlayerID; } }
    public int AvatarID { get { return m_AvatarID; } }
    public string PlayerName { get { return m_PlayerName; } }
    public bool AI { get { return m_AI; } }

    /// <summary>
    /// Runs on the server before the player is spawned, so the values go out with the spawn. Nothing in
    /// the game scene depends on lan.
    /// </summary>
    public void Initialize(int avatarID, string name, int playerID, bool ai, bool lan)
    {
        // Dirty bits 1, 2, 4 and 8 mark seat, avatar, name and AI, as OnSerialize and
        // OnDeserialize check them.
        SetSyncVar(playerID, ref m_PlayerID, 1u);
        SetSyncVar(avatarID, ref m_AvatarID, 2u);
        SetSyncVar(name, ref m_PlayerName, 4u);
        SetSyncVar(ai, ref m_AI, 8u);

        if (ai)
        {
            // The AI only exists on the host, where it is a local player like the host's own.
            m_LeftPaddle.gameObject.SetActive(true);
            m_RightPaddle.gameObject.SetActive(true);
            gameObject.AddComponent<AIPlayer>().Initialize(m_Head, m_LeftPaddle, m_RightPaddle);
        }
    }

    /// <summary>
    /// Each player readies once its object is up on its own client; the second one starts the
    /// game (MultiplayerGame.NeedReady).
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
        // A person's rig stands at the seat the lobby spawned this player at.
        if (!m_AI)
        {
            Transform rig = FindObjectOfType<PlayerControllerNet>().transform;
            rig.position = transform.position;
            rig.rotation = transform.rotation;
        }
        CallCmdSetReady();
    }

    /// <summary>
    /// Every client gets it; only the owner's client switches its rig between paddles and menu
    /// pointers.
    /// </summary>
    [ClientRpc]
    public void RpcSetState(NetPlayerState state)
    {
        if (isLocalPlayer)
        {
            FindObjectOfType<PlayerControllerNet>().SetNetPlayerState(state);
        }
    }

    [Command]
    public void CmdSetReady()
    {
        MultiplayerGame.Instance.NeedReady--;
    }

    /// <summary>
    /// The path a client plotted after its paddle hit the ball becomes the server's and everyone's.
    /// A hit arriving after the ball scored finds no ball and is dropped.
    /// </summary>
    [Command]
    public void CmdSetBallTarget(uint[] targets, float[] times, float elapsed)
    {
        if (BallShooter_Network.ActiveBall != null)
        {
            BallShooter_Network.ActiveBall.ClientHit(targets, times, elapsed);
        }
    }

    /// <summary>
    /// The ball is removed from every peer and the goal counted against its owner; clearing
    /// ActiveBall lets the cannons serve again. Only the first report of a ball counts.
    /// </summary>
    [Command]
    public void CmdDestroyBall(GameObject goal)
    {
        if (BallShooter_Network.ActiveBall != null)
        {
            NetworkServer.Destroy(BallShooter_Network.ActiveBall.gameObject);
            BallShooter_Network.ActiveBall = null;
            MultiplayerGame.Instance.GoalScored(goal.GetComponent<Goal>().m_GoalNum);
        }
    }

    #region Unity Networking
    protected static void InvokeRpcRpcSetState(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetState called on server.");
            return;
        }
        ((NetworkPlayer)obj).RpcSetState((NetPlayerState)reader.ReadPackedUInt32());
    }

    protected static void InvokeCmdCmdSetReady(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetReady called on client.");
            return;
        }
        ((NetworkPlayer)obj).CmdSetReady();
    }

    protected static void InvokeCmdCmdSetBallTarget(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSetBallTarget called on client.");
            return;
        }
        ((NetworkPlayer)obj).CmdSetBallTarget(Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader), Unity.GeneratedNetworkCode._ReadArraySingle_None(reader), reader.ReadSingle());
    }

    protected static void InvokeCmdCmdDestroyBall(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdDestroyBall called on client.");
            return;
        }
        ((NetworkPlayer)obj).CmdDestroyBall(reader.ReadGameObject());
    }

    public void CallRpcSetState(NetPlayerState state)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetState called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcSetState);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.WritePackedUInt32((uint)state);
        SendRPCInternal(writer, 0, "RpcSetState");
    }

    public void CallCmdSetReady()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSetReady called on server.");
            return;
        }

        if (isServer)
        {
            CmdSetReady();
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdSetReady);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(writer, 0, "CmdSetReady");
    }

    public void CallCmdSetBallTarget(uint[] targets, float[] times, float elapsed)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSetBallTarget called on server.");
            return;
        }

        if (isServer)
        {
            CmdSetBallTarget(targets, times, elapsed);
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdSetBallTarget);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        Unity.GeneratedNetworkCode._WriteArrayUInt32_None(writer, targets);
        Unity.GeneratedNetworkCode._WriteArraySingle_None(writer, times);
        writer.Write(elapsed);
        SendCommandInternal(writer, 0, "CmdSetBallTarget");
    }

    public void CallCmdDestroyBall(GameObject goal)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdDestroyBall called on server.");
            return;
        }

        if (isServer)
        {
            CmdDestroyBall(goal);
            return;
        }

        // The goal travels as the netId of its NetworkIdentity.
        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Command);
        writer.WritePackedUInt32((uint)kCmdCmdDestroyBall);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(goal);
        SendCommandInternal(writer, 0, "CmdDestroyBall");
    }

    static NetworkPlayer()
    {
        kRpcRpcSetState = -956488363;
        NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkPlayer), kRpcRpcSetState, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetState));
        kCmdCmdSetReady = -991306564;
        NetworkBehaviour.RegisterCommandDelegate(typeof(NetworkPlayer), kCmdCmdSetReady, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSetReady));
        kCmdCmdSetBallTarget = -565334793;
        NetworkBehaviour.RegisterCommandDelegate(typeof(NetworkPlayer), kCmdCmdSetBallTarget, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSetBallTarget));
        kCmdCmdDestroyBall = 1370515678;
        NetworkBehaviour.RegisterCommandDelegate(typeof(NetworkPlayer), kCmdCmdDestroyBall, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdDestroyBall));
        NetworkCRC.RegisterBehaviour("NetworkPlayer", 0);
    }

    /// <summary>
    /// A full write sends every value unmasked; a delta write sends the dirty mask and then the
    /// fields it marks, in bit order.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        uint dirtyBits = forceAll ? 15u : syncVarDirtyBits;
        if (!forceAll)
        {
            writer.WritePackedUInt32(dirtyBits);
        }
        if ((dirtyBits & 1u) != 0u)
        {
            writer.WritePackedUInt32((uint)m_PlayerID);
        }
        if ((dirtyBits & 2u) != 0u)
        {
            writer.WritePackedUInt32((uint)m_AvatarID);
        }
        if ((dirtyBits & 4u) != 0u)
        {
            writer.Write(m_PlayerName);
        }
        if ((dirtyBits & 8u) != 0u)
        {
            writer.Write(m_AI);
        }
        return dirtyBits != 0u;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        uint dirtyBits = initialState ? 15u : reader.ReadPackedUInt32();
        if ((dirtyBits & 1u) != 0u)
        {
            m_PlayerID = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 2u) != 0u)
        {
            m_AvatarID = (int)reader.ReadPackedUInt32();
        }
        if ((dirtyBits & 4u) != 0u)
        {
            m_PlayerName = reader.ReadString();
        }
        if ((dirtyBits & 8u) != 0u)
        {
            m_AI = reader.ReadBoolean();
        }
    }
    #endregion
}
