/*
 * Turns DDS and TGA image bytes into a top-down RGBA pixel buffer, and writes such a buffer back
 * out as PNG. Decode picks DDS by its magic bytes first and TGA by the file extension second. Any
 * unsupported layout or thrown exception becomes null. DDS handles DXT1/3/5 block compression,
 * where each 4x4 block is expanded into a 64-byte tile, and also uncompressed 24- or 32-bit pixels
 * with channel masks. EncodePng writes the signature, IHDR, one zlib-compressed IDAT and IEND,
 * each chunk ending in a CRC from a table built on first use.
 */
using System.IO.Compression;

namespace QuabeVio.BfmeKit.PatchLibrary;

/// <summary>
/// Width, Height and Pixels are set independently; Crop and EncodePng assume Pixels holds exactly
/// Width*Height*4 bytes.
/// </summary>
public sealed class RgbaImage
{
    public int Width, Height;
    public byte[] Pixels = [];  // RGBA, row-major, top-down

    /// <summary>
    /// Right and bottom are exclusive and clamped into the image, so an inverted or off-image
    /// rectangle yields a zero-size result. Example: Width 10, Crop(8,0,20,5) clamps right to 10
    /// and gives a 2x5 image; row y copies 8 bytes from ((y*10)+8)*4.
    /// </summary>
    public RgbaImage Crop(int left, int top, int right, int bottom)
    {
        left = Math.Clamp(left, 0, Width); right = Math.Clamp(right, left, Width);
        top = Math.Clamp(top, 0, Height); bottom = Math.Clamp(bottom, top, Height);
        var o = new RgbaImage { Width = right - left, Height = bottom - top };
        o.Pixels = new byte[o.Width * o.Height * 4];
        for (int y = 0; y < o.Height; y++)
            Buffer.BlockCopy(Pixels, ((top + y) * Width + left) * 4,
                             o.Pixels, y * o.Width * 4, o.Width * 4);
        return o;
    }
}

// Decoders for what the game builds ship UI graphics as: DXT-compressed or
// uncompressed DDS and TGA. Both are decoded straight from the game's own data — no native code.
public static class GameImages
{
    /// <summary>
    /// The magic check wins over the extension, so DDS data named .tga still decodes as DDS. The
    /// empty catch turns reads past the end of a too-short header into a null result.
    /// </summary>
    public static RgbaImage? Decode(byte[] data, string fileName)
    {
        try
        {
            if (data.Length >= 4 && data[0] == 'D' && data[1] == 'D' && data[2] == 'S' && data[3] == ' ')
                return DecodeDds(data);
            if (fileName.EndsWith(".tga", StringComparison.OrdinalIgnoreCase))
                return DecodeTga(data);
        }
        catch { }
        return null;
    }

