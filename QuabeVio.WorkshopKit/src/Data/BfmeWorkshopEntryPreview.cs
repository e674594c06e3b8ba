namespace QuabeVio.WorkshopKit.Data;

/// <summary>
/// A package as the workshop lists it: the latest version's fields plus what the server counts.
/// A struct, so a lookup that finds nothing gives an empty preview rather than null.
/// </summary>
public struct BfmeWorkshopEntryPreview
{
    public string Guid;
    public string Name;
    public string Version;
    public string Author;
    /// <summary>Uuid of the owning account.</summary>
    public string? Owner;
    public int Game;
    public int Type;
    public string Description;
    public string? ArtworkUrl;
    public string Language;
    public string Changelog;
    public List<string>? SocialLinks;
    /// <summary>Unix milliseconds.</summary>
    public long CreationTime;
    /// <summary>Bytes.</summary>
    public long Size;
    public BfmeWorkshopEntryMetadata Metadata;
}

public struct BfmeWorkshopEntryMetadata
{
    public long Downloads;
    /// <summary>Every published version, oldest first; only a single-package lookup fills it.</summary>
    public List<string>? Versions;
}
