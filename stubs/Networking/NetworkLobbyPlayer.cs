// Stand-in for Unity's UNET NetworkLobbyPlayer: a seat in the lobby with its slot and ready flag,
// which it always writes ahead of its subclass's state.
namespace UnityEngine.Networking
{
    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        internal byte slot { get; set; }
        public bool readyToBegin { get; set; }

        public virtual void OnClientEnterLobby() { }
        public virtual void OnClientExitLobby() { }

        public void SendReadyToBeginMessage() { SendReady(true); }
        public void SendNotReadyToBeginMessage() { SendReady(false); }

        void SendReady(bool ready)
        {
            NetworkWriter writer = NetworkConnection.Message(MsgType.LobbyReadyToBegin);
            writer.Write(netId);
            writer.Write(ready);
            if (connectionToServer != null)
                connectionToServer.Send(writer.ToArray());
        }

        internal override void OnStartClient()
        {
            NetworkLobbyManager lobby = NetworkManager.singleton as NetworkLobbyManager;
            if (lobby != null && slot < lobby.lobbySlots.Length)
                lobby.lobbySlots[slot] = this;
            DontDestroyOnLoad(gameObject);
            OnClientEnterLobby();
        }

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            writer.Write(slot);
            writer.Write(readyToBegin);
            return true;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            slot = reader.ReadByte();
            readyToBegin = reader.ReadBoolean();
        }
    }
}
