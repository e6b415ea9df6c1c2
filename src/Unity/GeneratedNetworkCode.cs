/*
 * Reads and writes UNET network messages field by field: arrays of uint and float, a player list
 * and a score record. Each array or list goes out as a 16-bit count followed by its elements, and
 * each read method consumes bytes in the exact order its matching write method produced them, so
 * changing one side without the other shifts every later field in the message.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
    public class GeneratedNetworkCode
    {
        // uint[]
        public static uint[] _ReadArrayUInt32_None(NetworkReader reader)
        {
            // A count of zero yields a fresh empty array, so a null array written by
            // _WriteArrayUInt32_None arrives as empty, not null.
            ushort arraySizeUShort = reader.ReadUInt16();
            if (arraySizeUShort == 0)
            {
                return new uint[] { };
            }

            uint[] array = new uint[arraySizeUShort];

            for (int i = 0; i < arraySizeUShort; i++)
            {
                // Packed reads use a variable-length encoding, so small values take fewer bytes
                // than a fixed four.
                array[i] = reader.ReadPackedUInt32();
            }

            return array;

        }

        // Float[]
        public static float[] _ReadArraySingle_None(NetworkReader reader)
        {
            ushort arraySizeUShort = reader.ReadUInt16();
            if (arraySizeUShort == 0)
            {
                return new float[] { };
            }

            float[] array = new float[arraySizeUShort];

            for (int i = 0; i < arraySizeUShort; i++)
            {
                // Floats are read as fixed four-byte values, matching writer.Write(float) in
                // _WriteArraySingle_None.
                array[i] = reader.ReadSingle();
            }

            return array;
        }

        public static void _WriteArrayUInt32_None(NetworkWriter writer, uint[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }

            // The length is narrowed to 16 bits to match the ushort count the reader expects.
            ushort arraySize = (ushort)value.Length;

            writer.Write(arraySize);

            for (ushort i = 0; i < value.Length; i++)
            {
                writer.WritePackedUInt32(value[i]);
            }
        }

        public static void _WriteArraySingle_None(NetworkWriter writer, float[] value)
        {
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }

            ushort arraySize = (ushort)value.Length;

            writer.Write(arraySize);

            for (ushort i = 0; i < value.Length; i++)
            {
                writer.Write(value[i]);
            }
            
        }

        public static void _ReadStructPlayerList_NetworkPlayers(NetworkReader reader, NetworkPlayers.PlayerList instance)
        {
            ushort Count = reader.ReadUInt16();
            for (ushort i = 0; i < Count; i++)
            {
                // Each item is parsed by the list's own DeserializeItem and appended with
                // AddInternal, in wire order.
                instance.AddInternal(instance.DeserializeItem(reader));
            }

        }

        // NetworkPlayers.PlayerList
        public static void _WriteStructPlayerList_NetworkPlayers(NetworkWriter writer, NetworkPlayers.PlayerList value)
        {
            ushort size = value.Count;

            writer.Write(size);

            for (ushort i = 0; i < size; i++)
            {
                // Items are written by index from 0 to Count - 1 through the list's SerializeItem,
                // the counterpart of DeserializeItem on read.
                value.SerializeItem(writer, value.GetItem(i));
            }

        }

        // ScoreboardManager.PlayerScores
        public static void _WritePlayerScores_ScoreboardManager(NetworkWriter writer, ScoreboardManager.PlayerScores value)
        {
            // Ints are cast to uint for packing and back to int on read, so -1 travels as
            // 4294967295 and returns as -1; the four fields must keep this order on both sides.
            writer.WritePackedUInt32((uint)value.scoreOne);
            writer.WritePackedUInt32((uint)value.scoreTwo);
            writer.WritePackedUInt32((uint)value.gamesOne);
            writer.WritePackedUInt32((uint)value.gamesTwo);
        }

        // ScoreboardManager.PlayerScores
        public static ScoreboardManager.PlayerScores _ReadPlayerScores_ScoreboardManager(NetworkReader reader)
        {
            return new ScoreboardManager.PlayerScores()
            {
                scoreOne = (int)reader.ReadPackedUInt32(),
                scoreTwo = (int)reader.ReadPackedUInt32(),
                gamesOne = (int)reader.ReadPackedUInt32(),
                gamesTwo = (int)reader.ReadPackedUInt32(),                           
            };
        }
    }
}