    private static RgbaImage? DecodeDds(byte[] d)
    {
        // These are little-endian fields of the standard 128-byte DDS header (4-byte magic plus
        // 124-byte header); only the first surface after it is decoded.
        int h = BitConverter.ToInt32(d, 12), w = BitConverter.ToInt32(d, 16);
        int flags = BitConverter.ToInt32(d, 80);
        string fourcc = System.Text.Encoding.ASCII.GetString(d, 84, 4);
        int bitCount = BitConverter.ToInt32(d, 88);
        uint rm = BitConverter.ToUInt32(d, 92), gm = BitConverter.ToUInt32(d, 96);
        uint bm = BitConverter.ToUInt32(d, 100), am = BitConverter.ToUInt32(d, 104);
        const int dataOff = 128;
        // The 8192 limit keeps w*h*4 at most 268,435,456, well inside int range.
        if (w <= 0 || h <= 0 || w > 8192 || h > 8192)
            return null;

        var img = new RgbaImage { Width = w, Height = h, Pixels = new byte[w * h * 4] };
        if ((flags & 0x4) != 0)  // FOURCC (DXT1/3/5) — 4x4 blocks
        {
            // DXT1 blocks are 8 bytes of color only, while DXT3/5 blocks are 16 bytes with 8 alpha
            // bytes first, hence the p+8 color offset below.
            int block = fourcc == "DXT1" ? 8 : 16;
            if (fourcc != "DXT1" && fourcc != "DXT3" && fourcc != "DXT5")
                return null;
            // Block counts round up so edge pixels are covered: w=10 gives 3 blocks across, and
            // the last block's columns 10 and 11 are dropped by the bounds check below.
            int blocksX = (w + 3) / 4, blocksY = (h + 3) / 4;
            if (dataOff + blocksX * blocksY * block > d.Length)
                return null;
            var tile = new byte[16 * 4];
            for (int by = 0; by < blocksY; by++)
                for (int bx = 0; bx < blocksX; bx++)
                {
                    int p = dataOff + (by * blocksX + bx) * block;
                    if (fourcc == "DXT1")
                        DecodeColorBlock(d, p, tile, dxt1: true);
                    else
                    {
                        DecodeColorBlock(d, p + 8, tile, dxt1: false);
                        if (fourcc == "DXT3")
                            DecodeAlphaExplicit(d, p, tile);
                        else
                            DecodeAlphaInterpolated(d, p, tile);
                    }
                    for (int y = 0; y < 4; y++)
                        for (int x = 0; x < 4; x++)
                        {
                            int px = bx * 4 + x, py = by * 4 + y;
                            if (px < w && py < h)
                                Buffer.BlockCopy(tile, (y * 4 + x) * 4, img.Pixels, (py * w + px) * 4, 4);
                        }
                }
            return img;
        }

        // Uncompressed RGB(A), 24 or 32 bits per pixel, with channel masks.
        if (bitCount != 32 && bitCount != 24)
            return null;
        int bytesPer = bitCount / 8;
        if (dataOff + w * h * bytesPer > d.Length)
            return null;
        // Alpha is read only when the alpha-pixels flag and a nonzero mask are both present;
        // otherwise every pixel is opaque.
        bool hasAlpha = (flags & 0x1) != 0 && am != 0;
        for (int i = 0; i < w * h; i++)
        {
            // 24-bit pixels are assembled little-endian from three bytes, matching how the masks
            // address 32-bit values.
            uint v = bytesPer == 4 ? BitConverter.ToUInt32(d, dataOff + i * 4)
                                   : (uint)(d[dataOff + i * 3] | (d[dataOff + i * 3 + 1] << 8) | (d[dataOff + i * 3 + 2] << 16));
            img.Pixels[i * 4]     = Channel(v, rm);
            img.Pixels[i * 4 + 1] = Channel(v, gm);
            img.Pixels[i * 4 + 2] = Channel(v, bm);
            img.Pixels[i * 4 + 3] = hasAlpha ? Channel(v, am) : (byte)255;
        }
        return img;

        // Shifts the masked field down to bit 0 and rescales it to 0-255. Example: mask 0xF800
        // gives shift 11 and max 31, so a field of 16 becomes 16*255/31 = 131.
        static byte Channel(uint v, uint mask)
        {
            if (mask == 0)
                return 0;
            int shift = 0;
            while (((mask >> shift) & 1) == 0)
                shift++;
            uint max = mask >> shift;
            return (byte)(((v & mask) >> shift) * 255 / max);
        }
    }

    /// <summary>
    /// Expands 5/6/5-bit fields by multiply-then-divide; for example green 32 becomes 32*255/63 =
    /// 129.
    /// </summary>
    private static void Rgb565(ushort c, out int r, out int g, out int b)
    {
        r = ((c >> 11) & 31) * 255 / 31;
        g = ((c >> 5) & 63) * 255 / 63;
        b = (c & 31) * 255 / 31;
    }

