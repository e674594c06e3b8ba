using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace QuabeVio.BfmeKit.Hotkeys;

/// <summary>
/// Writes a <c>.big</c> archive. File names are stored lower-case with backslashes,
/// encoded as Latin-1.
/// </summary>
public static class BigArchiveWriter
{
    // Eight bytes written between the file table and the file data: "L225" followed by four zero bytes.
    private static readonly byte[] Trailer = { 0x4C, 0x32, 0x32, 0x35, 0, 0, 0, 0 };

    public static byte[] Build(IReadOnlyList<(string Name, byte[] Data)> files)
    {
        // Names are encoded first so the table size counts their byte lengths.
        List<byte[]> names = files.Select(f => Encoding.Latin1.GetBytes(f.Name.Replace('/', '\\').ToLowerInvariant())).ToList();

        // The 16-byte header plus, per entry, 8 bytes for offset and length, the name and its
        // terminator. One file "a.ini" gives 16+8+5+1 = 30, so its data starts at 38.
        int tableLength = 16 + names.Sum(n => 8 + n.Length + 1);
        int offset = tableLength + Trailer.Length;
        // Summed as long so large inputs reach the size check.
        long total = offset + files.Sum(f => (long)f.Data.Length);

        // Sizes and offsets in the archive are 32-bit.
        if (total > uint.MaxValue)
        {
            throw new InvalidOperationException("archive too large");
        }

        using var memory = new MemoryStream((int)total);
        using var writer = new BinaryWriter(memory);

        writer.Write(Encoding.ASCII.GetBytes("BIGF"));
        // The total size is little-endian, while the count and data start are big-endian.
        writer.Write((uint)total);
        WriteBE(writer, (uint)files.Count);
        WriteBE(writer, (uint)offset);

        // Data is laid out back to back in input order, right after the trailer.
        uint position = (uint)offset;
        for (int i = 0; i < files.Count; i++)
        {
            WriteBE(writer, position);
            WriteBE(writer, (uint)files[i].Data.Length);
            writer.Write(names[i]);
            writer.Write((byte)0);
            position += (uint)files[i].Data.Length;
        }

        writer.Write(Trailer);
        foreach (var (_, data) in files)
        {
            writer.Write(data);
        }

        writer.Flush();
        return memory.ToArray();
    }

    public static void Write(string path, IReadOnlyList<(string Name, byte[] Data)> files)
    {
        byte[] bytes = Build(files);

        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);

        // Written under a temporary name first, then moved over the target.
        string staging = path + ".tmp";
        File.WriteAllBytes(staging, bytes);
        // If writing the staging file fails, the existing target is left as it was. The overwrite
        // flag replaces an existing archive.
        File.Move(staging, path, true);
    }

    private static void WriteBE(BinaryWriter w, uint v)
    {
        // Most significant byte first.
        w.Write((byte)(v >> 24));
        w.Write((byte)(v >> 16));
        w.Write((byte)(v >> 8));
        w.Write((byte)v);
    }
}
