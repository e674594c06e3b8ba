using System.Globalization;

namespace QuabeVio.WorkshopKit.Data;

/// <summary>
/// One version of a workshop package as the studio edits and publishes it. The With methods
/// return changed copies, so an entry that was downloaded stays as it was.
/// </summary>
public struct BfmeWorkshopEntry
{
    public string Guid;
    public string Name;
    public string Version;
    public string Author;
    /// <summary>Uuid of the account that owns the package.</summary>
    public string Owner;
    public int Game;
    public int Type;
    public string Description;
    public string ArtworkUrl;
    public string Language;
    public string Changelog;
    public List<string> SocialLinks;
    /// <summary>Unix milliseconds.</summary>
    public long CreationTime;

    /// <summary>A fresh package of the given game, type 0, version 1.0.0, created now.</summary>
    public static BfmeWorkshopEntry MakeNew(int game, string authorName, string ownerUuid) => new BfmeWorkshopEntry
    {
        Guid = System.Guid.NewGuid().ToString(),
        Name = "",
        Version = "1.0.0",
        Author = authorName,
        Owner = ownerUuid,
        Game = game,
        Description = "",
        ArtworkUrl = "",
        Language = "EN",
        Changelog = "",
        SocialLinks = new List<string>(),
    }.WithCreationTimeSetToNow();

    public BfmeWorkshopEntry WithCreationTimeSetToNow()
    {
        var copy = this;
        copy.CreationTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        return copy;
    }

    /// <summary>"1.0.9" becomes "1.0.10"; a version that does not end in a number gets ".1" added.</summary>
    public BfmeWorkshopEntry WithVersionBumped()
    {
        var copy = this;
        var parts = (Version ?? "").Split('.');
        copy.Version = int.TryParse(parts[^1], NumberStyles.None, CultureInfo.InvariantCulture, out var last)
            ? string.Join(".", parts[..^1].Append((last + 1).ToString(CultureInfo.InvariantCulture)))
            : (Version ?? "") + ".1";
        return copy;
    }

    public string GameName() => Game switch { 0 => "BFME1", 1 => "BFME2", 2 => "RotWK", _ => "?" };

    /// <summary>
    /// Keybind packs are kept per mod and, for every other type, per game, as the keys themselves
    /// are (BfmeHotkeyManager.KeySetId).
    /// </summary>
    public string KeybindsFolderName()
    {
        var name = Type == (int)BfmeWorkshopType.Mod ? GameName() + "-" + Name : GameName();
        return string.Concat(name.Split(Path.GetInvalidFileNameChars()));
    }

    /// <summary>Where a mod entry is installed when the game names no active mod: the game's Mods folder.</summary>
    public static string ModDirectory(string gameDirectory, BfmeWorkshopEntry entry) =>
        Path.Combine(gameDirectory, "Mods", entry.Guid);
}
