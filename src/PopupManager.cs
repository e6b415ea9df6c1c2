using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Popups over one player's side of the networked match: game won, game lost and the countdown
/// before the serve. The server picks one and every peer shows it for a few seconds.
/// </summary>
public class PopupManager : NetworkBehaviour
{
    /// <summary>
    /// Matches the cannon's delay before it fires (BallShooter_Network).
    /// </summary>
    private const float SHOW_TIME = 3f;

    public enum PopupType
    {
        Won,
        Lost,
        Countdown
    }

    /// <summary>
    /// One hidden popup per PopupType, in enum order.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Popups;

    static int kRpcRpcShowPopup;

    [ClientRpc]
    public void RpcShowPopup(PopupType type)
    {
        // A new popup replaces the one showing.
        StopAllCoroutines();
        StartCoroutine(CoShowPopup(m_Popups[(int)type]));
    }

    IEnumerator CoShowPopup(GameObject popup)
    {
        foreach (GameObject go in m_Popups)
        {
            go.SetActive(false);
        }
        popup.SetActive(true);
        yield return new WaitForSeconds(SHOW_TIME);
        popup.SetActive(false);
    }

    #region Unity Networking
    protected static void InvokeRpcRpcShowPopup(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShowPopup called on server.");
            return;
        }
        ((PopupManager)obj).RpcShowPopup((PopupType)reader.ReadPackedUInt32());
    }

    public void CallRpcShowPopup(PopupType type)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShowPopup called on client.");
            return;
        }

        NetworkWriter writer = new NetworkWriter();
        writer.Write((short)0);
        writer.Write(MsgType.Rpc);
        writer.WritePackedUInt32((uint)kRpcRpcShowPopup);
        writer.Write(GetComponent<NetworkIdentity>().netId);
        writer.WritePackedUInt32((uint)type);
        SendRPCInternal(writer, 0, "RpcShowPopup");
    }

    static PopupManager()
    {
        kRpcRpcShowPopup = 1709226679;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PopupManager), kRpcRpcShowPopup, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcShowPopup));
        NetworkCRC.RegisterBehaviour("PopupManager", 0);
    }
    #endregion
}
