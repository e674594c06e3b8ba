/*
 * Pairs a map id with a chance value; the parameterless constructor gives an empty id and a chance
 * of 100.
 */
namespace QuabeVio.Shared.Data.Maps;

public struct MapReference
{
    public string MapId;
    public int Chance;

    public MapReference(string mapId, int chance)
    {
        MapId = mapId;
        Chance = chance;
    }

    public MapReference()
    {
        MapId = "";
        Chance = 100;
    }
}
