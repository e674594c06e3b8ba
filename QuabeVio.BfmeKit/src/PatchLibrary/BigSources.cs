using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using QuabeVio.BfmeKit.Data;

namespace QuabeVio.BfmeKit.PatchLibrary;

// A view into one BIG archive's table of contents.
public sealed class BigEntry
{
    public BigSource Source { get; }
    public string Name { get; }
    public long Offset { get; }
    public int Size { get; }

    public BigEntry(BigSource source, string name, long offset, int size)
    {
        Source = source;
        Name = name;
        Offset = offset;
        Size = size;
    }

    public byte[] GetData() => Source.Read(this);
    public string GetText() => BigFile.DecodeText(GetData());
}

// Random read access to a BIG-format payload. Three implementations: a local file
// path, a direct URL read with range requests, or a set of loose files over HTTP.
// Only the small header and the referenced byte ranges are ever read on the
// ranged paths.
public abstract class BigSource
{
    public string GameFileName { get; }
    public int LoadTier { get; set; }

    private readonly Dictionary<BigEntry, byte[]> _cache = new();
    private Dictionary<string, BigEntry> _toc;

    protected BigSource(string gameFileName) => GameFileName = gameFileName;

    static BigSource() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

    public Dictionary<string, BigEntry> Toc => _toc ??= ReadToc();

    // Resolves and fetches any byte range of this archive.
    protected abstract byte[] ReadRange(long offset, int length);

    protected virtual Dictionary<string, BigEntry> ReadToc()
    {
        var toc = new Dictionary<string, BigEntry>(StringComparer.OrdinalIgnoreCase);

        byte[] hdr = ReadRange(0, 16);
        if (hdr.Length < 16 || hdr[0] != 'B' || hdr[1] != 'I' || hdr[2] != 'G')
            return toc;

        int count = BigEndian(hdr, 8);
        int firstData = BigEndian(hdr, 12);
        if (count <= 0 || firstData <= 16)
            return toc;

        // The table spans from the end of the 16-byte header up to the first data byte; with
        // firstData 0x1000 this reads 4080 bytes.
        byte[] table = ReadRange(16, firstData - 16);
        int p = 0;
        // Stops early when fewer than nine bytes remain, the two offsets plus at least a
        // terminator, so a truncated table yields a partial TOC instead of throwing.
        for (int i = 0; i < count && p + 8 < table.Length; i++)
        {
            int off = BigEndian(table, p);
            int len = BigEndian(table, p + 4);
            p += 8;
            int start = p;
            while (p < table.Length && table[p] != 0) p++;
            // Names are lowercased here and the dictionary ignores case too, so lookups match
            // regardless of how callers spell the path.
            string name = System.Text.Encoding.Latin1.GetString(table, start, p - start).ToLowerInvariant();
            p++;
            // The offset is reinterpreted as unsigned so archives past 2 GiB keep a positive
            // offset; a duplicate name keeps its first entry.
            toc.TryAdd(name, new BigEntry(this, name, (uint)off, len));
        }
        return toc;
    }

    /// <summary>
    /// BIG header and table fields are big-endian; bytes 00 00 01 00 read as 256.
    /// </summary>
    static int BigEndian(byte[] b, int o) => (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];

    public byte[] Read(BigEntry e)
    {
        // Prefetched bytes are served from the cache; anything else goes to ReadRange on every
        // call without being stored.
        lock (_cache) if (_cache.TryGetValue(e, out var c)) return c;
        return e.Size == 0 ? [] : ReadRange(e.Offset, e.Size);
    }

