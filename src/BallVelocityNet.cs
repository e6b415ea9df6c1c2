/*
 * Moves a networked ball along a precomputed chain of wall hit points instead of by physics. The
 * owning instance sphere-casts a bounce path, GetTimes turns it into absolute arrival times on the
 * m_Elapsed clock, and SetTargets loads it. The server sends each path to clients through
 * RpcSyncNetTargets with the sender's clock, so every instance interpolates the same segments in
 * FixedUpdate. When the last target is reached, only the owner extends the path and passes it on
 * through its local player. Speed and Volleys are server-held SyncVars, written through the
 * NetworkSpeed and NetworkVolleys setters and sent by OnSerialize.
 */
using UnityEngine.Assertions;
using UnityEngine.Networking;
using System.Collections.Generic;

using UnityEngine;

[NetworkSettings(channel = 0, sendInterval = 0.0f)]
public class BallVelocityNet : NetworkBehaviour
{
    /// <summary>
    /// Smallest absolute z a cast direction may have; ForceForward raises smaller values to this
    /// and keeps their sign.
    /// </summary>
    private const float MIN_FORWARD = 0.75f;
    private const float MAX_ORIGIN_DISTANCE = 50.0f;
    /// <summary>
    /// Added to Speed on each ClientHit, so 25 becomes 26.
    /// </summary>
    private const byte SPEED_GROWTH = 1;

    /// <summary>
    /// Distance per second of m_Elapsed, since GetTimes divides each segment length by it; mirrored
    /// to clients under dirty bit 1.
    /// </summary>
    [SyncVar]
    private byte Speed = 25;

    public Vector3 StartVelocity;
    public Vector3 Direction;

    /// <summary>
    /// Count of ClientHit calls, under dirty bit 2.
    /// </summary>
    [SyncVar]
    private byte Volleys;

    private Vector3 m_StartPosition;

    /// <summary>
    /// Marks the instance that extends the path when it runs out; set by GenerateTargets and
    /// RpcSetOwner, cleared by RpcSyncNetTargets.
    /// </summary>
    private bool m_Owned = false;
    private bool m_Stop = false;
    /// <summary>
    /// Pending path as packed positions; m_NetTimes holds each target's absolute arrival time at
    /// the same index, and index 0 is the target being moved toward.
    /// </summary>
    public List<uint> m_NetTargets = new List<uint>();
    public List<float> m_NetTimes = new List<float>();
    /// <summary>
    /// Shared clock advanced in FixedUpdate; arrival times are absolute on it, and receivers copy
    /// the sender's value so their segments line up.
    /// </summary>
    public float m_Elapsed = 1f;
    /// <summary>
    /// Time spent in the current segment and the time it should take; their ratio is the
    /// interpolation factor.
    /// </summary>
    public float m_CurrElapsed = 0f;
    public float m_Duration;

    private Vector3 m_LastPosition;

    public NetworkPlayer m_LocalPlayer;

    private Vector3 m_LastDirection;

    private Vector3 m_CurrentTarget;
    /// <summary>
    /// Unit vector from the current segment's start to its target, or zero when both are the same
    /// point.
    /// </summary>
    public Vector3 LastDirection
    {
        get
        {
            return (m_CurrentTarget - m_LastPosition).normalized;
        }
    }

    /// <summary>
    /// Where the last GenerateTargets call stopped and the direction it would cast next, so
    /// ExtraTargets can continue the path from there.
    /// </summary>
    private Vector3 m_LastDirectionGen;
    private Vector3 m_LastPositionGen;
    private Vector3 m_Center;

    private BoxCollider m_Bounds;

    public bool m_Scored = false;

    /// <summary>
    /// When set, the next RpcSyncNetTargets received is dropped and the flag is cleared.
    /// </summary>
    private bool m_Ignore = false;

