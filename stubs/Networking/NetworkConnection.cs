// Stand-in for Unity's UNET NetworkConnection and PlayerController. A remote connection is a TCP
// socket carrying, once a frame, a batch [int32 length]([int32 length][message])*, so what one side
// sends in a frame reaches the other in one frame; the host's own client and server are joined by a
// pair of local connections that hand each message straight to the other side.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public class NetworkConnection
    {
        internal int connectionId;
        internal string address;
        internal bool isReady;
        internal List<PlayerController> playerControllers = new List<PlayerController>();

        Socket m_Socket;
        internal Action<byte[]> m_Local;
        readonly List<byte> m_Inbox = new List<byte>();
        readonly List<byte> m_Outbox = new List<byte>();

        internal NetworkConnection(int id, string address, Socket socket)
        {
            connectionId = id;
            this.address = address;
            m_Socket = socket;
        }

        internal bool HasSocket { get { return m_Socket != null; } }

        internal bool isConnected { get { return m_Socket != null || m_Local != null; } }

        internal void Send(byte[] message)
        {
            if (m_Local != null)
            {
                m_Local(message);
                return;
            }
            if (m_Socket != null)
                m_Outbox.AddRange(BitConverter.GetBytes(message.Length).Concat(message));
        }

        // Sends what was queued since the last flush as one batch (NetworkLoop, at each frame's start).
        internal void Flush()
        {
            if (m_Socket == null || m_Outbox.Count == 0)
                return;
            try
            {
                m_Socket.Send(BitConverter.GetBytes(m_Outbox.Count).Concat(m_Outbox).ToArray());
            }
            catch (SocketException)
            {
                // The next Receive reports the connection gone.
            }
            m_Outbox.Clear();
        }

        // Adds the whole messages that have arrived; false once the connection is gone.
        internal bool Receive(List<byte[]> messages)
        {
            if (m_Socket == null)
                return m_Local != null;
            bool open;
            try
            {
                byte[] buffer = new byte[8192];
                while (m_Socket.Available > 0)
                    m_Inbox.AddRange(buffer.Take(m_Socket.Receive(buffer)));
                open = !(m_Socket.Poll(0, SelectMode.SelectRead) && m_Socket.Available == 0);
            }
            catch (SocketException)
            {
                open = false;
            }
            while (m_Inbox.Count >= 4)
            {
                int length = BitConverter.ToInt32(m_Inbox.GetRange(0, 4).ToArray(), 0);
                if (m_Inbox.Count < 4 + length)
                    break;
                byte[] batch = m_Inbox.GetRange(4, length).ToArray();
                m_Inbox.RemoveRange(0, 4 + length);
                for (int at = 0; at < batch.Length; at += 4 + BitConverter.ToInt32(batch, at))
                    messages.Add(new ArraySegment<byte>(batch, at + 4, BitConverter.ToInt32(batch, at)).ToArray());
            }
            return open;
        }

        internal void Disconnect()
        {
            Flush();
            m_Socket?.Close();
            m_Socket = null;
            m_Local = null;
        }

        internal static NetworkWriter Message(short type)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write(type);
            return writer;
        }
    }

    internal class PlayerController
    {
        internal short playerControllerId = -1;
        internal GameObject gameObject;

        internal PlayerController() { }

        internal PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            this.playerControllerId = playerControllerId;
        }

        internal bool IsValid { get { return gameObject != null; } }

        // Puts the player at its controller id's place in players, as UNET indexes them.
        internal static void Set(List<PlayerController> players, GameObject go, short playerControllerId)
        {
            while (players.Count <= playerControllerId)
                players.Add(new PlayerController());
            players[playerControllerId] = new PlayerController(go, playerControllerId);
        }
    }
}