    // Fetches every given entry's bytes cheaply: nearby entries are grouped into
    // chunks, each chunk is fetched in one read, the gaps inside a chunk are
    // discarded, and only the entries' own bytes are cached.
    public void Prefetch(IEnumerable<BigEntry> entries, int maxGap = 256 << 10, int maxChunk = 16 << 20)
    {
        // Entries from another source, empty entries and duplicates are dropped; sorting by offset
        // is what lets neighbours merge into chunks.
        var wanted = entries.Where(e => e.Source == this && e.Size > 0).Distinct()
                            .OrderBy(e => e.Offset).ToList();
        lock (_cache) wanted.RemoveAll(_cache.ContainsKey);

        var chunks = new List<(long Offset, long End, int First, int LastExcl)>();
        for (int i = 0; i < wanted.Count;)
        {
            long start = wanted[i].Offset, end = start + wanted[i].Size;
            int j = i + 1;
            // A neighbour joins the chunk only if the hole before it is at most maxGap and the
            // whole chunk stays within maxChunk; with the defaults, entries 100 KiB apart merge
            // but a 300 KiB gap starts a new chunk.
            while (j < wanted.Count && wanted[j].Offset - end <= maxGap
                   && wanted[j].Offset + wanted[j].Size - start <= maxChunk)
            {
                // Max keeps the end right when one entry lies inside another.
                end = Math.Max(end, wanted[j].Offset + wanted[j].Size);
                j++;
            }
            chunks.Add((start, end, i, j));
            i = j;
        }

        Parallel.ForEach(chunks, new ParallelOptions { MaxDegreeOfParallelism = 6 }, c =>
        {
            // A short read, for example at end of file, is allowed; entries that don't fit in buf
            // are simply not cached and get read on demand later.
            byte[] buf = ReadRange(c.Offset, (int)(c.End - c.Offset));
            lock (_cache)
                for (int i = c.First; i < c.LastExcl; i++)
                {
                    var e = wanted[i];
                    if (e.Offset - c.Offset + e.Size <= buf.Length)
                        buf.AsSpan((int)(e.Offset - c.Offset), e.Size).CopyTo(_cache[e] = new byte[e.Size]);
                }
        });
    }

    public void ClearCache() { lock (_cache) _cache.Clear(); }
}

public sealed class LocalBigSource : BigSource
{
    private readonly string _path;
    public LocalBigSource(string gameFileName, string path) : base(gameFileName) => _path = path;

    protected override byte[] ReadRange(long offset, int length)
    {
        // The file is reopened per call, so concurrent ReadRange calls from Prefetch each get
        // their own stream.
        using var fs = new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.Read);
        if (offset >= fs.Length)
            return [];
        fs.Seek(offset, SeekOrigin.Begin);
        var buf = new byte[Math.Min(length, fs.Length - offset)];
        int n = 0;
        // Read may return fewer bytes than asked, so it loops until the buffer is full or the
        // stream ends.
        while (n < buf.Length)
        {
            int r = fs.Read(buf, n, buf.Length - n);
            if (r <= 0)
                break;
            n += r;
        }
        return buf;
    }
}

public sealed class HttpBigSource : BigSource
{
    private readonly string _url;
    private readonly HttpClient _http;

    public long BytesRead { get; private set; }
    public int Requests { get; private set; }

    public HttpBigSource(string gameFileName, string url, HttpClient http) : base(gameFileName)
    {
        _url = url;
        _http = http;
    }

    protected override byte[] ReadRange(long offset, int length)
    {
        if (length <= 0)
            return [];

        // Up to three attempts, with a growing pause between them.
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                using var req = new HttpRequestMessage(HttpMethod.Get, _url);
                // The Range header end is inclusive, so offset 0 with length 16 asks for bytes
                // 0-15.
                req.Headers.Range = new RangeHeaderValue(offset, offset + length - 1);
                using var resp = _http.Send(req, HttpCompletionOption.ResponseHeadersRead);

                // Asking past EOF errors legitimately.
                if (resp.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                    return [];
                resp.EnsureSuccessStatusCode();

                // A server that ignores the Range header would send the whole file.
                if (resp.StatusCode != HttpStatusCode.PartialContent)
                    throw new InvalidOperationException($"{GameFileName}: server ignored the Range header (HTTP {(int)resp.StatusCode})");

                using var s = resp.Content.ReadAsStream();
                // Capacity is capped by length so an overstated Content-Length can't
                // over-allocate.
                using var mem = new MemoryStream((int)Math.Min(length, Math.Max(0, resp.Content.Headers.ContentLength ?? 0)));
                var chunk = new byte[81920];
                int r;
                // Copying stops at length even if the server sends more than was asked.
                while (mem.Length < length && (r = s.Read(chunk, 0, (int)Math.Min(chunk.Length, length - mem.Length))) > 0)
                    mem.Write(chunk, 0, r);
                // Counters are updated under a lock because Prefetch calls ReadRange from several
                // threads.
                lock (this) { Requests++; BytesRead += mem.Length; }
                return mem.ToArray();
            }
            catch (Exception) when (attempt < 3)
            {
                // Waits 500 ms after the first failure and 1000 ms after the second; the third
                // failure propagates to the caller.
                Thread.Sleep(500 * attempt);
            }
        }
    }
}

