// Stand-in for Unity's UNET NetworkServer: listens on 127.0.0.1 at the given port, polled each frame
// from Host.BeforeFrame; spawns objects to ready clients (by registered prefab name or the scene
// object's place), forwards Rpcs and SyncVar changes, and runs the Commands clients send.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public class NetworkServer
    {
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        static Socket s_Listener;
        static int s_NextConnectionId = 1;
        internal static NetworkConnection localConnection;

        public static bool active { get; private set; }
        public static bool localClientActive { get { return localConnection != null; } }
        internal static ReadOnlyCollection<NetworkConnection> connections { get { return s_Connections.AsReadOnly(); } }

        internal static bool Listen(int serverPort)
        {
            try
            {
                // The listener is a TCP stream socket, unlike UNET, whose NetworkTransport sends
                // over UDP.
                s_Listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                s_Listener.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                s_Listener.Bind(new IPEndPoint(IPAddress.Loopback, serverPort));
                s_Listener.Listen(8);
            }
            catch (SocketException e)
            {
                Debug.LogError("Server could not listen on port " + serverPort + ": " + e.Message);
                s_Listener.Close();
                s_Listener = null;
                return false;
            }
            active = true;
            NetworkLoop.Hook();
            return true;
        }

        internal static bool HasSocket() { return s_Listener != null || s_Connections.Exists(conn => conn.HasSocket); }

        internal static void Shutdown()
        {
            foreach (NetworkConnection conn in s_Connections)
                conn.Disconnect();
            s_Connections.Clear();
            s_Listener?.Close();
            s_Listener = null;
            localConnection = null;
            active = false;
        }

        internal static void AddLocalClient(NetworkConnection conn)
        {
            localConnection = conn;
            s_Connections.Add(conn);
            NetworkManager.singleton?.OnServerConnect(conn);
        }

        internal static void Update()
        {
            while (active && s_Listener != null && s_Listener.Poll(0, SelectMode.SelectRead))
            {
                Socket socket = s_Listener.Accept();
                socket.NoDelay = true;
                NetworkConnection conn = new NetworkConnection(s_NextConnectionId++, ((IPEndPoint)socket.RemoteEndPoint).Address.ToString(), socket);
                s_Connections.Add(conn);
                NetworkManager.singleton?.OnServerConnect(conn);
                // A connection refused on connect leaves without a disconnect callback.
                if (!conn.isConnected)
                    s_Connections.Remove(conn);
            }
            foreach (NetworkConnection conn in s_Connections.ToList())
            {
                List<byte[]> messages = new List<byte[]>();
                bool open = conn.Receive(messages);
                foreach (byte[] message in messages)
                {
                    if (active)
                        Handle(conn, message);
                }
                if (!open && s_Connections.Remove(conn))
                {
                    conn.Disconnect();
                    if (NetworkManager.singleton != null)
                        NetworkManager.singleton.OnServerDisconnect(conn);
                    else
                        DestroyPlayersForConnection(conn);
                }
            }
            if (active)
            {
                // Dirty state goes out every frame with no per-behaviour send interval, unlike
                // UNET, which waits GetNetworkSendInterval (0.1 s by default) between updates.
                foreach (NetworkIdentity identity in NetworkIdentity.Spawned.Where(identity => identity.isServer))
                    identity.SendDirty();
            }
        }

        internal static void Handle(NetworkConnection conn, byte[] message)
        {
            NetworkReader reader = new NetworkReader(message);
            reader.ReadInt16();
            short type = reader.ReadInt16();
            NetworkManager manager = NetworkManager.singleton;
            if (type == MsgType.Command)
            {
                int hash = (int)reader.ReadPackedUInt32();
                NetworkIdentity target = NetworkIdentity.Find(reader.ReadNetworkId());
                if (target == null || target.connectionToClient != conn)
                    Debug.LogWarning("Command from connection " + conn.connectionId + " for an object it does not own.");
                else
                    NetworkBehaviour.Invoke(target, hash, reader);
            }
            else if (type == MsgType.Ready)
            {
                if (manager != null)
                    manager.OnServerReady(conn);
                else
                    SetClientReady(conn);
            }
            else if (type == MsgType.AddPlayer && manager != null)
            {
                manager.OnServerAddPlayer(conn, reader.ReadInt16());
            }
            else if (type == MsgType.LobbyReadyToBegin && manager is NetworkLobbyManager)
            {
                ((NetworkLobbyManager)manager).ReadyToBegin(conn, NetworkIdentity.Find(reader.ReadNetworkId()), reader.ReadBoolean());
            }
        }

        // Sends to every ready connection; the host's own client only gets Rpcs (it shares the objects).
        internal static void Broadcast(byte[] message, bool toLocalClient)
        {
            foreach (NetworkConnection conn in s_Connections.ToList())
            {
                if (conn.isReady && (toLocalClient || conn != localConnection))
                    conn.Send(message);
            }
        }

        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("Spawn of " + obj.name + ": the server is not active.");
                return;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("Spawn of " + obj.name + ": it has no NetworkIdentity.");
                return;
            }
            if (NetworkIdentity.Find(identity.netId) == identity)
                return;
            identity.RegisterOnServer();
            if (localConnection != null && localConnection.isReady)
                identity.StartClient();
            if (string.IsNullOrEmpty(identity.m_AssetName) && identity.m_SceneId == 0)
                Debug.LogError("Spawn of " + obj.name + ": not made from a registered prefab, so clients cannot make it.");
            else
                Broadcast(SpawnMessage(identity), false);
        }

        static byte[] SpawnMessage(NetworkIdentity identity)
        {
            NetworkWriter writer = NetworkConnection.Message(MsgType.ObjectSpawn);
            writer.Write(identity.netId);
            writer.Write(identity.m_AssetName);
            writer.WritePackedUInt32(identity.m_SceneId);
            writer.Write(identity.transform.position);
            writer.Write(identity.transform.rotation);
            identity.Serialize(writer, true);
            return writer.ToArray();
        }

        internal static bool SpawnObjects()
        {
            if (!active)
                return false;
            List<NetworkIdentity> sceneObjects = NetworkIdentity.SceneObjects();
            // Scene ids are numbered here at run time, in the order SceneObjects returns, unlike
            // UNET, which sets them when the scene is built.
            for (int i = 0; i < sceneObjects.Count; i++)
                sceneObjects[i].m_SceneId = (uint)i + 1;
            foreach (NetworkIdentity identity in sceneObjects)
                Spawn(identity.gameObject);
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity != null && identity.Unregister())
                SendDestroy(identity.netId);
            Object.Destroy(obj);
        }

        internal static void SendDestroy(NetworkInstanceId netId)
        {
            if (!active)
                return;
            NetworkWriter writer = NetworkConnection.Message(MsgType.ObjectDestroy);
            writer.Write(netId);
            Broadcast(writer.ToArray(), false);
        }

        internal static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            return ReplacePlayerForConnection(conn, player, playerControllerId);
        }

        internal static bool ReplacePlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("Player " + player.name + " has no NetworkIdentity.");
                return false;
            }
            PlayerController.Set(conn.playerControllers, player, playerControllerId);
            identity.connectionToClient = conn;
            identity.playerControllerId = playerControllerId;
            Spawn(player);
            if (conn == localConnection)
            {
                ClientScene.SetLocalPlayer(identity, playerControllerId);
            }
            else
            {
                NetworkWriter writer = NetworkConnection.Message(MsgType.Owner);
                writer.Write(identity.netId);
                writer.Write(playerControllerId);
                conn.Send(writer.ToArray());
            }
            return true;
        }

        internal static void DestroyPlayersForConnection(NetworkConnection conn)
        {
            foreach (PlayerController player in conn.playerControllers.Where(player => player.IsValid))
                Destroy(player.gameObject);
            conn.playerControllers.Clear();
        }

        internal static void SetClientReady(NetworkConnection conn)
        {
            conn.isReady = true;
            // Every spawned object is sent to or started for the connection with no observer
            // check, unlike UNET, which shows a connection only the objects its visibility checks
            // let it see.
            foreach (NetworkIdentity identity in NetworkIdentity.Spawned)
            {
                if (conn == localConnection)
                    identity.StartClient();
                else if (!string.IsNullOrEmpty(identity.m_AssetName) || identity.m_SceneId != 0)
                    conn.Send(SpawnMessage(identity));
            }
        }

        internal static void SetAllClientsNotReady()
        {
            foreach (NetworkConnection conn in s_Connections)
                conn.isReady = false;
        }
    }
}
