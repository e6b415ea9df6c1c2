// Stand-in for Unity's UNET update loop: at the start of every frame (Host.BeforeFrame) sends what
// each connection queued in the frame before, then polls pending scene loads, the clients and the
// server; it clears all networking state on Host.Resetting.
using System.Linq;

namespace UnityEngine.Networking
{
    internal static class NetworkLoop
    {
        static bool s_Hooked;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        static long s_Last;

        internal static void Hook()
        {
            if (s_Hooked)
                return;
            s_Hooked = true;
            Host.BeforeFrame += Tick;
            Host.Resetting += Reset;
        }

        // While a socket is open the frames keep to real time (0.02 s each), so that two processes
        // play together; tests in host mode may turn this off (Host.NetworkRealTime).
        static void Tick()
        {
            if (Host.NetworkRealTime && NetworkServer.HasSocket() | NetworkClient.allClients.Exists(c => c.HasSocket()))
            {
                long wait = s_Last + (long)(Time.Step * 1000) - s_Clock.ElapsedMilliseconds;
                if (wait > 0)
                    System.Threading.Thread.Sleep((int)wait);
            }
            s_Last = s_Clock.ElapsedMilliseconds;
            foreach (NetworkConnection conn in NetworkServer.connections.Concat(NetworkClient.allClients.Select(client => client.connection)))
                conn?.Flush();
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
            NetworkStartPosition.Reset();
        }
    }
}
