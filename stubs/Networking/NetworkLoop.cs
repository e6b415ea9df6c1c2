// Part of the UNET stand-in: polls the server, the clients and pending scene loads at the start of
// every frame, and clears all networking state when the host resets its world.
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
