// Stand-in for Unity's UNET NetworkLobbyManager: one lobby player per seat in lobbySlots; once every
// seated player is ready (and at least minPlayers sit) the server moves everyone to playScene, where
// each lobby player is replaced by a game player.
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Unity's lobby manager also overrides ServerChangeScene so that changing back to lobbyScene
    /// destroys each game player and puts its lobby player back, not ready; this stub has no such
    /// override.
    /// </summary>
    public class NetworkLobbyManager : NetworkManager
    {
        public int minPlayers;
        public int maxPlayers = 4;
        public string lobbyScene = "";
        public string playScene = "";
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;
        internal NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[0];

        bool InLobby { get { return SceneManager.GetActiveScene().name == lobbyScene; } }

        internal override void SetupLobby()
        {
            if (lobbyPlayerPrefab != null)
                ClientScene.RegisterPrefab(lobbyPlayerPrefab.gameObject);
            if (gamePlayerPrefab != null)
                ClientScene.RegisterPrefab(gamePlayerPrefab);
            lobbySlots = new NetworkLobbyPlayer[maxPlayers];
        }

        public void TryToAddPlayer()
        {
            if (client == null || !NetworkClient.active)
            {
                Debug.Log("NetworkLobbyManager:TryToAddPlayer not connected");
                return;
            }
            int id = client.connection.playerControllers.FindIndex(player => !player.IsValid);
            if (id < 0)
                id = client.connection.playerControllers.Count;
            if (id >= maxPlayers)
                Debug.Log("NetworkLobbyManager:TryToAddPlayer no more players");
            else
                ClientScene.AddPlayer(client.connection, (short)id);
        }

        internal void CheckReadyToBegin()
        {
            NetworkLobbyPlayer[] seated = lobbySlots.Where(player => player != null).ToArray();
            if (!InLobby || seated.Length < Math.Max(minPlayers, 1) || seated.Any(player => !player.readyToBegin))
                return;
            foreach (NetworkLobbyPlayer player in seated)
                player.readyToBegin = false;
            OnLobbyServerPlayersReady();
        }

        internal void ReadyToBegin(NetworkConnection conn, NetworkIdentity player, bool ready)
        {
            NetworkLobbyPlayer lobbyPlayer = player == null ? null : player.GetComponent<NetworkLobbyPlayer>();
            if (lobbyPlayer == null || player.connectionToClient != conn)
                return;
            lobbyPlayer.readyToBegin = ready;
            CheckReadyToBegin();
        }

        internal override void OnServerConnect(NetworkConnection conn)
        {
            if (!InLobby || lobbySlots.All(player => player != null))
                conn.Disconnect();
        }

        internal override void OnServerDisconnect(NetworkConnection conn)
        {
            base.OnServerDisconnect(conn);
            for (int i = 0; i < lobbySlots.Length; i++)
            {
                if (lobbySlots[i] != null && lobbySlots[i].connectionToClient == conn)
                {
                    NetworkServer.Destroy(lobbySlots[i].gameObject);
                    lobbySlots[i] = null;
                }
            }
            OnLobbyServerDisconnect(conn);
        }

        internal override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            int slot = Array.FindIndex(lobbySlots, player => player == null);
            if (!InLobby || slot < 0)
            {
                Debug.Log("NetworkLobbyManager no space for more players");
                return;
            }
            GameObject player = OnLobbyServerCreateLobbyPlayer(conn, playerControllerId);
            if (player == null)
                player = (GameObject)Instantiate(lobbyPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
            NetworkLobbyPlayer lobbyPlayer = player.GetComponent<NetworkLobbyPlayer>();
            lobbyPlayer.slot = (byte)slot;
            lobbySlots[slot] = lobbyPlayer;
            DontDestroyOnLoad(player);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        internal override void OnServerReady(NetworkConnection conn)
        {
            base.OnServerReady(conn);
            if (InLobby)
                return;
            foreach (PlayerController player in conn.playerControllers.ToList())
            {
                if (!player.IsValid || player.gameObject.GetComponent<NetworkLobbyPlayer>() == null)
                    continue;
                Transform start = NetworkStartPosition.Next();
                GameObject gamePlayer = start == null ? (GameObject)Instantiate(gamePlayerPrefab)
                    : (GameObject)Instantiate(gamePlayerPrefab, start.position, start.rotation);
                if (OnLobbyServerSceneLoadedForPlayer(player.gameObject, gamePlayer))
                    NetworkServer.ReplacePlayerForConnection(conn, gamePlayer, player.playerControllerId);
            }
        }

        internal override void OnClientSceneChanged(NetworkConnection conn)
        {
            foreach (NetworkLobbyPlayer player in lobbySlots.Where(player => player != null))
            {
                if (InLobby)
                    player.OnClientEnterLobby();
                else
                    player.OnClientExitLobby();
            }
            base.OnClientSceneChanged(conn);
        }

        public virtual GameObject OnLobbyServerCreateLobbyPlayer(NetworkConnection conn, short playerControllerId) { return null; }
        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer) { return true; }
        public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }

        internal virtual void OnLobbyServerPlayersReady()
        {
            ServerChangeScene(playScene);
        }
    }
}
