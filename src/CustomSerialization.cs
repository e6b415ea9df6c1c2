using UnityEngine;

/// <summary>
/// Packs Vector3 components as whole numbers, each with its own sign bit. Fractions are dropped and
/// values above the range are clamped.
/// </summary>
public static class CustomSerialization
{
    /// <summary>
    /// ushort packing uses 5 bits per component: 4 magnitude bits (0–15) plus the sign at bit 4.
    /// Three fields fill 15 bits, so the top bit stays 0.
    /// </summary>
    const int NEGATIVE_BIT_USHORT = 4;
    /// <summary>
    /// uint packing uses 10 bits per component: 9 magnitude bits (0–511) plus the sign at bit 9.
    /// Three fields fill 30 bits.
    /// </summary>
    const int NEGATIVE_BIT_UINT = 9;

    public static ushort Vector3ToUShort(Vector3 input)
    {
        byte[] bytes = new byte[3];//we want to put the vector3 into this container
        bytes[0] = FloatToByte(input.x, NEGATIVE_BIT_USHORT);
        bytes[1] = FloatToByte(input.y, NEGATIVE_BIT_USHORT);
        bytes[2] = FloatToByte(input.z, NEGATIVE_BIT_USHORT);

        ushort output = 0;
        // x ends up in the highest field and z in the lowest. For example, (1, -2, 3) gives fields
        // 1, 18, 3, which is 1024 + 576 + 3 = 1603.
        for (byte i = 0; i < 3; ++i)
        {
            output <<= 5;//make space
            output |= bytes[i];//put input at the space
        }
        return output;
    }

    public static Vector3 UShortToVector3(ushort input)
    {
        Vector3 output;
        byte[] bytes = new byte[3];//we want to put the vector3 into this container
        for (byte i = 0; i < 3; ++i)
        {
            bytes[i] = (byte)input;//get first byte of input
            bytes[i] &= 31;//erase 3 bits from the left
            input >>= 5;//move past the first byte
        }

        // The loop reads the lowest field first, so bytes[0] holds z and bytes[2] holds x.
        output.x = ByteToFloat(bytes[2], NEGATIVE_BIT_USHORT);
        output.y = ByteToFloat(bytes[1], NEGATIVE_BIT_USHORT);
        output.z = ByteToFloat(bytes[0], NEGATIVE_BIT_USHORT);
        return output;
    }

    public static uint Vector3ToUInt(Vector3 input)
    {
        uint[] bytes = new uint[3];//we want to put the vector3 into this container
        bytes[0] = FloatToUInt(input.x, NEGATIVE_BIT_UINT);
        bytes[1] = FloatToUInt(input.y, NEGATIVE_BIT_UINT);
        bytes[2] = FloatToUInt(input.z, NEGATIVE_BIT_UINT);

        uint output = 0;
        for (byte i = 0; i < 3; ++i)
        {
            output <<= 10;//make space
            output |= bytes[i];//put input at the space
        }
        return output;
    }

    public static Vector3 UIntToVector3(uint input)
    {
        Vector3 output;
        uint[] bytes = new uint[3];//we want to put the vector3 into this container
        for (uint i = 0; i < 3; ++i)
        {
            bytes[i] = input;//get first 10 bits of input
            bytes[i] &= 1023;//erase 22 bits from the left
            input >>= 10;//move past the first 10 bits
        }

        output.x = UIntToFloat(bytes[2], NEGATIVE_BIT_UINT);
        output.y = UIntToFloat(bytes[1], NEGATIVE_BIT_UINT);
        output.z = UIntToFloat(bytes[0], NEGATIVE_BIT_UINT);
        return output;
    }

    static byte FloatToByte(float input, int negativeBit)
    {
        bool negative = input < 0;
        // Truncates toward zero and clamps to the field maximum. So 2.9 becomes 2, 20 becomes 15,
        // and -0.5 decodes as 0.
        int value = (int)Mathf.Abs(input);//remove decimal points
        int max = (1 << negativeBit) - 1;//the bits below the negative bit hold the value
        if (value > max)
            value = max;
        byte output = (byte)value;
        if(negative)
            Set(ref output, negativeBit, true);
        return output;
    }

    static float ByteToFloat(byte input, int negativeBit)
    {
        bool negative = Get(input, negativeBit);
        Set(ref input, negativeBit, false);//clear out the negative bit.

        // Negating a byte promotes it to int, so the value doesn't wrap.
        float output = negative ? -input : input;
        return output;
    }

    /// <summary>
    /// negativeBit sets the field width: the magnitude is clamped to 2^negativeBit - 1, e.g. 511
    /// for 9.
    /// </summary>
    public static uint FloatToUInt(float input, int negativeBit)
    {
        bool negative = input < 0;
        int value = (int)Mathf.Abs(input);//remove decimal points
        int max = (1 << negativeBit) - 1;//the bits below the negative bit hold the value
        if (value > max)
            value = max;
        uint output = (uint)value;
        if (negative)
            Set(ref output, negativeBit, true);
        return output;
    }

    public static float UIntToFloat(uint input, int negativeBit)
    {
        bool negative = Get(input, negativeBit);
        Set(ref input, negativeBit, false);//clear out the negative bit.

        float output = negative ? -input : input;
        return output;
    }

    static void Set(ref byte _byte, int pos, bool value)
    {
        if (value)
            _byte = (byte)(_byte | (1 << pos));
        else
            _byte = (byte)(_byte & ~(1 << pos));
    }

    static bool Get(byte _byte, int pos)
    {
        return ((_byte & (1 << pos)) != 0);
    }

    static void Set(ref uint _uint, int pos, bool value)
    {
        if (value)
            _uint = (_uint | (uint)(1 << pos));
        else
            _uint = (uint)(_uint & ~(1 << pos));
    }

    static bool Get(uint _uint, int pos)
    {
        return ((_uint & ((uint)1 << pos)) != 0);
    }
}
