// Stand-in for Unity's UNET update loop: polls the clients, the server and pending scene loads at
// the start of every frame (Host.BeforeFrame), and clears all networking state on Host.Resetting.
using System.Linq;

namespace UnityEngine.Networking
{
    internal static class NetworkLoop
    {
        static bool s_Hooked;

        internal static void Hook()
        {
            if (s_Hooked)
                return;
            s_Hooked = true;
            Host.BeforeFrame += Tick;
            Host.Resetting += Reset;
        }

        static void Tick()
        {
            NetworkManager.FinishLoadScene();
            foreach (NetworkClient client in NetworkClient.allClients.ToList())
                client.Update();
            NetworkServer.Update();
        }

        static void Reset()
        {
            Host.BeforeFrame -= Tick;
            Host.Resetting -= Reset;
            s_Hooked = false;
            NetworkServer.Shutdown();
            foreach (NetworkClient client in NetworkClient.allClients.ToList())
                client.Shutdown();
            ClientScene.Reset();
            NetworkManager.Reset();
        }
    }
}
