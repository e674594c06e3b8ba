using System.Text;

namespace QuabeVio.BfmeKit.Utils;

/// <summary>Readers for the fields of BIG and CSF files.</summary>
public static class BinaryUtils
{
    /// <summary>A tag or name of <paramref name="byteCount"/> single-byte characters.</summary>
    public static string ReadFixedLengthString(BinaryReader reader, int byteCount)
        => Encoding.Latin1.GetString(reader.ReadBytes(byteCount));

    public static uint ReadUInt32_BigEndian(BinaryReader reader)
        => System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(reader.ReadBytes(4));

    /// <summary>Single-byte characters up to a 0 byte, which is consumed and not returned.</summary>
    public static string ReadNullTerminatedString(BinaryReader reader)
    {
        var bytes = new List<byte>();
        byte b;
        while ((b = reader.ReadByte()) != 0)
            bytes.Add(b);
        return Encoding.Latin1.GetString(bytes.ToArray());
    }

    /// <summary>
    /// A CSF value of <paramref name="charCount"/> UTF-16 characters. CSF stores every byte of a
    /// value bit-inverted, so each is inverted back before decoding.
    /// </summary>
    public static string ReadFixedLengthStringUnicode(BinaryReader reader, int charCount)
    {
        var bytes = reader.ReadBytes(charCount * 2);
        for (var i = 0; i < bytes.Length; i++)
            bytes[i] = (byte)~bytes[i];
        return Encoding.Unicode.GetString(bytes);
    }
}
