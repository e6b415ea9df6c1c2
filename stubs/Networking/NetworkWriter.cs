// Stand-in for Unity's UNET NetworkWriter, NetworkReader, NetworkInstanceId, MsgType and NetworkCRC:
// real little-endian byte buffers; packed integers use 7 bits per byte.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        readonly MemoryStream m_Stream = new MemoryStream();
        readonly BinaryWriter m_Writer;

        public NetworkWriter() { m_Writer = new BinaryWriter(m_Stream, Encoding.UTF8); }

        internal void Write(byte value) { m_Writer.Write(value); }
        public void Write(short value) { m_Writer.Write(value); }
        public void Write(ushort value) { m_Writer.Write(value); }
        public void Write(float value) { m_Writer.Write(value); }
        public void Write(bool value) { m_Writer.Write(value); }
        public void Write(string value) { m_Writer.Write(value ?? ""); }
        internal void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        internal void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        public void Write(GameObject value)
        {
            NetworkIdentity identity = value == null ? null : value.GetComponent<NetworkIdentity>();
            WritePackedUInt32(identity == null ? 0u : identity.netId.Value);
        }

        public void WritePackedUInt32(uint value)
        {
            // UNET packs values up to 240 into one byte and uses larger forms above its
            // thresholds, so this stub's byte stream does not match real UNET traffic.
            while (value >= 0x80)
            {
                m_Writer.Write((byte)(value | 0x80));
                value >>= 7;
            }
            m_Writer.Write((byte)value);
        }

        internal byte[] ToArray() { m_Writer.Flush(); return m_Stream.ToArray(); }
    }

    public class NetworkReader
    {
        readonly BinaryReader m_Reader;

        internal NetworkReader(byte[] buffer) { m_Reader = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8); }

        internal byte ReadByte() { return m_Reader.ReadByte(); }
        internal short ReadInt16() { return m_Reader.ReadInt16(); }
        public ushort ReadUInt16() { return m_Reader.ReadUInt16(); }
        public float ReadSingle() { return m_Reader.ReadSingle(); }
        public bool ReadBoolean() { return m_Reader.ReadBoolean(); }
        public string ReadString() { return m_Reader.ReadString(); }
        internal Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        internal Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        internal NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public GameObject ReadGameObject()
        {
            NetworkIdentity identity = NetworkIdentity.Find(ReadNetworkId());
            return identity == null ? null : identity.gameObject;
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = m_Reader.ReadByte();
                value |= (uint)(b & 0x7f) << shift;
                if (b < 0x80)
                    return value;
            }
        }
    }

    public struct NetworkInstanceId
    {
        internal NetworkInstanceId(uint value) { Value = value; }

        internal uint Value { get; }

        internal bool IsEmpty() { return Value == 0; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId && ((NetworkInstanceId)obj).Value == Value; }
        public override int GetHashCode() { return (int)Value; }
        public override string ToString() { return Value.ToString(); }
    }

    // Every message starts with a short (length, unused here: frames carry their own) and a short type.
    public class MsgType
    {
        internal const short ObjectDestroy = 1;
        public const short Rpc = 2;
        internal const short ObjectSpawn = 3;
        internal const short Owner = 4;
        public const short Command = 5;
        internal const short UpdateVars = 8;
        internal const short Ready = 35;
        internal const short AddPlayer = 37;
        internal const short Scene = 39;
        internal const short LobbyReadyToBegin = 43;
    }

    // UNET compares these script checksums between peers; both sides here run the same build.
    public class NetworkCRC
    {
        /// <summary>
        /// Does nothing in this stub, unlike UNET, which stores each script name with its channel
        /// count for that comparison.
        /// </summary>
        public static void RegisterBehaviour(string name, int channel) { }
    }
}
