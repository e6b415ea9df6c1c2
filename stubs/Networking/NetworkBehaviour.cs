// Stand-in for Unity's UNET NetworkBehaviour. Commands and Rpcs travel as the bytes the project's
// Call* members write (type, packed hash, netId, arguments) and reach the delegates its static
// constructors register; SyncVars go out through its OnSerialize/OnDeserialize and dirty bits.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        static readonly Dictionary<(int, Type), CmdDelegate> s_Invokers = new Dictionary<(int, Type), CmdDelegate>();

        internal float m_LastSendTime;

        NetworkIdentity identity { get { return GetComponent<NetworkIdentity>(); } }

        public bool isServer { get { return identity != null && identity.isServer; } }
        public bool isLocalPlayer { get { return identity != null && identity.isLocalPlayer; } }
        internal bool hasAuthority { get { return identity != null && identity.hasAuthority; } }
        internal NetworkInstanceId netId { get { return identity == null ? new NetworkInstanceId() : identity.netId; } }
        internal NetworkConnection connectionToClient { get { return identity == null ? null : identity.connectionToClient; } }
        internal NetworkConnection connectionToServer { get { return identity == null ? null : identity.connectionToServer; } }
        public short playerControllerId { get { return identity == null ? (short)-1 : identity.playerControllerId; } }

        protected uint syncVarDirtyBits { get; private set; }
        internal uint DirtyBits { get { return syncVarDirtyBits; } }
        protected bool syncVarHookGuard { get; set; }

        public void SetDirtyBit(uint dirtyBit) { syncVarDirtyBits |= dirtyBit; }
        internal void ClearAllDirtyBits() { syncVarDirtyBits = 0; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue))
                SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
        internal virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }

        public virtual float GetNetworkSendInterval()
        {
            NetworkSettingsAttribute settings = (NetworkSettingsAttribute)Attribute.GetCustomAttribute(GetType(), typeof(NetworkSettingsAttribute));
            return settings == null ? 0.1f : settings.sendInterval;
        }

        public static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { s_Invokers[(cmdHash, invokeClass)] = func; }
        public static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { s_Invokers[(cmdHash, invokeClass)] = func; }

        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority)
                Debug.LogWarning("Trying to send command " + cmdName + " for object without authority.");
            else if (ClientScene.readyConnection == null)
                Debug.LogError("Send command " + cmdName + " attempted with no client running.");
            else
                ClientScene.readyConnection.Send(writer.ToArray());
        }

        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc " + rpcName + " called on an object the server has not spawned.");
                return;
            }
            NetworkServer.Broadcast(writer.ToArray(), true);
        }

        // Runs the delegate registered for hash on the first component of this object whose type (or a base) has one.
        internal static void Invoke(NetworkIdentity target, int hash, NetworkReader reader)
        {
            foreach (NetworkBehaviour behaviour in target.GetComponents<NetworkBehaviour>())
            {
                for (Type type = behaviour.GetType(); type != typeof(NetworkBehaviour); type = type.BaseType)
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    CmdDelegate invoker;
                    if (s_Invokers.TryGetValue((hash, type), out invoker))
                    {
                        invoker(behaviour, reader);
                        return;
                    }
                }
            }
            Debug.LogWarning("No Command/Rpc " + hash + " on " + target.name);
        }
    }
}