    /// <summary>
    /// The scene needs objects tagged Center and Bounds: the path generator aims at the first when
    /// a cast finds nothing, and keeps only hits inside the second's box.
    /// </summary>
    public void Awake()
    {
        m_Center = GameObject.FindGameObjectWithTag("Center").transform.position;
        m_Bounds = GameObject.FindGameObjectWithTag("Bounds").GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Only the server builds the first path. Ownership is sent after the targets because
    /// RpcSyncNetTargets clears m_Owned on each receiving client.
    /// </summary>
    public void NetStart(int ownerID) {
        Direction = StartVelocity.normalized;
        m_StartPosition = transform.position;
        m_LastPosition = m_StartPosition;

        m_Elapsed = 1f;

        if (isServer) {
            uint[] targetArr = GenerateTargets(m_StartPosition, Direction);
            float[] times = GetTimes(targetArr);
            CallRpcSyncNetTargets(targetArr, times, m_Elapsed);
            SetTargets(targetArr, times);
            CallRpcSetOwner(ownerID);
        }
    }

    /// <summary>
    /// Turns targets into cumulative absolute arrival times; the first segment starts at the ball's
    /// current position and each later one at the previous target. Example: ball at the origin,
    /// targets (0,0,10) and (0,0,30), Speed 25, m_Elapsed 1: the segments take 0.4 s and 0.8 s,
    /// giving times 1.4 and 2.2.
    /// </summary>
    public float[] GetTimes(uint[] targetArr) {
        float[] times = new float[targetArr.Length];
        float totalTime = 0f;
        for (int i = 0; i < times.Length; i++) {
            Vector3 lastPos = i == 0 ? transform.position : CustomSerialization.UIntToVector3(targetArr[i-1]);
            Vector3 thisPos = CustomSerialization.UIntToVector3(targetArr[i]);
            float time = Vector3.Distance(lastPos, thisPos) / Speed;
            totalTime += time;
            times[i] = m_Elapsed + totalTime;
        }
        return times;
    }

    /// <summary>
    /// Applies a path from the server. It adopts the sender's clock so the absolute times match,
    /// clears ownership, stop and score state, and restarts interpolation from the ball's current
    /// position.
    /// </summary>
    [ClientRpc]
    private void RpcSyncNetTargets(uint[] netTargets, float[] times, float elapsed) {
        if (m_Ignore) {
            m_Ignore = false;
            return;
        }
        m_Elapsed = elapsed;
        m_Owned = false;
        m_Stop = false;
        m_Scored = false;
        SetTargets(netTargets, times);
    }

    /// <summary>
    /// Lifts z to at least MIN_FORWARD in size without renormalizing, so each cast makes progress
    /// along z. Example: (0.9, 0, 0.1) becomes (0.9, 0, 0.75), and (0, 1, -0.2) becomes (0, 1,
    /// -0.75).
    /// </summary>
    private Vector3 ForceForward(Vector3 direction) {
        if (Mathf.Abs(direction.z) < MIN_FORWARD) {
            direction.z = direction.z < 0f ? -MIN_FORWARD : MIN_FORWARD;
        }
        return direction;
    }

    /// <summary>
    /// Traces bounces by repeated sphere casts of radius 0.5, reaching up to 300 units, against the
    /// Level layer with triggers included. It stops at 10 targets, after a hit on a BackWall-tagged
    /// collider (which is still stored), or after 50 casts, whichever comes first. Calling it marks
    /// this instance as owner.
    /// </summary>
    public uint[] GenerateTargets(Vector3 position, Vector3 direction) {
        m_Owned = true;
        List<uint> targets = new List<uint>();
        int count = 50;
        while (targets.Count < 10) {
            bool hitInBounds = false;
            direction = ForceForward(direction);
            RaycastHit[] hits = Physics.SphereCastAll(position, 0.5f, direction, 300f, LayerMask.GetMask("Level"), QueryTriggerInteraction.Collide);
            // SphereCastAll returns hits in no set order, so they are sorted nearest first before
            // the first valid one is taken.
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            bool hitBackWall = false;
            foreach (var h in hits) {
                // Hits outside the bounds box are skipped, and so are zero points, which Unity
                // reports for colliders already overlapping the sphere when the cast starts.
                if (!m_Bounds.bounds.Contains(h.point) || h.point == Vector3.zero) {
                    continue;
                }
                // Only the nearest valid hit of each cast is stored as a target, and the next cast
                // starts from it along the reflected direction.
                targets.Add(CustomSerialization.Vector3ToUInt(h.point));
                hitInBounds = true;
                if (h.collider.CompareTag("BackWall")) {
                    hitBackWall = true;
                    break;
                }
                position = h.point;
                direction = Vector3.Reflect(direction, h.normal);
                break;
            }
            if (hitBackWall) {
                break;
            }
            // A cast with no usable hit adds nothing; the next one aims from the same position
            // toward the center and still uses up one of the 50 tries.
            if (!hitInBounds) {
                direction = (m_Center - position).normalized;
            }
            if (--count <= 0) {
                break;
            }
        }

        m_LastPositionGen = position;
        m_LastDirectionGen = direction;

        if (targets.Count == 0) {
            GameObject marker = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            marker.transform.localScale = Vector3.one;
            marker.transform.position = position;
            Debug.Break();
        }

        return targets.ToArray();
    }

    /// <summary>
    /// Lerp clamps its factor, so the ball stops on the target rather than passing it.
    /// </summary>
    void FixedUpdate()
    {
        m_Elapsed += Time.fixedDeltaTime;

        // The segment is over, so the start snaps to the reached target. The next duration is that
        // target's arrival time minus the current clock, so time lost to the fixed step comes off
        // the next segment: an arrival time of 2.2 with the clock at 1.42 gives 0.78 s.
        if (m_CurrElapsed > m_Duration) {
            m_Stop = false;

            m_LastPosition = m_CurrentTarget;

            PlayWallHitSFX();

            // With more than one target left, the reached one is dropped. A path that has run out
            // is extended only by the owner.
            if (m_NetTargets.Count > 1) {
                m_NetTargets.RemoveAt(0);
                m_NetTimes.RemoveAt(0);

                m_CurrentTarget = CustomSerialization.UIntToVector3(m_NetTargets[0]);
                m_Duration = m_NetTimes[0] - m_Elapsed;
                m_CurrElapsed = 0f;
            }
            else if (m_Owned) {
                ExtraTargets();
            }
            else {
                // The rest waits for the owner's next path, which sets a new duration.
                m_Duration = float.PositiveInfinity;
            }
        }
        // This counts on even while the ball is stopped, so once movement resumes the ball takes
        // the position its elapsed time calls for.
        m_CurrElapsed += Time.fixedDeltaTime;
        // A scored ball stays where it is until RpcSyncNetTargets clears m_Scored.
        if (!m_Stop && !m_Scored) {
            transform.position = Vector3.Lerp(m_LastPosition, m_CurrentTarget, m_CurrElapsed / m_Duration);
        }
    }

    /// <summary>
    /// Continues the path from where generation stopped and applies it locally at once, then hands
    /// it with this instance's clock to the local player's command. SetIgnore makes the next
    /// RpcSyncNetTargets on this client return early, so that message cannot clear m_Owned or
    /// restart the segment just begun.
    /// </summary>
    private void ExtraTargets() {
        if (m_LocalPlayer != null) {
            uint[] targetArr = GenerateTargets(m_LastPositionGen, m_LastDirectionGen);
            float[] times = GetTimes(targetArr);
            SetTargets(targetArr, times);
            SetIgnore();
            m_LocalPlayer.CallCmdSetBallTarget(targetArr, times, m_Elapsed);
        }
        else {
            Debug.LogError("local player null");
        }
    }

    /// <summary>
    /// Freezes movement on the owner only. FixedUpdate clears the flag when the current segment
    /// ends, so the freeze lasts at most to the end of that segment.
    /// </summary>
    public void Stop() {
        if (m_Owned) {
            m_Stop = true;
        }
    }

    /// <summary>
    /// Writes through the SyncVar setters, whose SetSyncVar marks the values for sending. It counts
    /// a volley, raises Speed, applies and broadcasts the given path, and plays a paddle sound
    /// through NetworkSound's RPC call.
    /// </summary>
    public void ClientHit(uint[] targets, float[] times, float elapsed) {
        // Pre-increment, so the achievement fires only on the call that brings Volleys to exactly
        // 10.
        if (++NetworkVolleys == 10) {
            SteamManager.Instance.UnlockAchievement(SteamManager.Achievement.MULTI_ACHIEVEMENT_01);
        }
        NetworkSpeed = (byte) (Speed + SPEED_GROWTH);
        SetTargets(targets, times);
        CallRpcSyncNetTargets(targets, times, elapsed);
        PlayPaddleHitSFX();
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so one of the four clips is picked with
    /// equal chance.
    /// </summary>
    private void PlayPaddleHitSFX() {
        int rand = UnityEngine.Random.Range(1, 5);
        switch (rand) {
            case 1:
                NetworkSound.Instance.CallRpcPlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_01");
                break;
            case 2:
                NetworkSound.Instance.CallRpcPlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_02");
                break;
            case 3:
                NetworkSound.Instance.CallRpcPlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_03");
                break;
            case 4:
                NetworkSound.Instance.CallRpcPlaySFX("Audio/Sfx/DorreZa/CP_SFX_PaddleHit_E_04");
                break;
        }
    }

    /// <summary>
    /// Played locally and not over the network, since each instance reaches wall targets in its own
    /// FixedUpdate.
    /// </summary>
    private void PlayWallHitSFX() {
        int rand = UnityEngine.Random.Range(1, 5);
        switch (rand) {
        case 1:
            NetworkSound.Instance.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_01");
            break;
        case 2:
            NetworkSound.Instance.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_02");
            break;
        case 3:
            NetworkSound.Instance.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_03");
            break;
        case 4:
            NetworkSound.Instance.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_04");
            break;
        }
    }

    public void SetIgnore() {
        m_Ignore = true;
    }

    /// <summary>
    /// Copies the path and starts the first segment from wherever the ball is now. Both arrays need
    /// at least one element, because index 0 is read, and they must be the same length, because
    /// times pair with targets by index.
    /// </summary>
    public void SetTargets(uint[] targets, float[] times) {
        m_NetTargets.Clear();
        foreach (uint t in targets) {
            m_NetTargets.Add(t);
        }
        m_NetTimes.Clear();
        foreach(float t in times) {
            m_NetTimes.Add(t);
        }

        m_Duration = m_NetTimes[0] - m_Elapsed;
        m_CurrElapsed = 0f;
        m_CurrentTarget = CustomSerialization.UIntToVector3(m_NetTargets[0]);
        m_LastPosition = transform.position;
    }

    public void Reset()
    {
        transform.position = m_StartPosition;
        Direction = StartVelocity;
    }

    /// <summary>
    /// Entering any collider that has a Goal component freezes the ball through m_Scored.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Goal g = other.gameObject.GetComponent<Goal>();
        if (g != null)
        {
            m_Scored = true;
        }
    }

    /// <summary>
    /// Goal numbers count from 0 and player IDs from 1, so goal 0 belongs to player 1; only that
    /// player's client sends the destroy command.
    /// </summary>
    public void DestroyBall(GameObject goal) {
        if (goal.GetComponent<Goal>().m_GoalNum + 1 == m_LocalPlayer.PlayerID) {
            m_LocalPlayer.CallCmdDestroyBall(goal);
        }
    }



    /// <summary>
    /// Each client stores its own local player, which ExtraTargets and DestroyBall use later, and
    /// becomes owner only if that player's ID matches.
    /// </summary>
    [ClientRpc]
    private void RpcSetOwner(int playerID) {
        NetworkPlayer[] players = FindObjectsOfType<NetworkPlayer>();
        foreach (var p in players) {
            if (p.isLocalPlayer) {
                m_LocalPlayer = p;
                if (p.PlayerID == playerID) {
                    m_Owned = true;
                }
            }
        }
    }

    /// <summary>
    /// The setters record the change under the bit passed to SetSyncVar; OnSerialize and
    /// OnDeserialize test the same bits, 1 for Speed and 2 for Volleys.
    /// </summary>
    public byte NetworkSpeed {
        get {
            return Speed;
        }
        set {
            SetSyncVar(value, ref Speed, 1);
        }
    }

    public byte NetworkVolleys {
        get {
            return Volleys;
        }
        set {
            SetSyncVar(value, ref Volleys, 2);
        }
    }

    #region Unity Networking
    /// <summary>
    /// Reads the arguments in the order CallRpcSyncNetTargets writes them: targets, times, then
    /// clock.
    /// </summary>
    protected static void InvokeRpcRpcSyncNetTargets(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSyncNetTargets called on server.");
            return;
        }
        ((BallVelocityNet)obj).RpcSyncNetTargets(Unity.GeneratedNetworkCode._ReadArrayUInt32_None(reader), Unity.GeneratedNetworkCode._ReadArraySingle_None(reader), reader.ReadSingle());
    }

