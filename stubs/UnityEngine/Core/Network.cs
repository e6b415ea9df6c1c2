// Stand-in for Unity's legacy Network.player.ipAddress: this machine's first IPv4 address.
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public struct NetworkPlayer
    {
        public string ipAddress
        {
            get
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    if (nic.OperationalStatus == OperationalStatus.Up)
                        foreach (UnicastIPAddressInformation a in nic.GetIPProperties().UnicastAddresses)
                            if (a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address))
                                return a.Address.ToString();
                return "127.0.0.1";
            }
        }
    }
}