    // BC1/2/3 4x4 color block. dxt1 is true for DXT1 only.
    private static void DecodeColorBlock(byte[] d, int p, byte[] outBlock, bool dxt1)
    {
        ushort c0 = BitConverter.ToUInt16(d, p), c1 = BitConverter.ToUInt16(d, p + 2);
        uint idx = BitConverter.ToUInt32(d, p + 4);
        // col holds the four RGBA palette entries at offsets 0, 4, 8 and 12; the two endpoints
        // fill the first two.
        Span<int> col = stackalloc int[16];
        Rgb565(c0, out col[0], out col[1], out col[2]);
        Rgb565(c1, out col[4], out col[5], out col[6]);
        col[3] = col[7] = 255;
        // Four-color mode, with two colors at thirds between the endpoints, always applies to
        // DXT3/5 and applies to DXT1 only when c0 > c1. Otherwise index 2 is the midpoint and
        // index 3 is transparent black.
        if (!dxt1 || c0 > c1)
        {
            for (int ch = 0; ch < 3; ch++)
            {
                col[8 + ch] = (2 * col[ch] + col[4 + ch]) / 3;
                col[12 + ch] = (col[ch] + 2 * col[4 + ch]) / 3;
            }
            col[11] = col[15] = 255;
        }
        else
        {
            for (int ch = 0; ch < 3; ch++)
            {
                col[8 + ch] = (col[ch] + col[4 + ch]) / 2;
                col[12 + ch] = 0;
            }
            col[11] = 255;
            col[15] = 0;
        }
        for (int i = 0; i < 16; i++)
        {
            // Each pixel has a 2-bit palette index, pixel 0 in the lowest bits, running row by row
            // through the block.
            int sel = (int)((idx >> (i * 2)) & 3);
            for (int ch = 0; ch < 4; ch++)
                outBlock[i * 4 + ch] = (byte)col[sel * 4 + ch];
        }
    }

    /// <summary>
    /// DXT3 stores 16 four-bit alphas, low nibble first; multiplying by 17 maps 15 to 255.
    /// </summary>
    private static void DecodeAlphaExplicit(byte[] d, int p, byte[] outBlock)
    {
        for (int i = 0; i < 16; i++)
        {
            int nib = (d[p + i / 2] >> ((i % 2) * 4)) & 15;
            outBlock[i * 4 + 3] = (byte)(nib * 17);
        }
    }

    private static void DecodeAlphaInterpolated(byte[] d, int p, byte[] outBlock)
    {
        int a0 = d[p], a1 = d[p + 1];
        Span<int> a = stackalloc int[8];
        a[0] = a0;
        a[1] = a1;
        // When a0 > a1, six alphas are interpolated at sevenths (a0=200, a1=60 gives a[2] = 1260/7
        // = 180). Otherwise four are interpolated at fifths and indices 6 and 7 are fixed at 0 and
        // 255.
        if (a0 > a1)
            for (int i = 1; i < 7; i++)
                a[i + 1] = ((7 - i) * a0 + i * a1) / 7;
        else
        {
            for (int i = 1; i < 5; i++)
                a[i + 1] = ((5 - i) * a0 + i * a1) / 5;
            a[6] = 0;
            a[7] = 255;
        }
        // The six bytes after the endpoints form 48 little-endian bits holding one 3-bit index per
        // pixel.
        ulong bits = 0;
        for (int i = 0; i < 6; i++)
            bits |= (ulong)d[p + 2 + i] << (8 * i);
        for (int i = 0; i < 16; i++)
            outBlock[i * 4 + 3] = (byte)a[(int)((bits >> (3 * i)) & 7)];
    }

    private static RgbaImage? DecodeTga(byte[] d)
    {
        // Reads the 18-byte TGA header. Only files without a color map qualify, of type 2 (raw
        // true-color) or 10 (RLE true-color), at 24 or 32 bits.
        int idLen = d[0], colorMapType = d[1], type = d[2];
        int width = BitConverter.ToUInt16(d, 12), height = BitConverter.ToUInt16(d, 14);
        int bpp = d[16], desc = d[17];
        if (colorMapType != 0 || type is not 2 and not 10 || bpp is not 24 and not 32 || width <= 0 || height <= 0)
            return null;
        int bytes = bpp / 8, pos = 18 + idLen;
        // Every data byte yields at most 128 pixels (one RLE packet).
        if ((long)width * height > Math.Min(Math.Max(0L, (long)(d.Length - pos)) * 128, Array.MaxLength / 4))
            return null;
        // raw holds pixels in file row order; the flip to top-down happens after decoding.
        var raw = new byte[width * height * 4];

        // TGA stores blue, green, red and then optional alpha; 24-bit pixels get alpha 255.
        void Store(int px, int n)
        {
            raw[n * 4] = d[px + 2];
            raw[n * 4 + 1] = d[px + 1];
            raw[n * 4 + 2] = d[px];
            raw[n * 4 + 3] = bytes == 4 ? d[px + 3] : (byte)255;
        }

        int total = width * height, n = 0;
        while (n < total)
        {
            // Truncated data stops decoding early, leaving the remaining pixels zero, which is
            // transparent black.
            if (pos >= d.Length)
                break;
            if (type == 2)
            {
                Store(pos, n++);
                pos += bytes;
            }
            else
            {
                // A set high bit means one pixel repeated cnt times; a clear bit means cnt literal
                // pixels. Example: 0x83 repeats the next pixel 4 times. The n < total checks stop
                // an overlong packet from writing past the image.
                byte hdr = d[pos++];
                int cnt = (hdr & 0x7F) + 1;
                if ((hdr & 0x80) != 0)
                {
                    for (int i = 0; i < cnt && n < total; i++)
                        Store(pos, n++);
                    pos += bytes;
                }
                else
                    for (int i = 0; i < cnt && n < total; i++)
                    {
                        Store(pos, n++);
                        pos += bytes;
                    }
            }
        }

        var img = new RgbaImage { Width = width, Height = height, Pixels = new byte[width * height * 4] };
        // Descriptor bit 0x20 marks rows stored top first; without it, rows are stored bottom
        // first and are reversed here.
        bool top = (desc & 0x20) != 0;
        for (int y = 0; y < height; y++)
        {
            int src = top ? y : height - 1 - y;
            Buffer.BlockCopy(raw, src * width * 4, img.Pixels, y * width * 4, width * 4);
        }
        return img;
    }