    protected static void InvokeRpcRpcSetOwner(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetOwner called on server.");
            return;
        }
        ((BallVelocityNet)obj).RpcSetOwner((int)reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Builds the message by hand: a zero length placeholder, the message type, the RPC id, the
    /// object's netId, then the arguments. The id must equal the one registered in the static
    /// constructor, or clients cannot find the handler.
    /// </summary>
    public void CallRpcSyncNetTargets(uint[] netTargets, float[] times, float elapsed)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSyncNetTargets called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Rpc);
        networkWriter.WritePackedUInt32((uint)kRpcRpcSyncNetTargets);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        Unity.GeneratedNetworkCode._WriteArrayUInt32_None(networkWriter, netTargets);
        Unity.GeneratedNetworkCode._WriteArraySingle_None(networkWriter, times);
        networkWriter.Write(elapsed);
        SendRPCInternal(networkWriter, 0, "RpcSyncNetTargets");
    }

    public void CallRpcSetOwner(int playerID)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetOwner called on client.");
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write(MsgType.Rpc);
        networkWriter.WritePackedUInt32((uint)kRpcRpcSetOwner);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The int ID is sent as a packed uint and cast back to int on receipt.
        networkWriter.WritePackedUInt32((uint)playerID);
        SendRPCInternal(networkWriter, 0, "RpcSetOwner");
    }

    public override float GetNetworkSendInterval() {
        return 0f;
    }

    /// <summary>
    /// Maps each RPC id to its Invoke method for this type.
    /// </summary>
    static BallVelocityNet() {
        kRpcRpcSyncNetTargets = 1697965431;
        NetworkBehaviour.RegisterRpcDelegate(typeof(BallVelocityNet), kRpcRpcSyncNetTargets, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSyncNetTargets));
        kRpcRpcSetOwner = 1914454152;
        NetworkBehaviour.RegisterRpcDelegate(typeof(BallVelocityNet), kRpcRpcSetOwner, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSetOwner));
        NetworkCRC.RegisterBehaviour("BallVelocityNet", 0);
    }

    /// <summary>
    /// Full state writes both values with no mask. Otherwise the dirty mask is written once, before
    /// the first changed value, followed by the changed values in bit order; with nothing dirty
    /// only the mask goes out and false is returned.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
			writer.WritePackedUInt32(Speed);
			writer.WritePackedUInt32(Volleys);
            return true;
        }
        bool result = false;
		if ((syncVarDirtyBits & 1u) != 0u)
		{
			if (!result)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32(Speed);
		}
		if ((syncVarDirtyBits & 2u) != 0u)
		{
			if (!result)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				result = true;
			}
			writer.WritePackedUInt32(Volleys);
		}
		if (!result)
		{
			writer.WritePackedUInt32(syncVarDirtyBits);
		}
        return result;
    }

    /// <summary>
    /// Mirrors OnSerialize: both values for the initial state, otherwise the mask followed by the
    /// flagged values only. Values travel as packed uints and are cast back to byte.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            Speed = (byte) reader.ReadPackedUInt32();
            Volleys = (byte) reader.ReadPackedUInt32();
            return;
        }
        int dirtyBits = (int)reader.ReadPackedUInt32();
		if ((dirtyBits & 1) != 0)
		{
			Speed = (byte) reader.ReadPackedUInt32();
		}
		if ((dirtyBits & 2) != 0)
		{
			Volleys = (byte) reader.ReadPackedUInt32();
		}
    }

    private void UNetVersion() {
    }

    static int kRpcRpcSyncNetTargets;
    static int kRpcRpcSetOwner;
    #endregion
}
