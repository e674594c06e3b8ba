using System.Text;

namespace QuabeVio.BfmeKit.Data;

/// <summary>
/// One entry of a BIG archive as BigArchiveReader lists it. Only the place of the bytes is kept;
/// they are read from the archive when asked for, so listing a large archive stays cheap.
/// </summary>
public sealed class BigFile
{
    private static readonly Encoding StrictUtf8 = new UTF8Encoding(false, true);

    static BigFile() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

    /// <summary>The entry's path inside the archive, lower-cased, e.g. "data\lotr.str".</summary>
    public string Name { get; }

    private readonly string _archivePath;
    private readonly int _offset;
    private readonly int _length;

    public BigFile(string name, string archivePath, int offset, int length)
    {
        Name = name;
        _archivePath = archivePath;
        _offset = offset;
        _length = length;
    }

    public byte[] GetData()
    {
        using var stream = new FileStream(_archivePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        stream.Seek(_offset, SeekOrigin.Begin);
        var data = new byte[_length];
        stream.ReadExactly(data);
        return data;
    }

    public string GetText() => DecodeText(GetData());

    /// <summary>
    /// String tables are UTF-8 when the bytes are valid UTF-8 (a byte order mark is dropped), and
    /// Windows-1252 otherwise, as HotkeyStringTable reads them.
    /// </summary>
    public static string DecodeText(byte[] data)
    {
        try
        {
            return StrictUtf8.GetString(data).TrimStart('\uFEFF');
        }
        catch (DecoderFallbackException)
        {
            return Encoding.GetEncoding(1252).GetString(data);
        }
    }
}
