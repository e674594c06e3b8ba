/*
 * Exercises the hotkey settings store and keybind archives on real files under the temporary
 * AppData folder. The constructor deletes the settings file and the keybind root so each test
 * starts from defaults, and Dispose deletes the settings again. The tests cover key set and slot
 * ids, per-entry key sources, key edits and their case rules, a settings file locked by another
 * reader, presets and their limit, diffs of a keybind archive against a base string table, and
 * listing keybind packs.
 */
using QuabeVio.WorkshopKit.Data;
using QuabeVio.WorkshopKit.Logic;

namespace QuabeVio.Tests;

#pragma warning disable CA1416 // the hotkey settings and keybind folders are plain files on every system
public class WorkshopKitHotkeyTests : IDisposable
{
    private static readonly BfmeWorkshopEntry Mod = new() { Guid = "g1", Name = "Edain", Game = 2, Type = (int)BfmeWorkshopType.Mod };
    private static readonly BfmeWorkshopEntry Patch = new() { Guid = "g2", Name = "Patch 2.22", Game = 1, Type = (int)BfmeWorkshopType.Patch };

    public WorkshopKitHotkeyTests()
    {
        // The config directory must exist before the settings file can be written.
        Directory.CreateDirectory(QuabeVio.WorkshopKit.Utils.ConfigUtils.ConfigDirectory);
        File.Delete(BfmeHotkeyManager.SettingsPath);
        // Removing both gives every test the default source and no keybind packs.
        if (Directory.Exists(BfmeHotkeyManager.KeybindsRoot)) Directory.Delete(BfmeHotkeyManager.KeybindsRoot, true);
    }

    public void Dispose() => File.Delete(BfmeHotkeyManager.SettingsPath);

    [Fact]
    public void KeepsSourcesAndKeysAcrossReloadsIgnoringLabelCase()
    {
        // The settings file sits inside the temporary AppData folder set up for the run.
        Assert.StartsWith(TestSetup.AppData, BfmeHotkeyManager.SettingsPath);
        // A mod is keyed by its guid and a patch by its game number. The slot id is a prefix
        // joined by a hyphen to the entry name.
        Assert.Equal(("mod:g1", "game:1", "RotWK-Edain"), (BfmeHotkeyManager.KeySetId(Mod), BfmeHotkeyManager.KeySetId(Patch), BfmeHotkeyManager.SlotId(Mod)));
        // With no stored setting and no keybind pack, a mod's source defaults to Arena.
        Assert.Equal(BfmeHotkeySource.Arena, BfmeHotkeyManager.GetSource(Mod));
        BfmeHotkeyManager.SetSource(Mod, BfmeHotkeySource.None);
        Assert.Equal(BfmeHotkeySource.None, BfmeHotkeyManager.GetSource(Mod));

        BfmeHotkeyManager.SetKey("mod:g1", "CONTROLBAR:Build", 'b');
        // A null character stores an empty key, which still counts as an entry.
        BfmeHotkeyManager.SetKey("mod:g1", "CONTROLBAR:Sell", '\0');
        // Labels match ignoring case, so this replaces the build key instead of adding one.
        BfmeHotkeyManager.SetKey("mod:g1", "controlbar:build", 'q');
        var keys = BfmeHotkeyManager.GetKeys("MOD:G1");
        Assert.Equal(2, keys.Count);
        // Keys are stored in upper case, and lookups ignore case for both the set id and the
        // label, so two entries remain.
        Assert.Equal(("Q", ""), (keys["CONTROLBAR:BUILD"], keys["controlbar:sell"]));
        // Load shows that the write reached the settings file.
        Assert.True(BfmeHotkeyManager.Load().KeySets["mod:g1"].ContainsKey("CONTROLBAR:BUILD"));
        // A settings file that another launcher holds open is not replaced with the defaults.
        using (File.Open(BfmeHotkeyManager.SettingsPath, FileMode.Open, FileAccess.Read, FileShare.None))
            Assert.Throws<IOException>(() => BfmeHotkeyManager.SetKey("mod:g1", "X", 'x'));
        // The refused write leaves both earlier keys in place.
        Assert.Equal(2, BfmeHotkeyManager.GetKeys("mod:g1").Count);

        BfmeHotkeyManager.SetKeys("mod:g1", new Dictionary<string, string> { ["X"] = "X" }, replace: false);
        // Without replace, the new key is added to the two existing ones.
        Assert.Equal(3, BfmeHotkeyManager.GetKeys("mod:g1").Count);
        BfmeHotkeyManager.SetKeys("mod:g1", new Dictionary<string, string> { ["X"] = "Y" }, replace: true);
        // With replace, only the given keys remain.
        Assert.Equal(["X"], BfmeHotkeyManager.GetKeys("mod:g1").Keys);
        BfmeHotkeyManager.ResetKeys("mod:g1");
        Assert.Empty(BfmeHotkeyManager.GetKeys("mod:g1"));

        // A corrupt file reads as the defaults.
        File.WriteAllText(BfmeHotkeyManager.SettingsPath, "{not json");
        // Unparsable JSON gives empty settings rather than an exception.
        Assert.Empty(BfmeHotkeyManager.Load().Sources);
    }

