using System.Text;
using QuabeVio.StandIn;

namespace QuabeVio.Tests;

public class BfmeKitArchiveTests
{
    /// <summary>A .csf table: per label one string; a wide ("WRTS") string adds an extra block.</summary>
    internal static byte[] Csf(params (string Label, string Value, bool Wide)[] labels)
    {
        var m = new MemoryStream();
        var w = new BinaryWriter(m);
        // After the four magic bytes it writes the Int32 values 3, the label count twice, then 0
        // and 0.
        w.Write(" FSC"u8); w.Write(3); w.Write(labels.Length); w.Write(labels.Length); w.Write(0); w.Write(0);
        foreach (var (label, value, wide) in labels)
        {
            // Each label gets its magic, a string count of 1, then the label's length and ASCII
            // bytes.
            w.Write(" LBL"u8); w.Write(1); w.Write(label.Length); w.Write(Encoding.ASCII.GetBytes(label));
            // The string's length is counted in characters, not bytes. Its UTF-16LE bytes are
            // written bitwise inverted; for example, 'A' (0x41 0x00) becomes 0xBE 0xFF.
            w.Write(wide ? "WRTS"u8 : " RTS"u8); w.Write(value.Length);
            w.Write(Encoding.Unicode.GetBytes(value).Select(b => (byte)~b).ToArray());
            // A wide string is followed by an Int32 length of 3 and the bytes "xyz", which readers
            // must skip.
            if (wide) { w.Write(3); w.Write("xyz"u8); }
        }
        return m.ToArray();
    }

