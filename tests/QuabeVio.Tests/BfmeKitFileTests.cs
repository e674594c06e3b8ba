/*
 * Checks the game-file readers against small hand-built inputs: a wrapped map container, a raw
 * RefPack stream, TGA and DDS images with PNG output, an INI file with macros and mistakes, and
 * two patch snapshots compared by the differ. Each test builds its bytes or text inline, so every
 * expected value can be traced from the literal just above it.
 */
namespace QuabeVio.Tests;

public class BfmeKitFileTests
{
    [Fact]
    public void DecodesARefPackWrappedMapAndWritesItBack()
    {
        byte[] map = Convert.FromHexString("436B4D700100000004546573740100000001000000010000000000");
        // The wrapped form is a short header, then the map's first 24 bytes, one extra 0xFF byte,
        // then the rest of the map. Decode must still return the exact map.
        byte[] wrapped = [.. Convert.FromHexString("454152001B00000010FB00001BE5"), .. map[..24], 0xFF, .. map[24..]];
        byte[] raw = CkMpMap.Decode(wrapped);
        Assert.Equal(map, raw);
        var parsed = new CkMpMap(raw);
        Assert.Equal(("Test", 1), (parsed.Chunks[0].Name, (int)parsed.Chunks[0].Version));
        Assert.Equal(map, parsed.Serialize());
        // Decode also accepts a map that is not wrapped and returns it unchanged, so callers can
        // pass either form.
        Assert.Equal(map, CkMpMap.Decode(map));

        // Decompress reads from the given offset, here 0, and the short input expands to a
        // repeated three-letter sequence.
        Assert.Equal("abcabcabc"u8.ToArray(), RefPack.Decompress(Convert.FromHexString("10FB0000090F02616263FC"), 0));
    }