    [Fact]
    public void PresetsSaveUpToTheLimitAndMatchNamesIgnoringCase()
    {
        BfmeHotkeyManager.SetKey("game:1", "A", 'a');
        // Surrounding spaces are trimmed from the preset name.
        Assert.True(BfmeHotkeyManager.SavePreset("game:1", " Main "));
        BfmeHotkeyManager.SetKey("game:1", "A", 'z');
        // The name matches Main ignoring case, so that preset is overwritten and keeps its first
        // spelling.
        Assert.True(BfmeHotkeyManager.SavePreset("game:1", "main"));   // overwrites "Main"
        for (var i = 2; i <= BfmeHotkeyManager.MaxPresets; i++)
            Assert.True(BfmeHotkeyManager.SavePreset("game:1", "p" + i));
        // Main plus p2 up to MaxPresets fills the limit, which the five names below show is 5, so
        // a further name is refused.
        Assert.False(BfmeHotkeyManager.SavePreset("game:1", "one too many"));
        Assert.Equal(["Main", "p2", "p3", "p4", "p5"], BfmeHotkeyManager.GetPresets("game:1").Select(p => p.Name));
        // The active preset is the one saved last.
        Assert.Equal("p5", BfmeHotkeyManager.GetActivePreset("game:1"));

        BfmeHotkeyManager.ResetKeys("game:1");
        Assert.True(BfmeHotkeyManager.LoadPreset("game:1", "MAIN"));
        // Loading brings back the key saved with Main, which is Z, and makes Main active. The
        // lowercase label a finds the A key.
        Assert.Equal(("Z", "Main"), (BfmeHotkeyManager.GetKeys("game:1")["a"], BfmeHotkeyManager.GetActivePreset("game:1")));
        Assert.False(BfmeHotkeyManager.LoadPreset("game:1", "gone"));

        // P3 clashes with the existing p3 when case is ignored, so the rename is refused.
        Assert.False(BfmeHotkeyManager.RenamePreset("game:1", "p2", "P3"));
        Assert.True(BfmeHotkeyManager.RenamePreset("game:1", "main", "Daily"));
        // Renaming the active preset moves the active mark to the new name.
        Assert.Equal("Daily", BfmeHotkeyManager.GetActivePreset("game:1"));
        BfmeHotkeyManager.DeletePreset("game:1", "DAILY");
        // Deleting the active preset clears the active name and leaves four presets.
        Assert.Equal(("", 4), (BfmeHotkeyManager.GetActivePreset("game:1"), BfmeHotkeyManager.GetPresets("game:1").Count));
        // Deleting a preset keeps the current keys it had loaded.
        Assert.Equal("Z", BfmeHotkeyManager.GetKeys("game:1")["A"]);
    }

    [Fact]
    public void ReadsTheKeysAKeybindArchiveChangesAgainstTheBaseTable()
    {
        // The letter after an ampersand is the hotkey: in the base table A has B, B has S, and C
        // has no ampersand, so no key.
        var baseTable = HotkeyStringTable.Parse("A\n\"&Build\"\nEND\nB\n\"&Sell\"\nEND\nC\n\"Keep\"\nEND\n"u8.ToArray(), "data\\lotr.str");
        string dir = Directory.CreateTempSubdirectory().FullName;
        string str = Path.Combine(dir, "str.big"), csf = Path.Combine(dir, "csf.big"), none = Path.Combine(dir, "none.big");
        // The changed table moves A's marker to U, drops B's marker, keeps C as it was and adds D.
        BigArchiveWriter.Write(str, [("data\\lotr.str", "A\n\"B&uild\"\nEND\nB\n\"Sell\"\nEND\nC\n\"Keep\"\nEND\nD\n\"&New\"\nEND\n"u8.ToArray())]);
        BigArchiveWriter.Write(csf, [("lang\\lotr.csf", BfmeKitArchiveTests.Csf(("A", "&Build", false), ("B", "S&ell", true)))]);
        BigArchiveWriter.Write(none, [("readme.txt", [1])]);

        var fromStr = BfmeHotkeyManager.ReadFileDifferences(str, baseTable);
        // Only labels already in the base table whose key differs are returned. A becomes U and B
        // becomes empty, while C is unchanged and D is not in the base table.
        Assert.Equal(2, fromStr.Count);
        Assert.Equal(("U", ""), (fromStr["a"], fromStr["B"]));
        var fromCsf = Assert.Single(BfmeHotkeyManager.ReadFileDifferences(csf, baseTable));
        // In the compiled string file A keeps its key, so only B shows, changed to E.
        Assert.Equal(("B", "E"), (fromCsf.Key, fromCsf.Value));
        // An archive holding neither string file is rejected.
        Assert.Throws<InvalidDataException>(() => BfmeHotkeyManager.ReadFileDifferences(none, baseTable));
    }

    [Fact]
    public void ListsAnEntrysKeybindPacksAndDefaultsToThem()
    {
        // Before any pack exists, the list is empty.
        Assert.Empty(BfmeHotkeyManager.KeybindFiles(Patch));
        string dir = BfmeHotkeyManager.KeybindsDirectory(Patch);
        // A patch's folder is named for its game, and a mod's folder for its slot id.
        Assert.Equal(Path.Combine(BfmeHotkeyManager.KeybindsRoot, "BFME2"), dir);
        Assert.Equal(Path.Combine(BfmeHotkeyManager.KeybindsRoot, "RotWK-Edain"), BfmeHotkeyManager.KeybindsDirectory(Mod));
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "B.big"), [1]);
        File.WriteAllBytes(Path.Combine(dir, "a.big"), [1]);
        File.WriteAllBytes(Path.Combine(dir, "notes.txt"), [1]);
        // Only .big files are listed, ordered ignoring case.
        Assert.Equal(["a.big", "B.big"], BfmeHotkeyManager.KeybindFiles(Patch).Select(Path.GetFileName));
        // Once a pack exists, the default source for that entry becomes File.
        Assert.Equal(BfmeHotkeySource.File, BfmeHotkeyManager.GetSource(Patch));
    }
}
