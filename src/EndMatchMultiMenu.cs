/*
 * Networked end-of-match panel. The server sends player IDs and names through RpcInitialize, then
 * scores through RpcShow. Each client's Show reveals the panel by restoring the scale and position
 * that Awake saved. On the client whose local player matches PlayerIDOwner, it also plays end
 * music, stores an EndMatchInfo under "last_match" and schedules a return to the main menu.
 * ForceEnd takes the same path for a disconnect but leaves at once. The Call/Invoke pairs write
 * and read the two RPCs under ids registered in the static constructor.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class EndMatchMultiMenu : NetworkBehaviour
{
	private const string WIN_TITLE = "Victory!";
	private const string LOSE_TITLE = "Defeat...";

	private const float TWEEN_DURATION = 2.0f;
	
	private const int NAME_LENGTH = 11;

	private const string LOBBY_SCENE = "Lobby";

	/// <summary>
	/// Captured in Awake before the panel is hidden; TweenInImmediate puts them back to reveal it.
	/// </summary>
	private Vector3 m_StartScale;
	private Vector3 m_StartPosn;

	/// <summary>
	/// Filled only by RpcInitialize and copied by Show into the saved EndMatchInfo, so
	/// RpcInitialize must reach a client before RpcShow for the record to carry names and IDs.
	/// </summary>
	private uint m_PlayerID;
	private uint m_OpponentID;
	private string m_PlayerName;
	private string m_OpponentName;

	private MultiplayerLobbyManager m_Manager;

	public bool Showing { get; private set; }

	/// <summary>
	/// Record handed through Datastore under "last_match" to the offline end menu; scores are
	/// strings so a disconnect can store "DISCONNECT" in place of a number.
	/// </summary>
	public struct EndMatchInfo
	{
		public uint PlayerID;
		public uint OpponentID;
		public string PlayerName;
		public string OpponentName;
		public string PlayerScore;
		public string OpponentScore;
		public bool Won;
	}

	/// <summary>
	/// Compared in Show with the local NetworkPlayer's PlayerID to pick the client that saves the
	/// result and leaves.
	/// </summary>
	public int PlayerIDOwner = -1;

	void Awake()
	{
		m_StartScale = transform.localScale;
		// A zero scale hides the panel while the object stays active.
		transform.localScale = Vector3.zero;
		m_StartPosn = transform.position;

		// Used by MainMenuPressed to stop the network session.
		m_Manager = FindObjectOfType<MultiplayerLobbyManager>();
	}

	[ClientRpc]
	public void RpcInitialize(uint playerID, uint opponentID, string playerName, string opponentName)
	{
		m_PlayerID = playerID;
		m_OpponentID = opponentID;
		m_PlayerName = playerName;
		m_OpponentName = opponentName;
	}

	[ClientRpc]
	public void RpcShow(int playerScore, int opponentScore, bool won)
	{
		// fast is false here, so the owning client waits ten seconds before leaving.
		Show(playerScore.ToString(), opponentScore.ToString(), won, false);
	}

	/// <summary>
	/// Only the client whose local player matches PlayerIDOwner plays the music, saves
	/// "last_match" and starts the timer; every client sets Showing.
	/// </summary>
	void Show(string playerScore, string opponentScore, bool won, bool fast)
	{
		// Stays -1 when no local NetworkPlayer is found.
		int localPlayerID = -1;
		foreach (NetworkPlayer player in FindObjectsOfType<NetworkPlayer>())
		{
			if (player.isLocalPlayer)
			{
				localPlayerID = player.PlayerID;
			}
		}

		if (localPlayerID == PlayerIDOwner)
		{
			NetworkSound.Instance.PlayMusic(won ? "Audio/Music/Happy End Music V1" : "Audio/Music/Sad End Music V1", false);

			EndMatchInfo info = new EndMatchInfo();
			info.PlayerID = m_PlayerID;
			info.OpponentID = m_OpponentID;
			info.PlayerName = m_PlayerName;
			info.OpponentName = m_OpponentName;
			info.PlayerScore = playerScore;
			info.OpponentScore = opponentScore;
			info.Won = won;
			Datastore.Set("last_match", info);
		}
		
		// Rematch hid this panel: it shows again at the rematch's end.
		gameObject.SetActive(true);
		// Set before a fast leave, whose Hide runs at once and clears it.
		Showing = true;
		// SetActive(true) leaves the object inactive in the hierarchy if a parent is inactive, and
		// a coroutine cannot start on an inactive object, so the reveal and timer are skipped
		// then.
		if (gameObject.activeInHierarchy)
		{
			TweenInImmediate();
			if (localPlayerID == PlayerIDOwner)
				StartCoroutine(LeaveAfterDelay(fast));
		}
	}

	public void Hide()
	{
		// Deactivating the object also stops a pending LeaveAfterDelay, so Rematch cancels the
		// automatic return.
		transform.localScale = Vector3.zero;
		gameObject.SetActive(false);
		Showing = false;
	}

	private string ShortenName(string name)
	{
		if (name.Length > NAME_LENGTH)
		{
			name = name.Substring(0, NAME_LENGTH);
		}
		return name;
	}

	/// <summary>
	/// With fast true there is no yield before MainMenuPressed, so it runs inside the
	/// StartCoroutine call in Show.
	/// </summary>
	private IEnumerator LeaveAfterDelay(bool fast)
	{
		if (!fast)
		{
			yield return new WaitForSeconds(10.0f);
		}
		MainMenuPressed();
	}

	private void TweenInImmediate()
	{
		transform.localScale = m_StartScale;
		transform.position = m_StartPosn;
	}

	/// <summary>
	/// Reached from the button or from LeaveAfterDelay; hides the panel, then stops the session
	/// through the lobby manager.
	/// </summary>
	public void MainMenuPressed()
	{
		Debug.Log("Main menu pressed.");
		Hide();
		m_Manager.Stop(null);
	}

	/// <summary>
	/// Hides the panel, which cancels the pending leave, then asks the server through the local
	/// player to mark it ready again.
	/// </summary>
	public void RematchPressed()
	{
		Debug.Log("Rematch pressed.");
		Hide();
		foreach (NetworkPlayer player in FindObjectsOfType<NetworkPlayer>())
		{
			if (player.isLocalPlayer)
			{
				player.CallCmdSetReady();
			}
		}
	}
	
	public void MainMenuHover()
	{
		Debug.Log("Main menu hover.");
	}

	public void RematchHover()
	{
		Debug.Log("Rematch hover.");
	}

	/// <summary>
	/// Disconnect path: it does nothing while the panel is already shown. Otherwise it removes
	/// balls and shooters and shows "DISCONNECT" against "--" as a win, leaving with no delay.
	/// </summary>
	public void ForceEnd()
	{
		if (Showing)
		{
			// Busy.
			return;
		}

		// Destroy any ball!
		foreach (BallVelocityNet ball in FindObjectsOfType<BallVelocityNet>())
		{
			Destroy(ball.gameObject);
		}
		foreach (BallShooter_Network shooter in FindObjectsOfType<BallShooter_Network>())
		{
			Destroy(shooter.gameObject);
		}

		// Show the disconnect screen.
		Show("DISCONNECT", "--", true, true);
	}

	static int kRpcRpcInitialize;
	static int kRpcRpcShow;

	/// <summary>
	/// Reads arguments in the order CallRpcInitialize writes them; logs and ignores the call when
	/// no client is active.
	/// </summary>
	protected static void InvokeRpcRpcInitialize(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcInitialize called on server.");
			return;
		}
		((EndMatchMultiMenu)obj).RpcInitialize(reader.ReadPackedUInt32(), reader.ReadPackedUInt32(), reader.ReadString(), reader.ReadString());
	}

	/// <summary>
	/// Scores arrive as packed uints and are cast back to int, so a negative score sent by
	/// CallRpcShow round-trips to the same value.
	/// </summary>
	protected static void InvokeRpcRpcShow(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcShow called on server.");
			return;
		}
		((EndMatchMultiMenu)obj).RpcShow((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadBoolean());
	}

	/// <summary>
	/// Server-only sender: writes a zero short, the Rpc message type, this RPC's id and the
	/// object's netId, then the arguments, and sends on channel 0. It logs and returns when no
	/// server is active.
	/// </summary>
	public void CallRpcInitialize(uint playerID, uint opponentID, string playerName, string opponentName)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcInitialize called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write(MsgType.Rpc);
		writer.WritePackedUInt32((uint)kRpcRpcInitialize);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.WritePackedUInt32(playerID);
		writer.WritePackedUInt32(opponentID);
		writer.Write(playerName);
		writer.Write(opponentName);
		SendRPCInternal(writer, 0, "RpcInitialize");
	}

	public void CallRpcShow(int playerScore, int opponentScore, bool won)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcShow called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write(MsgType.Rpc);
		writer.WritePackedUInt32((uint)kRpcRpcShow);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		// Cast to uint for packing; InvokeRpcRpcShow casts back to int.
		writer.WritePackedUInt32((uint)playerScore);
		writer.WritePackedUInt32((uint)opponentScore);
		writer.Write(won);
		SendRPCInternal(writer, 0, "RpcShow");
	}

	/// <summary>
	/// Registers both handlers under the same ids the Call methods write, so sender and receiver
	/// must agree on these values.
	/// </summary>
	static EndMatchMultiMenu()
	{
		kRpcRpcInitialize = -2099173163;
		NetworkBehaviour.RegisterRpcDelegate(typeof(EndMatchMultiMenu), kRpcRpcInitialize, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcInitialize));
		kRpcRpcShow = 347590658;
		NetworkBehaviour.RegisterRpcDelegate(typeof(EndMatchMultiMenu), kRpcRpcShow, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcShow));
		NetworkCRC.RegisterBehaviour("EndMatchMultiMenu", 0);
	}
}
