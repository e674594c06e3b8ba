/*
 * Reads the file table of a .big archive into a dictionary keyed by lower-cased entry name without
 * loading entry data; each BigFile records the archive path, offset and length. Unpack and
 * TryUnpack share UnpackCore but report errors differently. Unpack returns an empty dictionary or
 * rethrows, while TryUnpack returns false with a message.
 */
using QuabeVio.BfmeKit.Data;
using QuabeVio.BfmeKit.Utils;
using System.Collections.Generic;

namespace QuabeVio.BfmeKit.Logic;

public static class BigArchiveReader
{
    public static Dictionary<string, BigFile> Unpack(string sourceBigArchive, bool throwOnError = false)
    {
        try
        {
            return UnpackCore(sourceBigArchive);
        }
        catch
        {
            if (throwOnError)
            {
                throw;
            }

            return new Dictionary<string, BigFile>();
        }
    }

    public static bool TryUnpack(string sourceBigArchive, out Dictionary<string, BigFile> files, out string error)
    {
        try
        {
            // An empty file gets its own message here, because UnpackCore would otherwise return
            // an empty table as a success.
            if (new System.IO.FileInfo(sourceBigArchive).Length == 0)
            {
                files = new Dictionary<string, BigFile>();
                error = "file is empty (0 bytes)";
                return false;
            }

            files = UnpackCore(sourceBigArchive);
            error = "";
            return true;
        }
        catch (System.Exception ex)
        {
            files = new Dictionary<string, BigFile>();
            error = ex.GetType().Name + ": " + ex.Message;
            return false;
        }
    }

    private static Dictionary<string, BigFile> UnpackCore(string sourceBigArchive)
    {
        Dictionary<string, BigFile> networkBigfileArray = [];

        // Names are decoded as Latin-1, matching BigArchiveWriter, and FileShare.Read lets other
        // readers open the archive at the same time.
        using var reader = new System.IO.BinaryReader(new System.IO.FileStream(sourceBigArchive, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read), System.Text.Encoding.Latin1, false);

        if (reader.BaseStream.Length == 0)
        {
            return networkBigfileArray;
        }

        // The header matches what BigArchiveWriter produces. The magic and the little-endian total
        // size are read and discarded, and the entry count is read big-endian. After it, the data
        // offset is skipped.
        BinaryUtils.ReadFixedLengthString(reader, 4);

        reader.ReadUInt32();

        uint nbrOfFiles = BinaryUtils.ReadUInt32_BigEndian(reader);

        BinaryUtils.ReadUInt32_BigEndian(reader);

        for (int i = 0; i < nbrOfFiles; i++)
        {
            uint fileOffset = BinaryUtils.ReadUInt32_BigEndian(reader);

            uint fileLength = BinaryUtils.ReadUInt32_BigEndian(reader);

            string fileName = BinaryUtils.ReadNullTerminatedString(reader).ToLowerInvariant();

            // When a name repeats within one archive, the first table entry is kept.
            if (!networkBigfileArray.ContainsKey(fileName))
            {
                networkBigfileArray.Add(fileName, new BigFile(fileName, sourceBigArchive, (int)fileOffset, (int)fileLength));
            }
        }

        return networkBigfileArray;
    }

    /// <summary>
    /// Turns the listed _XX escapes back into their characters and leaves any unlisted escape as it
    /// is; for example, "a_20b_2Ec" becomes "a b.c".
    /// </summary>
    public static string DecodeString(string str)
    {
        return str.Replace("_5C", "\\").Replace("_3A", ":").Replace("_2E", ".").Replace("_20", " ").Replace("_24", "$").Replace("_00", "").Replace("_5F", "_").Replace("_2D", "-").Replace("_28", "(").Replace("_29", ")").Replace("_5B", "[").Replace("_5B", "[").Replace("_5D", "]").Replace("_21", "!").Replace("_27", "'");
    }
}
