/*
 * Arena grouping whose parameterless constructor gives a fresh GUID id, a placeholder name and
 * "visible"; default(ArenaCategory) instead leaves all three null.
 */
namespace QuabeVio.Shared.Data.Games;

// One grouping of arenas, with its visibility value.
public struct ArenaCategory
{
    public string Id = "";
    public string Name = "";
    public string Visibility = "";

    public ArenaCategory(string id, string name, string visibility)
    {
        Id = id;
        Name = name;
        Visibility = visibility;
    }

    public ArenaCategory()
    {
        Id = Guid.NewGuid().ToString();
        Name = "New arena category";
        Visibility = "visible";
    }
}
