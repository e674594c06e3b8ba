using System.Text;

namespace QuabeVio.BfmeKit.Hotkeys;

/// <summary>
/// An in-memory copy of the game's localisation string table. It handles two
/// formats: the plain "LABEL" / "text" .str files and the binary .csf format.
/// It keeps the list of labels, the display text and the place of each
/// label's value in the file. Edits (hotkeys) are applied at serialization
/// time. Serializing an unchanged table gives back the exact input bytes.
/// </summary>
public sealed class HotkeyStringTable
{
    /// <summary>Str or Csf, as detected on load; serialization emits the same format.</summary>
    public HotkeyTableFormat Format { get; }

    /// <summary>Path of the file inside the archive, echoed back from <see cref="Parse"/>.</summary>
    public string InternalPath { get; }

    /// <summary>
    /// Parses a localisation string table. A path ending in <c>.csf</c> is taken
    /// as the binary format regardless of its contents. Anything else is the
    /// .str text format. Its display text is read as UTF-8 when the data is
    /// valid UTF-8, and otherwise through <paramref name="displayFallback"/>
    /// (Windows-1252 when not given).
    /// </summary>
    public static HotkeyStringTable Parse(byte[] data, string internalPath, Encoding? displayFallback = null)
    {
        // Only the extension is tested, and without regard to case. A .csf-named file without the
        // " FSC" magic throws in ParseCsf instead of being read as text.
        if (internalPath.EndsWith(".csf", StringComparison.OrdinalIgnoreCase))
        {
            return ParseCsf(data, internalPath);
        }

        var format = HotkeyTableFormat.Str;
        var path = internalPath;
        // Latin-1 maps each byte to one char and back, so span offsets are byte offsets and
        // untouched text re-encodes to the exact input bytes. The real text encoding is applied
        // only for display.
        var latin1 = Encoding.Latin1.GetString(data);
        // Pure ASCII data counts as UTF-8, and both encodings give the same text for it.
        var display = IsUtf8(data) ? Encoding.UTF8 : (displayFallback ?? Encoding.GetEncoding(1252));
        return new HotkeyStringTable(format, path, latin1, display);
    }

    private HotkeyStringTable(HotkeyTableFormat format, string internalPath)
    {
        this.Format = format;
        this.InternalPath = internalPath;
    }

