// Stand-in for Unity's UNET matchmaker (NetworkMatch, MatchInfo, MatchInfoSnapshot, NetworkID,
// NetworkAccessToken, Utility). Each match is a small file in the folder named by MATCHMAKER_DIR
// (default <temp>/matchmaker), so other processes on this machine can list and join it; the host
// of a match listens on 127.0.0.1 at the port the file records. No region server is contacted: the
// manager's matchHost only names a subfolder, so each region's matches are kept apart. Answers
// come at the next frame, as a web request's would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { }

    public class NetworkAccessToken { }
}

namespace UnityEngine.Networking
{
    public class Utility
    {
        // Tokens are for the relay server; matches here are joined directly.
        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { }
    }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        internal string address;
        internal int port;
        public NetworkID networkId;
        public NetworkAccessToken accessToken = new NetworkAccessToken();
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId;
        public string name;
        public int maxSize;
        public int currentSize;
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        internal string m_Host;

        string Folder()
        {
            string folder = Environment.GetEnvironmentVariable("MATCHMAKER_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Path.GetTempPath(), "matchmaker");
            folder = Path.Combine(folder, m_Host ?? "");
            Directory.CreateDirectory(folder);
            return folder;
        }

        string FileOf(NetworkID netId) { return Path.Combine(Folder(), (ulong)netId + ".match"); }

        static Dictionary<string, string> Load(string file)
        {
            try
            {
                return File.ReadAllLines(file).Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
            }
            catch (Exception)
            {
                return null;
            }
        }

        void Save(NetworkID netId, Dictionary<string, string> match)
        {
            string file = FileOf(netId);
            File.WriteAllLines(file + ".tmp", match.Select(pair => pair.Key + "=" + pair.Value));
            File.Move(file + ".tmp", file, true);
        }

        static MatchInfo Info(NetworkID netId, Dictionary<string, string> match)
        {
            return new MatchInfo { address = match["address"], port = int.Parse(match["port"]), networkId = netId };
        }

        Coroutine Answer(Action answer) { return StartCoroutine(NextFrame(answer)); }

        IEnumerator NextFrame(Action answer)
        {
            yield return null;
            answer();
        }

        public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            NetworkID netId = (NetworkID)(ulong)System.Random.Shared.NextInt64(long.MaxValue);
            // The port is a free loopback port, found now by opening and closing a listener,
            // unlike UNET's matchmaker, whose MatchInfo gives the relay server's address and port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Dictionary<string, string> match = new Dictionary<string, string>
            {
                { "name", matchName }, { "password", matchPassword ?? "" }, { "size", matchSize.ToString() }, { "current", "1" },
                { "domain", requestDomain.ToString() }, { "listed", matchAdvertise.ToString() }, { "address", "127.0.0.1" }, { "port", port.ToString() }
            };
            Save(netId, match);
            return Answer(() => callback?.Invoke(true, "", Info(netId, match)));
        }

        public Coroutine ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            List<MatchInfoSnapshot> list = new List<MatchInfoSnapshot>();
            foreach (string file in Directory.GetFiles(Folder(), "*.match").OrderBy(File.GetCreationTimeUtc))
            {
                Dictionary<string, string> match = Load(file);
                if (match == null || match["domain"] != requestDomain.ToString() || match["listed"] != true.ToString() || !match["name"].Contains(matchNameFilter ?? "")
                    || (filterOutPrivateMatchesFromResults && match["password"] != ""))
                    continue;
                list.Add(new MatchInfoSnapshot
                {
                    networkId = (NetworkID)ulong.Parse(Path.GetFileNameWithoutExtension(file)), name = match["name"],
                    maxSize = int.Parse(match["size"]), currentSize = int.Parse(match["current"])
                });
            }
            if (resultPageSize > 0)
                list = list.Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList();
            return Answer(() => callback?.Invoke(true, "", list));
        }

        public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Dictionary<string, string> match = Load(FileOf(netId));
            string error = match == null || match["domain"] != requestDomain.ToString() ? "Match not found"
                : match["password"] != (matchPassword ?? "") ? "Wrong password"
                : int.Parse(match["current"]) >= int.Parse(match["size"]) ? "Match full" : null;
            if (error != null)
                return Answer(() => callback?.Invoke(false, error, null));
            match["current"] = (int.Parse(match["current"]) + 1).ToString();
            Save(netId, match);
            return Answer(() => callback?.Invoke(true, "", Info(netId, match)));
        }

        public Coroutine DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            bool found = File.Exists(FileOf(netId));
            File.Delete(FileOf(netId));
            return Answer(() => callback?.Invoke(found, found ? "" : "Match not found"));
        }
    }
}
