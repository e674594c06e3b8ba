namespace QuabeVio.Shared.Data.Donations;

// The fixed catalog of profile backgrounds. Each id must match a PNG filename under
// /resources/backgrounds/<id>.png.
public static class DonorBackgrounds
{
    // One catalog row: the saved id plus the display label.
    public readonly struct Option
    {
        /// <summary>
        /// Id is saved on subscriptions and is also the image filename, so renaming it breaks both.
        /// </summary>
        public readonly string Id;
        public readonly string Name;
        public Option(string id, string name) { Id = id; Name = name; }
    }

    // The catalog, in display order.
    public static readonly IReadOnlyList<Option> All = new List<Option>
    {
        new Option("minas_tirith", "Minas Tirith"),
        new Option("isengard", "Isengard"),
        new Option("edoras", "Edoras"),
        new Option("helms_deep", "Helm's Deep"),
    };

    /// <summary>
    /// Exact, case-sensitive match; null or empty is never valid.
    /// </summary>
    public static bool IsValid(string id) =>
        !string.IsNullOrEmpty(id) && All.Any(o => o.Id == id);

    // Display label for a saved id, or "" when the id is not in the catalog.
    public static string NameOf(string id)
    {
        foreach (var o in All)
            if (o.Id == id) return o.Name;
        return "";
    }

    // Site-root-relative image path. Callers guard invalid ids.
    public static string PathFor(string id) => "/resources/backgrounds/" + id + ".png";
}