    static HotkeyStringTable()
    {
        // Code page 1252 is not available on .NET without this provider. The static constructor
        // runs before Parse first calls GetEncoding.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    // A trailing hint such as " [&S]" or " (&E)".
    private static readonly System.Text.RegularExpressions.Regex Hint =
        new(@"\s*[\[\(]&[^\s\]\)]{1,4}[\]\)]\s*$");

    private readonly string _str = "";
    /// <summary>
    /// Each label maps to the value spans of all its occurrences. Names differing only in case
    /// share one key.
    /// </summary>
    private readonly Dictionary<string, List<(int Start, int End)>> _spans = new(StringComparer.OrdinalIgnoreCase);
    private readonly Encoding _displayEncoding = Encoding.UTF8;
    private byte[] _csfHeader = [];
    private readonly List<CsfLabel> _csf = [];
    private readonly Dictionary<string, List<CsfLabel>> _csfByName = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// A null value means the marker is to be removed. A label absent here is written back
    /// untouched.
    /// </summary>
    private readonly Dictionary<string, char?> _edits = new(StringComparer.OrdinalIgnoreCase);

    private HotkeyStringTable(HotkeyTableFormat format, string internalPath, string latin1, Encoding display) :
        this(format, internalPath)
    {
        this._str = latin1;
        this._displayEncoding = display;
        this.IndexStr();
    }

    /// <summary>Labels in file order, the first occurrence of each only.</summary>
    public IEnumerable<string> Labels => Format == HotkeyTableFormat.Str ? _spans.Keys : _csfByName.Keys;

    public bool Contains(string label)
        => Format == HotkeyTableFormat.Str ? _spans.ContainsKey(label) : _csfByName.ContainsKey(label);

    /// <summary>The label's text with any access-key markers and trailing key hint removed.</summary>
    public string DisplayText(string label)
    {
        var raw = RawValue(label);
        if (raw == null)
            return "";
        if (Format == HotkeyTableFormat.Str)
            raw = _displayEncoding.GetString(Encoding.Latin1.GetBytes(raw));
        raw = Hint.Replace(raw, "");
        raw = StripMarkers(raw);
        // Both the two-character \n escape of .str files and a real newline become a space.
        return raw.Replace("\\n", " ").Replace("\n", " ").Trim();
    }

    /// <summary>The label's access key as written in the file, null when it has none.</summary>
    public char? DefaultKey(string label)
    {
        var raw = RawValue(label);
        return raw == null ? null : ReadKey(raw);
    }

    /// <summary>
    /// Stages <paramref name="key"/> as the access key for <paramref name="label"/>,
    /// stored upper-case. Null removes the marker. Labels not in the table are ignored.
    /// </summary>
    public void SetKey(string label, char? key)
    {
        // The key is checked before the label, so a bad key throws even for an unknown label.
        if (key is { } k && !IsValidKey(k))
        {
            throw new ArgumentException($"'{key}' is not a letter or digit", nameof(key));
        }

        if (this.Contains(label))
        {
            this._edits[label] = key.HasValue ? char.ToUpperInvariant(key.Value) : null;
        }
    }

    /// <summary>A key the renderer can match: A-Z, case-insensitively, or 0-9.</summary>
    public static bool IsValidKey(char c)
        => c is >= 'A' and <= 'Z' or >= 'a' and <= 'z' or >= '0' and <= '9';

    public byte[] Serialize() => Format == HotkeyTableFormat.Str ? this.SerializeStr() : this.SerializeCsf();

    /// <summary>
    /// A &amp; followed by whitespace, a quote, a backslash or another &amp; is literal text, not a
    /// marker.
    /// </summary>
    private static bool IsMarkerChar(char c)
        => !char.IsWhiteSpace(c) && c != '&' && c != '"' && c != '\\';

    /// <summary>
    /// The key after the first & marker that is not part of a doubled &&;
    /// null when there is none or it is not a letter or digit.
    /// </summary>
    private static char? ReadKey(string value)
    {
        for (var i = 0; i + 1 < value.Length; i++)
        {
            if (value[i] != '&')
                continue;
            // A doubled && is an escaped ampersand. Both chars are skipped so the second is not
            // read as a marker.
            if (value[i + 1] == '&')
            {
                i++;
            }
            else if (IsMarkerChar(value[i + 1]))
            {
                // Only the first marker counts: "&-" yields null without looking further.
                return IsValidKey(value[i + 1]) ? char.ToUpperInvariant(value[i + 1]) : null;
            }
        }

        return null;
    }

    private static string StripMarkers(string value)
    {
        var sb = new StringBuilder(value.Length);
        for (var i = 0; i < value.Length; i++)
        {
            char c = value[i];
            // A & at the very end has no following char and is kept as text.
            if (c == '&' && i + 1 < value.Length)
            {
                if (value[i + 1] == '&')
                {
                    // keep the escaped && as is
                    sb.Append("&&");
                    i++;
                    continue;
                }
                if (IsMarkerChar(value[i + 1]))
                {
                    continue; // the marker itself
                }
            }
            sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Inserts a &X marker before the first matching ASCII character of the
    /// text, or appends a " [&S]" hint when the text has no such character.
    /// A null key strips the marker and the hint.
    /// </summary>
    private static string Apply(string value, char? key, bool strEscapes)
    {
        // The text is reset first, so applying a key twice gives the same result. Example: "&Build
        // Farm [&S]" with key 'f' gives "Build &Farm"; with key 'z' it gives "Build Farm [&Z]".
        value = StripMarkers(Hint.Replace(value, ""));
        if (key is not { } k)
        {
            return value;
        }
        var target = char.ToUpperInvariant(k);
        for (var i = 0; i < value.Length; i++)
        {
            // In .str text a backslash starts an escape. Skipping the next char stops the n of \n
            // from taking the marker.
            if (strEscapes && value[i] == '\\')
            {
                i++; // escaped character such as \n
                continue;
            }
            // Only ASCII chars take the marker, so in .str text the & never lands inside a
            // multi-byte UTF-8 sequence.
            if (value[i] < 128 && char.ToUpperInvariant(value[i]) == target)
            {
                return value[..i] + "&" + value[i..];
            }
        }
        // Trailing spaces are dropped so the hint follows the text after exactly one space.
        return value.TrimEnd() + " [&" + target + "]";
    }

    // ----- lookup --------------------------------------------------------

    private string? RawValue(string label)
    {
        if (Format == HotkeyTableFormat.Str)
        {
            // Only the first occurrence of a duplicated label is read, though every occurrence is
            // rewritten on save.
            return _spans.TryGetValue(label, out var spans)
                ? _str[spans[0].Start..spans[0].End]
                : null;
        }
        // A .csf label with no string pairs reads as null, not as an empty string.
        return _csfByName.TryGetValue(label, out var labels) && labels[0].Pairs.Count > 0
            ? labels[0].Pairs[0].Value
            : null;
    }

    private void IndexStr()
    {
        string? current = null;
        var inString = false;
        var offset = 0;
        // A label line opens a block that lasts until an END line. The first quoted line inside it
        // is the value.
        while (offset < _str.Length)
        {
            var newline = _str.IndexOf('\n', offset);
            var lineEnd = newline < 0 ? _str.Length : newline;
            var next = newline < 0 ? _str.Length : newline + 1;
            // Trim also drops the \r of CRLF endings, so "END\r" still closes the block.
            var line = _str.AsSpan(offset, lineEnd - offset).Trim();
            // Lines starting with // or ; are comments and never become labels or values.
            if (line.Length > 0 && !line.StartsWith("//") && !line.StartsWith(";"))
            {
                if (current == null)
                {
                    current = line.ToString();
                    inString = false;
                }
                else if (line.Equals("END", StringComparison.OrdinalIgnoreCase))
                {
                    current = null;
                }
                else if (!inString)
                {
                    // only the first "" block of each label
                    var first = _str.IndexOf('"', offset, lineEnd - offset);
                    // Searches backward from the line's last char, within this line only.
                    var last = first < 0 ? -1 : _str.LastIndexOf('"', lineEnd - 1, lineEnd - offset);
                    // Only a value whose opening and closing quotes sit on one line is recorded.
                    // The span excludes the quotes: a line "Build" starting at offset 100 gives
                    // (101, 106).
                    if (first >= 0 && last > first)
                    {
                        if (!_spans.TryGetValue(current, out var spans))
                        {
                            _spans[current] = spans = [];
                        }
                        spans.Add((first + 1, last));
                        // Later quoted lines of the same label are ignored until END.
                        inString = true;
                    }
                }
            }
            offset = next;
        }
    }

    private byte[] SerializeStr()
    {
        var replacements = new List<(int Start, int End, string Text)>();
        // Only edited labels produce replacements. All other bytes are copied as they were, which
        // keeps an unedited table byte-identical.
        foreach (var (label, key) in this._edits)
        {
            foreach (var span in this._spans[label])
            {
                replacements.Add((span.Start, span.End, Apply(_str[span.Start..span.End], key, true)));
            }
        }
        var sb = new StringBuilder(_str.Length + replacements.Count * 6);
        var pos = 0;
        // Edits come in dictionary order, but the copy walks the text forward, so replacements are
        // sorted by start. Spans never overlap since each lies within its own line.
        foreach (var r in replacements.OrderBy(c => c.Start))
        {
            sb.Append(_str, pos, r.Start - pos);
            sb.Append(r.Text);
            pos = r.End;
        }
        sb.Append(_str, pos, _str.Length - pos);
        // Every char is at most U+00FF (Latin-1 input plus ASCII insertions), so this encoding
        // loses nothing.
        return Encoding.Latin1.GetBytes(sb.ToString());
    }

    private static bool IsUtf8(byte[] data)
    {
        try
        {
            // Without throwOnInvalidBytes, invalid sequences would decode to U+FFFD and every file
            // would pass as UTF-8. Empty data counts as UTF-8.
            _ = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true)
                .GetString(data);
            return true;
        }
        catch (DecoderFallbackException)
        {
            return false;
        }
    }

    // ----- csf -----------------------------------------------------------

    private sealed class CsfLabel
    {
        public string Name = "";
        public byte[] NameBytes = [];
        public List<CsfPair> Pairs = [];
    }

    private sealed class CsfPair
    {
        public byte[] Tag = [];
        public string Value = "";
        public byte[]? Extra;
    }

    private static HotkeyStringTable ParseCsf(byte[] data, string internalPath)
    {
        var table = new HotkeyStringTable(HotkeyTableFormat.Csf, internalPath);
        using var r = new BinaryReader(new MemoryStream(data));
        // A 24-byte header starting with " FSC"; the label count is the UInt32 at offset 8. The
        // header is kept verbatim and written back unchanged.
        var header = r.ReadBytes(24);
        if (header.Length < 24 || Encoding.ASCII.GetString(header, 0, 4) != " FSC")
        {
            throw new InvalidDataException("not a csf file");
        }
        table._csfHeader = header;
        var count = BitConverter.ToUInt32(header, 8);
        for (uint l = 0; l < count; l++)
        {
            var tag = r.ReadBytes(4);
            if (tag.Length < 4 || Encoding.ASCII.GetString(tag) != " LBL")
            {
                throw new InvalidDataException($"csf label {l}: bad tag");
            }
            // Pair count, then the label name as a length-prefixed ASCII byte string.
            var pairCount = r.ReadInt32();
            var name = r.ReadBytes(r.ReadInt32());
            var label = new CsfLabel { NameBytes = name, Name = Encoding.ASCII.GetString(name) };
            for (var p = 0; p < pairCount; p++)
            {
                var pair = new CsfPair { Tag = r.ReadBytes(4) };
                // The length is in UTF-16 chars, so a 5-char value spans 10 bytes.
                var chars = r.ReadInt32();
                var bytes = r.ReadBytes(chars * 2);
                for (var i = 0; i < bytes.Length; i++)
                {
                    // Value bytes are stored bitwise inverted; inverting again on write restores
                    // the file form.
                    bytes[i] = (byte)~bytes[i];
                }
                pair.Value = Encoding.Unicode.GetString(bytes);
                // A tag beginning with 'W' carries a second length-prefixed block, kept as raw
                // bytes.
                if (pair.Tag.Length == 4 && pair.Tag[0] == (byte)'W')
                {
                    var extra = r.ReadInt32();
                    pair.Extra = r.ReadBytes(extra);
                }
                label.Pairs.Add(pair);
            }
            table._csf.Add(label);
            // Labels sharing a name are all kept in file order; lookups use the first.
            if (!table._csfByName.TryGetValue(label.Name, out var list))
            {
                table._csfByName[label.Name] = list = [];
            }
            list.Add(label);
        }
        return table;
    }

    private byte[] SerializeCsf()
    {
        using var ms = new MemoryStream();
        using var w = new BinaryWriter(ms);
        // The header's label count stays right because labels are never added or removed.
        w.Write(this._csfHeader);
        foreach (CsfLabel label in this._csf)
        {
            w.Write(Encoding.ASCII.GetBytes(" LBL"));
            w.Write(label.Pairs.Count);
            w.Write(label.NameBytes.Length);
            w.Write(label.NameBytes);
            for (var i = 0; i < label.Pairs.Count; i++)
            {
                // Edits match by name, so every label sharing the name gets the same key.
                var pair = label.Pairs[i];
                // edits apply to the label's first string pair
                var value = i == 0 && _edits.TryGetValue(label.Name, out var key)
                    ? Apply(pair.Value, key, false)
                    : pair.Value;
                var bytes = Encoding.Unicode.GetBytes(value);
                for (var b = 0; b < bytes.Length; b++)
                {
                    bytes[b] = (byte)~bytes[b];
                }
                w.Write(pair.Tag);
                // Written in UTF-16 chars, half the byte count.
                w.Write(bytes.Length / 2);
                w.Write(bytes);
                // Extra is set only on pairs read with a 'W' tag, so those pairs keep their
                // trailing block.
                if (pair.Extra != null)
                {
                    w.Write(pair.Extra.Length);
                    w.Write(pair.Extra);
                }
            }
        }
        w.Flush();
        return ms.ToArray();
    }
}
