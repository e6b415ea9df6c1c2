using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>
/// Roster of a networked match. Unity.GeneratedNetworkCode writes and reads its PlayerList item by
/// item.
/// </summary>
public static class NetworkPlayers
{
    /// <summary>
    /// The players' netIds, in the order they were added.
    /// </summary>
    public class PlayerList
    {
        private List<uint> m_Items = new List<uint>();

        public ushort Count { get { return (ushort)m_Items.Count; } }

        public uint GetItem(int i)
        {
            return m_Items[i];
        }

        public void AddInternal(uint item)
        {
            m_Items.Add(item);
        }

        public void SerializeItem(NetworkWriter writer, uint item)
        {
            writer.WritePackedUInt32(item);
        }

        public uint DeserializeItem(NetworkReader reader)
        {
            return reader.ReadPackedUInt32();
        }
    }
}
