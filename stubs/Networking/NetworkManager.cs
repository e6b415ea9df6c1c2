// Stand-in for Unity's UNET NetworkManager: starts the host (server plus local client), a client or a
// server, changes scenes for all peers, and calls the virtual callbacks at the points UNET does.
using System.Collections.Generic;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        internal static NetworkManager singleton;
        static string s_LoadingScene;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        internal bool dontDestroyOnLoad = true;
        internal bool autoCreatePlayer = true;
        public string offlineScene = "";
        internal GameObject playerPrefab;
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        public string matchHost;
        public uint matchSize = 4;
        public NetworkMatch matchMaker;

        internal NetworkClient client;
        public bool isNetworkActive;

        internal static void Reset()
        {
            singleton = null;
            s_LoadingScene = null;
        }

        void Setup()
        {
            // singleton is set here, so it stays null until a session starts, unlike UNET's
            // NetworkManager, which sets it in Awake.
            singleton = this;
            if (dontDestroyOnLoad)
                DontDestroyOnLoad(gameObject);
            if (playerPrefab != null)
                ClientScene.RegisterPrefab(playerPrefab);
            foreach (GameObject prefab in spawnPrefabs)
                ClientScene.RegisterPrefab(prefab);
            SetupLobby();
        }

        internal virtual void SetupLobby() { }

        internal bool StartServer()
        {
            // Starting loads no online scene, unlike UNET's manager, which loads its onlineScene
            // when one is set, so the session stays in the current scene.
            Setup();
            if (!NetworkServer.Listen(networkPort))
                return false;
            isNetworkActive = true;
            NetworkServer.SpawnObjects();
            return true;
        }

        public NetworkClient StartClient()
        {
            Setup();
            isNetworkActive = true;
            client = new NetworkClient();
            client.Connect(networkAddress, networkPort);
            return client;
        }

        public NetworkClient StartClient(MatchInfo info)
        {
            networkAddress = info.address;
            networkPort = info.port;
            return StartClient();
        }

        public virtual NetworkClient StartHost()
        {
            if (!StartServer())
                return null;
            client = new NetworkClient();
            client.ConnectLocal();
            return client;
        }

        public NetworkClient StartHost(MatchInfo info)
        {
            networkPort = info.port;
            return StartHost();
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        internal void StopServer()
        {
            if (!NetworkServer.active)
                return;
            isNetworkActive = false;
            NetworkServer.Shutdown();
            if (client == null)
                NetworkIdentity.Reset();
            StopMatchMaker();
            LoadOfflineScene();
        }

        public void StopClient()
        {
            OnStopClient();
            isNetworkActive = false;
            if (client != null)
                client.Shutdown();
            client = null;
            StopMatchMaker();
            ClientScene.Shutdown();
            LoadOfflineScene();
        }

        // Stopping a session brings the offline scene back, even when it is the active one. The
        // stopped manager goes with its scene, so the offline scene's own manager, fresh and with
        // its matchmaker, is the one alive there: one manager at a time.
        void LoadOfflineScene()
        {
            gameObject.m_KeepOnLoad = false;
            if (!string.IsNullOrEmpty(offlineScene) && s_LoadingScene != offlineScene)
            {
                s_LoadingScene = offlineScene;
                SceneManager.LoadScene(offlineScene);
            }
        }

        public void StartMatchMaker()
        {
            if (matchMaker == null)
                matchMaker = gameObject.AddComponent<NetworkMatch>();
            matchMaker.m_Host = matchHost;
        }

        internal void StopMatchMaker()
        {
            if (matchMaker != null)
                Destroy(matchMaker);
            matchMaker = null;
        }

        internal virtual void ServerChangeScene(string newSceneName)
        {
            NetworkServer.SetAllClientsNotReady();
            ClientScene.SetNotReady();
            NetworkWriter writer = NetworkConnection.Message(MsgType.Scene);
            writer.Write(newSceneName);
            foreach (NetworkConnection conn in NetworkServer.connections)
            {
                if (conn != NetworkServer.localConnection)
                    conn.Send(writer.ToArray());
            }
            s_LoadingScene = newSceneName;
            SceneManager.LoadScene(newSceneName);
        }

        internal void ClientChangeScene(string newSceneName)
        {
            ClientScene.SetNotReady();
            s_LoadingScene = newSceneName;
            SceneManager.LoadScene(newSceneName);
        }

        // A scene load asked for in one frame has happened by the start of the next.
        internal static void FinishLoadScene()
        {
            if (s_LoadingScene == null || SceneManager.GetActiveScene().name != s_LoadingScene)
                return;
            s_LoadingScene = null;
            NetworkManager manager = singleton;
            if (manager == null || !manager.isNetworkActive)
                return;
            // A finished scene load spawns the scene objects but calls no OnServerSceneChanged,
            // unlike UNET, which calls that virtual once the server's new scene has loaded.
            if (NetworkServer.active)
            {
                NetworkServer.SpawnObjects();
            }
            if (manager.client != null && manager.client.isConnected)
            {
                ClientScene.PrepareSceneObjects();
                manager.OnClientSceneChanged(manager.client.connection);
            }
        }

        internal virtual void OnServerConnect(NetworkConnection conn) { }

        internal virtual void OnServerDisconnect(NetworkConnection conn)
        {
            NetworkServer.DestroyPlayersForConnection(conn);
        }

        internal virtual void OnServerReady(NetworkConnection conn)
        {
            NetworkServer.SetClientReady(conn);
        }

        internal virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager.");
                return;
            }
            // The player is made at the prefab's own position with no NetworkStartPosition chosen,
            // unlike UNET, which uses GetStartPosition when start positions exist.
            NetworkServer.AddPlayerForConnection(conn, (GameObject)Instantiate(playerPrefab), playerControllerId);
        }

        internal virtual void OnClientConnect(NetworkConnection conn)
        {
            ReadyAndAddPlayer(conn);
        }

        void ReadyAndAddPlayer(NetworkConnection conn)
        {
            if (!ClientScene.ready)
                ClientScene.Ready(conn);
            if (autoCreatePlayer && !ClientScene.localPlayers.Exists(player => player.IsValid))
                ClientScene.AddPlayer(0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        internal virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            ReadyAndAddPlayer(conn);
        }

        public virtual void OnStopHost() { }
        public virtual void OnStopClient() { }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success)
                StartHost(matchInfo);
        }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
        {
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success)
                StartClient(matchInfo);
        }

        public virtual void OnDestroyMatch(bool success, string extendedInfo) { }
        public virtual void OnSetMatchAttributes(bool success, string extendedInfo) { }
    }
}
