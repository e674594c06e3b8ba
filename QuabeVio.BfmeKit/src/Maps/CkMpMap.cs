/*
 * Reads and writes a map container. Decode strips an optional RefPack wrapper, the constructor
 * parses the name table and then the flat chunk list, and Serialize writes both back. Chunks refer
 * to names only through numeric ids kept in the shared table. Reading turns ids into names;
 * writing turns names back into ids through IdOf, which adds any name the table lacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace QuabeVio.BfmeKit.Maps;

/// The CkMp container inside maps.
/// The whole file may be RefPack-compressed: 'EAR\0', the raw size, the stream.
/// What's inside:
///   'CkMp', count:u32
///     count * { len:byte name:len id:u32 }   the name table
///     chunks until EOF          { id:u32 version:u16 len:i32 payload:len }
public sealed class CkMpMap
{
    /// The file from disk, or the same thing with its RefPack wrapper removed.
    public static byte[] Decode(byte[] raw) =>
        raw.Length >= 8 && raw[0] == 'E' && raw[1] == 'A' && raw[2] == 'R' && raw[0 + 3] == 0
            ? RefPack.Decompress(raw, 8)
            : raw;

    /// <summary>
    /// Kept in file order. Ids need not be contiguous and IdOf can insert at the front, so lookups
    /// scan the list rather than index it.
    /// </summary>
    private readonly List<(string Name, uint Id)> table = new();

    public List<Chunk> Chunks { get; } = new();

    /// <summary>
    /// Expects already-decoded data and throws InvalidDataException on a wrong magic or a name
    /// table that runs past the end.
    /// </summary>
    public CkMpMap(byte[] data)
    {
        if (data.Length < 8 || Encoding.ASCII.GetString(data, 0, 4) != "CkMp")
            throw new InvalidDataException("not a CkMp map");
        int p = 4;
        uint count = BitConverter.ToUInt32(data, p); p += 4;
        for (uint i = 0; i < count; i++)
        {
            // Five bytes is the smallest entry: a zero length byte plus the four-byte id.
            if (data.Length - p < 5)
                throw new InvalidDataException("name table runs past the end of the map");
            int len = data[p++];
            if (data.Length - p < len + 4)
                throw new InvalidDataException("name table runs past the end of the map");
            // Latin1 maps each byte to one char, so Serialize's Latin1 encoding gives back the
            // same bytes.
            string name = Encoding.Latin1.GetString(data, p, len); p += len;
            table.Add((name, BitConverter.ToUInt32(data, p))); p += 4;
        }
        // Chunks fill the rest of the file. The table must be complete first because ReadChunks
        // resolves ids through it.
        Chunks.AddRange(ReadChunks(data, p, data.Length));
    }

    public bool HasName(string name) => table.Any(t => t.Name == name);

    public uint IdOf(string name)
    {
        foreach (var t in table)
        {
            if (t.Name == name)
                return t.Id;
        }
        // A new id is one past the largest in use; for example, ids 3 and 7 give 8. It is inserted
        // at the front, so Serialize writes it first in the table.
        uint id = table.Count == 0 ? 1u : table.Max(t => t.Id) + 1;
        table.Insert(0, (name, id));
        return id;
    }

    public Chunk? Get(string name) => Chunks.FirstOrDefault(c => c.Name == name);

    public List<Chunk> ReadChunks(byte[] data, int start, int end)
    {
        // If two names share an id, the later entry in the table wins.
        var byId = new Dictionary<uint, string>();
        foreach (var t in table)
            byId[t.Id] = t.Name;
        var list = new List<Chunk>();
        int p = start;
        while (p < end)
        {
            // Every chunk header is 10 bytes: a four-byte id, a two-byte version and a four-byte
            // length.
            if (end - p < 10)
                throw new InvalidDataException("chunk overran its parent");
            uint id = BitConverter.ToUInt32(data, p);
            var version = BitConverter.ToUInt16(data, p + 4);
            int len = BitConverter.ToInt32(data, p + 6);
            p += 10;
            // A negative or oversized length throws before any copy. For example, 15 bytes left
            // after the header allows a length of at most 15.
            if (len < 0 || len > end - p)
                throw new InvalidDataException("chunk overran its parent");
            if (!byId.TryGetValue(id, out var name))
                throw new InvalidDataException($"chunk id {id} has no asset name");
            list.Add(new Chunk { Name = name, Version = version, Payload = data.AsSpan(p, len).ToArray() });
            p += len;
        }
        if (p != end)
            throw new InvalidDataException("chunk overran its parent");
        return list;
    }

    public byte[] WriteChunk(string name, ushort version, byte[] payload)
    {
        var o = new byte[10 + payload.Length];
        // IdOf can add the name to the table as a side effect.
        BitConverter.TryWriteBytes(o.AsSpan(0), IdOf(name));
        BitConverter.TryWriteBytes(o.AsSpan(4), version);
        BitConverter.TryWriteBytes(o.AsSpan(6), payload.Length);
        payload.CopyTo(o, 10);
        return o;
    }

    public byte[] WriteChunks(IEnumerable<Chunk> chunks)
    {
        using var s = new MemoryStream();
        foreach (var c in chunks)
            s.Write(WriteChunk(c.Name, c.Version, c.Payload));
        return s.ToArray();
    }

    /// Always the uncompressed 'CkMp'; it is not put back through RefPack.
    public byte[] Serialize()
    {
        // Chunks are encoded before the table is written because WriteChunk may add names through
        // IdOf, and the count written next must include them.
        var chunks = WriteChunks(Chunks);
        using var s = new MemoryStream(chunks.Length + 4096);
        s.Write(Encoding.ASCII.GetBytes("CkMp"));
        s.Write(BitConverter.GetBytes((uint)table.Count));
        foreach (var (name, id) in table)
        {
            var bytes = Encoding.Latin1.GetBytes(name);
            // A single length byte limits each name to 255 bytes.
            if (bytes.Length > 255)
                throw new InvalidDataException("asset name too long");
            s.WriteByte((byte)bytes.Length);
            s.Write(bytes);
            s.Write(BitConverter.GetBytes(id));
        }
        s.Write(chunks);
        return s.ToArray();
    }

    public sealed class Chunk
    {
        public string Name = "";
        public ushort Version;
        public byte[] Payload = Array.Empty<byte>();
    }
}
