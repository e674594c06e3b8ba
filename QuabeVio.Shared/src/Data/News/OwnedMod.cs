namespace QuabeVio.Shared.Data.News;

/// <summary>
/// A workshop mod an author published, with its versions.
/// </summary>
public class OwnedMod
{
    public string Guid { get; set; } = "";
    public string Name { get; set; } = "";
    public List<string> Versions { get; set; } = [];

    /// <summary>
    /// True unless a caller sets it otherwise.
    /// </summary>
    public bool Owned { get; set; } = true;
}
