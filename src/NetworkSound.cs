/*
 * Plays sound effects and music through the shared AudioManager, either on this peer alone or on
 * every peer. Server code calls CallRpcPlaySFX or CallRpcPlayMusic. That method writes the
 * arguments into an Rpc message tagged with an id that the static constructor registered. Each
 * client reads the message back in the matching InvokeRpc method, which calls the Rpc method,
 * which plays the sound locally. Instance points at the most recently awakened component.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Sound of the networked match. PlaySFX and PlayMusic play on this peer only, through the
/// AudioManager; the Rpc forms, sent by the server, play on every peer.
/// </summary>
public class NetworkSound : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy without checking which component it holds. With two
    /// components, the later Awake wins, and destroying either one leaves the field null.
    /// </summary>
    public static NetworkSound Instance = null;

    /// <summary>
    /// These ids are assigned only in the static constructor. The same value is written into
    /// outgoing messages by the Call method and registered with its Invoke method, which lets a
    /// receiving peer route a message to the right handler.
    /// </summary>
    static int kRpcRpcPlaySFX;
    static int kRpcRpcPlayMusic;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void PlaySFX(string path)
    {
        Singleton<AudioManager>.I.PlaySFX(path);
    }

    /// <summary>
    /// A track that does not loop is followed by the last looping one (AudioManager.PlayMusic).
    /// </summary>
    public void PlayMusic(string path, bool loop)
    {
        Singleton<AudioManager>.I.PlayMusic(path, loop);
    }

    [ClientRpc]
    public void RpcPlaySFX(string path)
    {
        PlaySFX(path);
    }

    [ClientRpc]
    public void RpcPlayMusic(string path, bool loop)
    {
        PlayMusic(path, loop);
    }

    #region Unity Networking
    protected static void InvokeRpcRpcPlaySFX(NetworkBehaviour obj, NetworkReader reader)
    {
        // On a peer with no active client, the message is logged and dropped without reading its
        // arguments.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPlaySFX called on server.");
            return;
        }
        ((NetworkSound)obj).RpcPlaySFX(reader.ReadString());
    }

    protected static void InvokeRpcRpcPlayMusic(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPlayMusic called on server.");
            return;
        }
        ((NetworkSound)obj).RpcPlayMusic(reader.ReadString(), reader.ReadBoolean());
    }

    public void CallRpcPlaySFX(string path)
    {
        // Only an active server may send; on a client the call is logged and nothing is sent.
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPlaySFX called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        // The header is a zero short, then the message type, the packed rpc id and this object's
        // netId; the arguments follow.
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcPlaySFX);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(path);
        SendRPCInternal(writer, 0, "RpcPlaySFX");
    }

    public void CallRpcPlayMusic(string path, bool loop)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPlayMusic called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcPlayMusic);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.Write(path);
        writer.Write(loop);
        SendRPCInternal(writer, 0, "RpcPlayMusic");
    }

    /// <summary>
    /// Runs once, before the first instance or static member is used, so both handlers are
    /// registered before any message for this type can be dispatched.
    /// </summary>
    static NetworkSound()
    {
        kRpcRpcPlaySFX = -1657997415;
        NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkSound), kRpcRpcPlaySFX, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlaySFX));
        kRpcRpcPlayMusic = 93239353;
        NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkSound), kRpcRpcPlayMusic, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcPlayMusic));
        NetworkCRC.RegisterBehaviour("NetworkSound", 0);
    }
    #endregion
}
