/*
 * Expands RefPack data that begins at a given offset. It reads a header holding the expected
 * output size, then walks commands that each copy literal bytes from the input, a back-reference
 * from earlier output, or both. Decoding ends at a stop command or at the end of input. Reserve
 * grows the output in steps capped by the header size and throws if the commands would exceed it.
 * The final length must equal that size exactly.
 */
using System;
using System.IO;

namespace QuabeVio.BfmeKit.Maps;

/// EA's RefPack decompressor.
public static class RefPack
{
    public static byte[] Decompress(byte[] d, int start)
    {
        int p = start;
        byte flags = d[p];
        if (d[p + 1] != 0xFB)
            throw new InvalidDataException("not RefPack");
        p += 2;
        // Bit 0x80 widens size fields to four bytes. Bit 0x01 means an extra size field comes
        // first; it is skipped, and the next one is used.
        bool longSize = (flags & 0x80) != 0;
        if ((flags & 0x01) != 0)
            p += longSize ? 4 : 3;
        int sizeBytes = longSize ? 4 : 3;
        long total = 0;
        // The size is big-endian; for example, bytes 00 01 00 give 256.
        for (int i = 0; i < sizeBytes; i++)
            total = (total << 8) | d[p + i];
        p += sizeBytes;
        if (total > Array.MaxLength)
            throw new InvalidDataException($"RefPack size {total} is too large");
        // Starting no larger than the input avoids allocating a huge header size up front; Reserve
        // grows the buffer as output is actually written.
        byte[] o = new byte[(int)Math.Min(total, d.Length)];
        int w = 0;
        while (p < d.Length)
        {
            int n = d[p];
            int cnt, off, lit;
            if (n < 0x80)
            {
                int b1 = d[p + 1];
                p += 2;
                lit = n & 0x03;
                cnt = ((n >> 2) & 0x07) + 3;
                off = ((n >> 5) << 8) + b1 + 1;
            }
            else if (n < 0xC0)
            {
                byte b1 = d[p + 1], b2 = d[p + 2];
                p += 3;
                lit = b1 >> 6;
                cnt = (n & 0x3F) + 4;
                off = ((b1 & 0x3F) << 8) + b2 + 1;
            }
            else if (n < 0xE0)
            {
                int b1 = d[p + 1], b2 = d[p + 2], b3 = d[p + 3];
                p += 4;
                lit = n & 0x03;
                cnt = ((n & 0x0C) << 6) + b3 + 5;
                off = ((n & 0x10) << 12) + (b1 << 8) + b2 + 1;
            }
            else if (n < 0xFC)
            {
                p += 1;
                lit = ((n & 0x1F) << 2) + 4;
                cnt = 0;
                off = 0;
            }
            else
            {
                p += 1;
                lit = n & 0x03;
                if (lit > d.Length - p)
                    throw new InvalidDataException("RefPack literal runs past the end of the input");
                Reserve(ref o, w, lit, total);
                Buffer.BlockCopy(d, p, o, w, lit);
                w += lit;
                p += lit;
                break;
            }
            if (lit > d.Length - p)
                throw new InvalidDataException("RefPack literal runs past the end of the input");
            Reserve(ref o, w, lit + cnt, total);
            Buffer.BlockCopy(d, p, o, w, lit);
            w += lit;
            p += lit;
            if (cnt > 0 && off > w)
                throw new InvalidDataException("RefPack back-reference points before the start of the output");
            // Copying one byte at a time lets overlapping references work. For example, an offset
            // of 1 with a count of 5 repeats the last byte five times.
            for (int i = 0; i < cnt; i++)
            {
                o[w] = o[w - off];
                w++;
            }
        }
        if (w != total)
            throw new InvalidDataException($"RefPack produced {w} bytes, header said {total}");
        return o;
    }

    private static void Reserve(ref byte[] o, int w, int need, long total)
    {
        if (need > total - w)
            throw new InvalidDataException($"RefPack output exceeds the {total} bytes its header gave");
        if (w + need <= o.Length)
            return;
        // Grows by doubling but never past total. For example, a length of 100 with w=90 and
        // need=20 becomes 200, unless total is smaller.
        long size = Math.Min(total, Math.Max((long)w + need, (long)o.Length * 2));
        Array.Resize(ref o, (int)size);
    }
}
