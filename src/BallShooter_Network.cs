/*
 * A cannon aims at and fires a ball toward the networked player whose PlayerID matches its own.
 * The server calls CallRpcNewBall to send the RpcNewBall message, and each client then runs
 * CannonBallSpawning. That coroutine waits until the shared static ActiveBall is clear and a
 * target has been found. It then plays the in, shoot and out animations and sounds while
 * SpawnerLookAt keeps the barrel aimed. Only the server instantiates, launches and network-spawns
 * the ball.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class BallShooter_Network : NetworkBehaviour
{
	private const float Y_OFFSET = -2f;
	private const float SHOT_DELAY = 3f;
	private const float SPEED = 20f;

	private const string CANNONANIM_IN = "in";
	private const string CANNONANIM_OUT = "out";
	private const string CANNONANIM_SHOOT = "shoot";
	
	private const float CANNONANIM_IN_D = 1f;
	private const float CANNONANIM_SHOOT_D = .3f;
	private const float CANNONANIM_OUT_D = .5f;

	/// <summary>
	/// Static, so it is shared by every cannon: while any one ball is set here, no cannon gets past
	/// its wait loop.
	/// </summary>
	public static BallVelocityNet ActiveBall;

	/// <summary>
	/// Compared with NetworkPlayer.PlayerID in Update to find the target, and passed to the ball's
	/// NetStart.
	/// </summary>
	public int PlayerID = -1;


	[SerializeField]
	private GameObject m_Ball;


	private Animation m_Animation;
	private Transform m_CannonRotate;
	private Transform m_Target;
	private GameObject m_SpawnedBall;


	private void Awake()
	{
		m_Animation = GetComponent<Animation>();
		m_CannonRotate = transform.FindChild("canona").FindChild("canonrotate");
	}

	void	Update()
	{
		// Scans the scene every frame until a matching player exists; if several match, the last
		// one enumerated becomes the target.
		if (m_Target == null)
		{
			NetworkPlayer[]	players = FindObjectsOfType<NetworkPlayer>();

			foreach (NetworkPlayer player in players)
			{
				if (player.PlayerID == PlayerID)
					m_Target = player.transform;
			}
		}
	}

	[ClientRpc]
	public void RpcNewBall()
	{
		StartCoroutine("CannonBallSpawning");
	}

	private IEnumerator CannonBallSpawning()
	{
		// Spins until ActiveBall is cleared elsewhere and this cannon's player is found; if the ball
		// is never cleared, this cannon never fires again.
		while (ActiveBall != null || m_Target == null)
			yield return null;
		yield return new WaitForSeconds(SHOT_DELAY);
		StartCoroutine("SpawnerLookAt");
		NetworkSound.Instance.PlaySFX("Audio/Sfx/JaneDoe/CP_SFX_CannonIn");
		yield return m_Animation.Play(CANNONANIM_IN);
		yield return new WaitForSeconds(CANNONANIM_IN_D);
		m_Animation.Play(CANNONANIM_SHOOT);
		yield return new WaitForSeconds(CANNONANIM_SHOOT_D);

		if (isServer)
		{
			m_SpawnedBall = Instantiate(m_Ball, m_CannonRotate.position + Vector3.up * .25f, Quaternion.identity);
			BallVelocityNet	bvn = m_SpawnedBall.GetComponent<BallVelocityNet>();
			ActiveBall = bvn;
			// Aims at a point 2 units below the target and scales to length 20, e.g. barrel at
			// origin and target at (0,2,10) gives (0,0,20).
			bvn.StartVelocity = (m_Target.transform.position + Vector3.up * Y_OFFSET - m_CannonRotate.position).normalized * SPEED;
			NetworkServer.Spawn(m_SpawnedBall);
			bvn.NetStart(PlayerID);
		}

		NetworkSound.Instance.PlaySFX("Audio/Sfx/JaneDoe/CP_SFX_CannonShoot_01");
		yield return new WaitForSeconds(CANNONANIM_OUT_D);
		NetworkSound.Instance.PlaySFX("Audio/Sfx/JaneDoe/CP_SFX_CannonOut");
		// Ends the aiming loop so the barrel keeps its last rotation while the out animation
		// plays.
		StopCoroutine("SpawnerLookAt");
		yield return m_Animation.Play(CANNONANIM_OUT);
	}

	private IEnumerator SpawnerLookAt()
	{
		while (m_Target != null)
		{
			m_CannonRotate.LookAt(m_Target.transform);
			// LookAt turns local Z toward the target; the extra -90° yaw turns a different local
			// axis toward it.
			m_CannonRotate.rotation *= Quaternion.Euler(0f, -90f, 0f);
			yield return null;
		}
	}

	static int kRpcRpcNewBall;

	protected static void InvokeRpcRpcNewBall(NetworkBehaviour obj, NetworkReader reader)
	{
		// Rejects the call when no client is running, since the RPC body must run on clients.
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcNewBall called on server.");
			return;
		}
		((BallShooter_Network)obj).RpcNewBall();
	}

	public void CallRpcNewBall()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcNewBall called on client.");
			return;
		}
		// Writes a zero short, the Rpc message type, the packed RPC hash and this object's netId;
		// receivers dispatch on the hash.
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write(MsgType.Rpc);
		writer.WritePackedUInt32((uint)kRpcRpcNewBall);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(writer, 0, "RpcNewBall");
	}

	static BallShooter_Network()
	{
		kRpcRpcNewBall = -1479682644;
		// Maps the hash to InvokeRpcRpcNewBall once per type, so incoming messages reach
		// RpcNewBall.
		NetworkBehaviour.RegisterRpcDelegate(typeof(BallShooter_Network), kRpcRpcNewBall, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcNewBall));
		NetworkCRC.RegisterBehaviour("BallShooter_Network", 0);
	}
}