    /// <summary>
    /// Each call makes a new temporary subfolder, so tests never share files.
    /// </summary>
    private static string Temp(string name)
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        return Path.Combine(dir, name);
    }

    [Fact]
    public void ReadsAHandMadeBigArchiveBothWays()
    {
        // Raw hex bytes are used so the reader is checked against an archive that BigArchiveWriter
        // did not produce; the asserts expect one entry, x.txt, holding abc.
        byte[] big = Convert.FromHexString("424947462100000000000001" + "0000001E" + "0000001E00000003582E74787400" + "616263");
        string path = Temp("x.big");
        File.WriteAllBytes(path, big);

        var files = BigArchiveReader.Unpack(path);
        Assert.Equal("abc", files["x.txt"].GetText());
        // Looking the entry up as "X.TXT" must still find the x.txt stored in lower case.
        var source = new LocalBigSource("x.big", path);
        Assert.Equal("abc"u8.ToArray(), source.Toc["X.TXT"].GetData());

        // LocalBigSource wants the BIG magic; the reader reports an empty archive as a failure.
        File.WriteAllBytes(path, [.. "NOPE"u8, .. big[4..]]);
        Assert.Empty(new LocalBigSource("x.big", path).Toc);
        // An empty file must fail through TryUnpack with this exact message instead of throwing.
        File.WriteAllBytes(path, []);
        Assert.False(BigArchiveReader.TryUnpack(path, out _, out var error));
        Assert.Equal("file is empty (0 bytes)", error);
    }

    [Fact]
    public void WritesAnArchiveAndReadsItBack()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string previous = Environment.CurrentDirectory;
        Environment.CurrentDirectory = dir;
        try
        {
            // A bare file name is written in the current folder.
            BigArchiveWriter.Write("out.big", [("Data/Lotr.str", "A\n\"b\"\nEND\n"u8.ToArray()), ("art\\x.tga", [1, 2, 3]), ("DATA\\lotr.str", [9])]);
        }
        finally
        {
            // Restored in finally so a failed Write does not leave later code in the temporary
            // folder.
            Environment.CurrentDirectory = previous;
        }
        // The expected keys show names normalised to lower case with backslashes. The two
        // spellings of lotr.str collapse into one entry that keeps the first file's bytes and
        // position.
        var files = BigArchiveReader.Unpack(Path.Combine(dir, "out.big"), true);
        Assert.Equal(["data\\lotr.str", "art\\x.tga"], files.Keys);
        Assert.Equal("A\n\"b\"\nEND\n", files["data\\lotr.str"].GetText());
        Assert.Equal([1, 2, 3], files["art\\x.tga"].GetData());
        // The writer's .tmp file must be gone once Write returns.
        Assert.False(File.Exists(Path.Combine(dir, "out.big.tmp")));
    }

    [Fact]
    public void ReadsArchivesAndLooseFilesOverHttpRanges()
    {
        using var server = new StandInServer();
        using var http = new HttpClient();
        byte[] big = BigArchiveWriter.Build([("a.txt", "first"u8.ToArray()), ("b.txt", "second"u8.ToArray())]);
        http.PutAsync(server.Url + "/files/x.big", new ByteArrayContent(big)).Result.EnsureSuccessStatusCode();
        http.PutAsync(server.Url + "/files/loose.ini", new ByteArrayContent("ini"u8.ToArray())).Result.EnsureSuccessStatusCode();

        var remote = new HttpBigSource("x.big", server.Url + "/files/x.big", http);
        Assert.Equal("second", remote.Toc["b.txt"].GetText());
        // Requests without a Range header, such as the PUTs, count as "bytes=", so only a Range
        // header in another unit fails.
        Assert.All(server.Requests, r => Assert.StartsWith("bytes=", r.Headers.GetValueOrDefault("Range", "bytes=")));
        // The reader has to fetch only what it needs, staying under the archive's length plus 16
        // bytes.
        Assert.True(remote.BytesRead < big.Length + 16);

        // Each loose file is given as an internal name, a URL and a size of 3; the name is looked
        // up normalised as data\loose.ini.
        var loose = new HttpLooseFileSource("loose", [("Data/Loose.ini", server.Url + "/files/loose.ini", 3)], http);
        Assert.Equal("ini", loose.Toc["data\\loose.ini"].GetText());
    }

    [Fact]
    public void ConvertsCsfToStrSkippingTheExtraBlockOfWideStrings()
    {
        byte[] csf = Csf(("CONTROLBAR:Build", "&Build", true), ("NAME:Two", "line\nbreak", false));
        // The wide string's extra block leaves no trace. Each entry becomes its label, the quoted
        // value and END, with a blank line between entries and the newline written as \n. Empty
        // input gives "".
        Assert.Equal("CONTROLBAR:Build\n\"&Build\"\nEND\n\nNAME:Two\n\"line\\nbreak\"\nEND\n", CsfConverter.ConvertToStr(csf));
        Assert.Equal("", CsfConverter.ConvertToStr([]));
    }

    [Fact]
    public void EditsKeysInStrAndCsfTablesAndKeepsUntouchedBytes()
    {
        // The CRLF line endings and the leading comment must survive Parse and Serialize byte for
        // byte.
        byte[] str = "// c\r\nCONTROLBAR:Build\r\n\"&Build Farm\"\r\nEND\r\nCONTROLBAR:Fort\r\n\"Fortress\"\r\nEND\r\n"u8.ToArray();
        var table = HotkeyStringTable.Parse(str, "data\\lotr.str");
        Assert.Equal(HotkeyTableFormat.Str, table.Format);
        Assert.Equal(str, table.Serialize());
        // DefaultKey gives the letter after & in upper case, and key lookups ignore case;
        // DisplayText drops the &.
        Assert.Equal(('B', "Build Farm"), (table.DefaultKey("controlbar:build"), table.DisplayText("CONTROLBAR:Build")));
        table.SetKey("CONTROLBAR:Build", 'f');
        table.SetKey("CONTROLBAR:Fort", 'z');
        // An unknown key must be ignored without throwing.
        table.SetKey("NOT:THERE", 'q');
        var edited = HotkeyStringTable.Parse(table.Serialize(), "data\\lotr.str");
        // 'f' moves the & before the first letter matching it ignoring case, so "&Build Farm"
        // becomes "Build &Farm".
        Assert.Contains("\"Build &Farm\"", Encoding.Latin1.GetString(table.Serialize()));
        // Fortress has no z, yet the reparsed table reports Z while the display text stays
        // Fortress.
        Assert.Equal(('Z', "Fortress"), (edited.DefaultKey("CONTROLBAR:Fort"), edited.DisplayText("CONTROLBAR:Fort")));
        // '#' is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => table.SetKey("CONTROLBAR:Build", '#'));

        byte[] csf = Csf(("CONTROLBAR:Build", "&Build", true), ("CONTROLBAR:Sell", "Sell", false));
        var binary = HotkeyStringTable.Parse(csf, "lang\\english\\LOTR.CSF");
        Assert.Equal(HotkeyTableFormat.Csf, binary.Format);
        Assert.Equal(csf, binary.Serialize());
        // null removes the &; the expected bytes show the wide string keeps its extra block and
        // only the marker changes.
        binary.SetKey("CONTROLBAR:Build", null);
        binary.SetKey("CONTROLBAR:Sell", 's');
        Assert.Equal(Csf(("CONTROLBAR:Build", "Build", true), ("CONTROLBAR:Sell", "&Sell", false)), binary.Serialize());
        // Bytes without the CSF magic in a .csf file throw InvalidDataException.
        Assert.Throws<InvalidDataException>(() => HotkeyStringTable.Parse("not a csf"u8.ToArray(), "x.csf"));
    }

    [Fact]
    public void LocatesTheTableInAnInstallFolderAndWritesTheOverrideArchive()
    {
        string game = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(game, "lang"));
        BigArchiveWriter.Write(Path.Combine(game, "ini.big"), [("data\\lotr.str", "CONTROLBAR:Build\n\"&Build\"\nEND\n"u8.ToArray())]);
        BigArchiveWriter.Write(Path.Combine(game, "lang", "english.big"), [("lang\\english\\lotr.csf", Csf(("A", "b", false)))]);
        BigArchiveWriter.Write(Path.Combine(game, "lang", "englishaudio.big"), [("x.wav", [0])]);
        // With both english.big and englishaudio.big in lang, the prefix found is english.
        Assert.Equal("english", HotkeyTableLocator.LanguagePrefix(game, ""));

        var where = HotkeyTableLocator.Locate(0, game, "", "english")!;
        // The .str table in ini.big is chosen, and its override goes in the game folder as
        // _zzzzarenahotkeys.big.
        Assert.Equal((Path.Combine(game, "ini.big"), "data\\lotr.str", Path.Combine(game, "_zzzzarenahotkeys.big")),
            (where.ArchivePath, where.InternalPath, where.OutputPath));
        var table = HotkeyTableLocator.Load(where);
        table.SetKey("CONTROLBAR:Build", 'u');
        HotkeyTableLocator.Write(where, table);
        // GeneratedArchives lists only the written override, not the source archives.
        Assert.Equal([where.OutputPath], HotkeyTableLocator.GeneratedArchives(game));

        // The written archive is never taken for the source; the language table is used when
        // the game folder has no .str table, and its override goes beside it.
        Assert.Equal(where.ArchivePath, HotkeyTableLocator.Locate(0, game, "", "english")!.ArchivePath);
        var overridden = HotkeyTableLocator.Load(new HotkeyTableLocation { ArchivePath = where.OutputPath, InternalPath = where.InternalPath });
        Assert.Equal('U', overridden.DefaultKey("CONTROLBAR:Build"));
        File.Delete(Path.Combine(game, "ini.big"));
        // With ini.big removed, the CSF table in lang\english.big is found, and its override is
        // named after the language prefix and placed in lang.
        var lang = HotkeyTableLocator.Locate(1, game, "", "english")!;
        Assert.Equal(("lang\\english\\lotr.csf", Path.Combine(game, "lang", "englishzzzzarenahotkeys.big")), (lang.InternalPath, lang.OutputPath));
    }
}
