// Stand-in for Unity's UNET NetworkIdentity: the object's netId and its role in this process. One
// table of spawned objects per process serves the server and, in host mode, its local client.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        static readonly Dictionary<uint, NetworkIdentity> s_Spawned = new Dictionary<uint, NetworkIdentity>();
        static uint s_NextNetId = 1;

        [SerializeField] internal string m_AssetName;   // name of the registered prefab this object was made from
        internal uint m_SceneId;       // 1-based place among the scene's networked objects

        public NetworkInstanceId netId { get; private set; }
        internal bool isServer { get; private set; }
        internal bool isClient { get; private set; }
        internal bool isLocalPlayer { get; private set; }
        internal bool hasAuthority { get { return isLocalPlayer || (isServer && connectionToClient == null); } }
        internal NetworkConnection connectionToClient { get; set; }
        internal NetworkConnection connectionToServer { get; private set; }
        internal short playerControllerId { get; set; } = -1;

        // Forgets every spawned object; scene objects become unspawned again, the others (the local
        // player's among them) keep their state until they are destroyed.
        internal static void Reset()
        {
            foreach (NetworkIdentity identity in Spawned.Where(identity => identity.m_SceneId != 0))
            {
                identity.netId = new NetworkInstanceId();
                identity.isServer = identity.isClient = identity.isLocalPlayer = false;
                identity.connectionToClient = identity.connectionToServer = null;
            }
            s_Spawned.Clear();
            s_NextNetId = 1;
        }

        internal static NetworkIdentity Find(NetworkInstanceId id)
        {
            NetworkIdentity identity;
            return s_Spawned.TryGetValue(id.Value, out identity) && identity != null ? identity : null;
        }

        internal static List<NetworkIdentity> Spawned
        {
            get
            {
                foreach (uint id in s_Spawned.Where(pair => pair.Value == null).Select(pair => pair.Key).ToList())
                    s_Spawned.Remove(id);
                return s_Spawned.Values.ToList();
            }
        }

        // The scene's networked objects not spawned yet, in the same order on every peer that built the scene.
        internal static List<NetworkIdentity> SceneObjects()
        {
            return FindObjectsOfType<NetworkIdentity>().Where(identity => identity.netId.IsEmpty()).OrderBy(identity => Path(identity.transform)).ToList();
        }

        static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }

        internal void Register(NetworkInstanceId id)
        {
            netId = id;
            s_Spawned[id.Value] = this;
        }

        internal void RegisterOnServer()
        {
            Register(new NetworkInstanceId(s_NextNetId++));
            isServer = true;
        }

        internal bool Unregister()
        {
            NetworkIdentity registered;
            return s_Spawned.TryGetValue(netId.Value, out registered) && ReferenceEquals(registered, this) && s_Spawned.Remove(netId.Value);
        }

        internal void StartClient()
        {
            if (isClient)
                return;
            isClient = true;
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
                behaviour.OnStartClient();
        }

        internal void SetLocalPlayer(NetworkConnection toServer, short controllerId)
        {
            isLocalPlayer = true;
            connectionToServer = toServer;
            playerControllerId = controllerId;
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
                behaviour.OnStartLocalPlayer();
        }

        internal void Serialize(NetworkWriter writer, bool initialState)
        {
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
                behaviour.OnSerialize(writer, initialState);
        }

        internal void Deserialize(NetworkReader reader, bool initialState)
        {
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
                behaviour.OnDeserialize(reader, initialState);
        }

        // Sends the state of all components once one of them is dirty and its send interval has passed.
        internal void SendDirty()
        {
            NetworkBehaviour[] behaviours = GetComponents<NetworkBehaviour>();
            if (!behaviours.Any(b => b.DirtyBits != 0 && Time.time - b.m_LastSendTime >= b.GetNetworkSendInterval()))
                return;
            NetworkWriter writer = NetworkConnection.Message(MsgType.UpdateVars);
            writer.Write(netId);
            Serialize(writer, false);
            NetworkServer.Broadcast(writer.ToArray(), false);
            foreach (NetworkBehaviour behaviour in behaviours.Where(b => b.DirtyBits != 0))
            {
                behaviour.m_LastSendTime = Time.time;
                behaviour.ClearAllDirtyBits();
            }
        }

        // An object the server destroys by plain Destroy also leaves the clients, as in UNET.
        void OnDestroy()
        {
            if (isServer && Unregister())
                NetworkServer.SendDestroy(netId);
        }
    }
}