// A set of loose files served over HTTP, laid end to end in one virtual address
// space so that each file reads like an archive entry. Only whole files are fetched.
public sealed class HttpLooseFileSource : BigSource
{
    private readonly List<(string Name, string Url, long Offset, int Size)> _files = new();
    private readonly HttpClient _http;

    public long BytesRead { get; private set; }
    public int Requests { get; private set; }

    public HttpLooseFileSource(string gameFileName, IEnumerable<(string Name, string Url, long Size)> files, HttpClient http)
        : base(gameFileName)
    {
        _http = http;
        long offset = 0;
        foreach (var (name, url, size) in files)
        {
            // An entry's size is an int, so files over 2 GiB are skipped.
            if (size is <= 0 or > int.MaxValue || string.IsNullOrEmpty(url)) continue;
            // Names use backslashes and lowercase to match how ReadToc stores archive entry names,
            // and each file's offset is the running sum of the sizes before it.
            _files.Add((name.Replace('/','\\').ToLowerInvariant(), url, offset, (int)size));
            offset += size;
        }
    }

    public int FileCount => _files.Count;

    protected override Dictionary<string, BigEntry> ReadToc()
    {
        var toc = new Dictionary<string, BigEntry>(StringComparer.OrdinalIgnoreCase);
        foreach (var f in _files)
            toc.TryAdd(f.Name, new BigEntry(this, f.Name, f.Offset, f.Size));
        return toc;
    }

    // One read can straddle member boundaries, so every intersecting member is
    // fetched and the answer assembled. Fetches run in parallel: each is its own
    // server round-trip.
    protected override byte[] ReadRange(long offset, int length)
    {
        if (length <= 0)
            return [];
        // The address space ends after the last file; with sizes 100 and 50 the total is 150.
        long total = _files.Count == 0 ? 0 : _files[^1].Offset + _files[^1].Size;
        if (offset < 0 || offset >= total)
            return [];
        long end = Math.Min(offset + length, total);
        // A read past the end is truncated to total, so the returned array can be shorter than
        // length.
        var buf = new byte[end - offset];

        Parallel.ForEach(_files.Where(f => f.Offset < end && f.Offset + f.Size > offset).ToList(),
            new ParallelOptions { MaxDegreeOfParallelism = 4 }, f =>
        {
            byte[] data = Fetch(f.Url);
            // A short download throws instead of leaving zeros in the assembled buffer; a longer
            // one is trimmed to the file's declared size.
            if (data.Length < f.Size)
                throw new InvalidOperationException($"{f.Name}: expected {f.Size} bytes, got {data.Length}");
            // s and e clip the member to the requested window; reading 120..170 over files at
            // 0..100 and 100..150 copies 20..50 of the second file into buf 0..30.
            long s = Math.Max(offset, f.Offset), e = Math.Min(end, f.Offset + f.Size);
            Buffer.BlockCopy(data, (int)(s - f.Offset), buf, (int)(s - offset), (int)(e - s));
        });
        return buf;
    }

    private byte[] Fetch(string url)
    {
        for (int attempt = 1; ; attempt++)
        {
            try
            {
                var data = _http.GetByteArrayAsync(url).GetAwaiter().GetResult();
                lock (this) { Requests++; BytesRead += data.Length; }
                return data;
            }
            catch (Exception) when (attempt < 3)
            {
                Thread.Sleep(500 * attempt);
            }
        }
    }
}