    // Minimal PNG encoder: 8-bit RGBA, filter 0 rows, one IDAT.
    public static byte[] EncodePng(RgbaImage img)
    {
        using var ms = new MemoryStream();
        // Writes the fixed 8-byte PNG signature.
        ms.Write([137, 80, 78, 71, 13, 10, 26, 10]);
        var ihdr = new byte[13];
        WriteBE(ihdr, 0, (uint)img.Width);
        WriteBE(ihdr, 4, (uint)img.Height);
        ihdr[8] = 8; // bit depth
        ihdr[9] = 6; // RGBA
        WriteChunk(ms, "IHDR", ihdr);

        using var raw = new MemoryStream();
        for (int y = 0; y < img.Height; y++)
        {
            // Each scanline begins with filter type 0, which means no filtering.
            raw.WriteByte(0);
            raw.Write(img.Pixels, y * img.Width * 4, img.Width * 4);
        }
        using var comp = new MemoryStream();
        // The using block disposes z before comp is read, so the zlib stream is finished;
        // leaveOpen keeps comp readable afterwards.
        using (var z = new ZLibStream(comp, CompressionLevel.Optimal, leaveOpen: true))
            z.Write(raw.ToArray());
        WriteChunk(ms, "IDAT", comp.ToArray());
        WriteChunk(ms, "IEND", []);
        return ms.ToArray();
    }

    private static void WriteBE(byte[] b, int o, uint v)
    {
        b[o] = (byte)(v >> 24);
        b[o + 1] = (byte)(v >> 16);
        b[o + 2] = (byte)(v >> 8);
        b[o + 3] = (byte)v;
    }

    /// <summary>
    /// Each chunk is a big-endian length, the type, the data, and a CRC-32 over type and data only,
    /// seeded with 0xFFFFFFFF and inverted at the end.
    /// </summary>
    private static void WriteChunk(Stream s, string type, byte[] data)
    {
        var len = new byte[4];
        WriteBE(len, 0, (uint)data.Length);
        s.Write(len);
        var t = System.Text.Encoding.ASCII.GetBytes(type);
        s.Write(t);
        s.Write(data);
        uint crc = Crc(t, 0xFFFFFFFF);
        crc = Crc(data, crc) ^ 0xFFFFFFFF;
        var c = new byte[4];
        WriteBE(c, 0, crc);
        s.Write(c);
    }

    /// <summary>
    /// Filled on first use by Crc and reused by every later chunk.
    /// </summary>
    private static uint[]? _crcTable;
    private static uint Crc(byte[] data, uint crc)
    {
        var tab = _crcTable ??= BuildCrcTable();
        foreach (var b in data)
            crc = tab[(crc ^ b) & 0xFF] ^ (crc >> 8);
        return crc;
    }

    /// <summary>
    /// Builds the standard reflected CRC-32 lookup table with polynomial 0xEDB88320, one entry per
    /// byte value.
    /// </summary>
    private static uint[] BuildCrcTable()
    {
        var t = new uint[256];
        for (uint n = 0; n < 256; n++)
        {
            uint c = n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            t[n] = c;
        }
        return t;
    }
}
