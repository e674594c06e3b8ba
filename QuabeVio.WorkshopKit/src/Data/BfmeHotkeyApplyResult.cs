namespace QuabeVio.WorkshopKit.Data;

public enum BfmeHotkeyApplyResult
{
    Applied,
    /// <summary>No game folder, or no string table in it.</summary>
    NoTable,
    /// <summary>The game runs or copied files are locked; apply again later.</summary>
    PendingSync,
    /// <summary>The mod keeps its string table as loose files.</summary>
    Unsupported
}