    [Fact]
    public void DecodesTgaAndDdsToRgbaAndPng()
    {
        // 2x2 24-bit, top-down, blue (BGR order on disk).
        byte[] tga = [0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, 2, 0, 2, 0, 24, 0x20, .. Enumerable.Repeat<byte[]>([255, 0, 0], 4).SelectMany(p => p)];
        var blue = GameImages.Decode(tga, "x.TGA")!;
        Assert.Equal((2, 2), (blue.Width, blue.Height));
        // Each pixel is stored on disk as 255,0,0 in BGR order, so the first RGBA pixel reads
        // 0,0,255 with alpha 255 added.
        Assert.Equal([0, 0, 255, 255], blue.Pixels[..4]);
        // The decoder is picked by file extension. The same bytes named .png give null, and the
        // upper-case .TGA above shows that the match ignores case.
        Assert.Null(GameImages.Decode(tga, "x.png"));

        // 128 header bytes plus one 8-byte DXT1 block, enough for a single 4x4 block.
        byte[] dds = new byte[136];
        "DDS "u8.CopyTo(dds);
        // Offsets 12 and 16 hold the height and width, 80 the pixel-format flags (4 marks a
        // FourCC) and 84 the FourCC code.
        BitConverter.GetBytes(4).CopyTo(dds, 12);
        BitConverter.GetBytes(4).CopyTo(dds, 16);
        BitConverter.GetBytes(4).CopyTo(dds, 80);
        "DXT1"u8.CopyTo(dds.AsSpan(84));
        BitConverter.GetBytes((ushort)0xF800).CopyTo(dds, 128);   // colour 0 red, every index 0
        var red = GameImages.Decode(dds, "x.dds")!;
        // Colour 1 and every index stay zero, so every pixel decodes to colour 0, and the last
        // pixel is red too.
        Assert.Equal([255, 0, 0, 255], red.Pixels[^4..]);
        // Crop takes two corners, and the size is their difference: 3 - 1 = 2 wide and 3 - 2 = 1
        // tall.
        Assert.Equal((2, 1), (red.Crop(1, 2, 3, 3).Width, red.Crop(1, 2, 3, 3).Height));

        byte[] png = GameImages.EncodePng(blue);
        Assert.Equal([0x89, (byte)'P', (byte)'N', (byte)'G'], png[..4]);
        // The PNG signature is 8 bytes, then come the IHDR length and type, so the big-endian
        // width starts at byte 16.
        Assert.Equal(2, System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
    }

    [Fact]
    public void ParsesSageIniWithMacrosExpressionsSubBlocksAndWarnings()
    {
        const string ini = "#define HP 300\n" +
            "Object Soldier ; a comment\n" +
            "  MaxHealth = HP\n" +
            "  Armor = #ADD( HP 50 )\n" +
            "  Body = ActiveBody ModuleTag_Body\n" +
            "    MaxHealth = 100\n" +
            "  End\n" +
            "End\n" +
            "End\n" +
            "  Weapon Sword\n" +
            "  Damage = #MULTIPLY(2 1.5)\n" +
            "End\n";
        var macros = new Dictionary<string, string>();
        // The parse writes into the macros dictionary, as the last assertion checks.
        var result = SageIni.Parse(ini, "a.ini", macros);
        var soldier = result.Blocks[0];
        // The ';' comment is stripped from the header line, HP expands to 300, and #ADD( HP 50 )
        // evaluates to 350 after the macro is expanded.
        Assert.Equal(("Object", "Soldier", "300", "350"), (soldier.Type, soldier.Name, soldier.Get("MaxHealth"), soldier.Get("Armor")));
        var body = Assert.Single(soldier.ChildrenOf("Body"));
        // Looking up 'maxhealth' in lower case finds MaxHealth, so keys match without regard to
        // case. The body's own 100 stays in the child, and the parent keeps 300.
        Assert.Equal(("ActiveBody", "ModuleTag_Body", "100"), (body.Name, body.ModuleTag, body.Get("maxhealth")));
        Assert.Equal("3", result.Blocks[1].Get("Damage"));
        // The third End has nothing left to close after the first two closed Body and Soldier. The
        // indented Weapon header is reported, yet it is still parsed as the second block, whose
        // #MULTIPLY(2 1.5) gives 3.
        Assert.Equal(["a.ini:9: End with no open block", "a.ini:10: indented 'Weapon' at top level"], result.Warnings);
        Assert.Equal("300", macros["HP"]);
    }

    /// <summary>
    /// Builds a one-faction snapshot in which every listed unit gets a single stat group holding
    /// one Health row. The row's text Value and its Number both come from hp.
    /// </summary>
    private static PatchSnapshot Snapshot(string version, int hp, params string[] units)
    {
        var s = new PatchSnapshot { EntryGuid = "g", Version = version, Factions = [new PatchFaction { Id = "men", Units = [.. units] }] };
        foreach (var id in units)
            s.Objects[id] = new PatchObject
            {
                Id = id, Name = id, Kind = "unit", Faction = "men",
                Groups = [new PatchStatGroup { Key = "g", Title = "Stats", Rows = [new PatchStat { Key = "hp", Label = "Health", Value = hp.ToString(), Number = hp }] }],
            };
        return s;
    }

    [Fact]
    public void DiffsTwoPatchSnapshots()
    {
        var diff = PatchDiffer.Compute(Snapshot("1", 200, "soldier", "archer"), Snapshot("2", 150, "SOLDIER", "knight"));
        Assert.Equal(("g", "1", "2"), (diff.EntryGuid, diff.FromVersion, diff.ToVersion));
        // Ids are matched without regard to case, so soldier and SOLDIER count as one changed
        // object, reported under the new id. Archer and knight each appear on only one side.
        Assert.Equal(["archer:removed", "knight:added", "SOLDIER:changed"], diff.Objects.Select(o => o.Id + ":" + o.Change));
        var change = Assert.Single(diff.Objects[2].Stats);
        // Direction is -1 because Health fell from 200 to 150.
        Assert.Equal(("Health", "200", "150", -1), (change.Label, change.Old, change.New, change.Direction));
        Assert.Equal(5, PatchDiffer.KindOrder("spell"));
    }
}
