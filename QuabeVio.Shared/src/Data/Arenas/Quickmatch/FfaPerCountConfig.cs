/*
 * Ties one free-for-all player count to its own map pool. The constructor turns a null pool into
 * an empty list.
 */
using System.Collections.Generic;
using QuabeVio.Shared.Data.Maps;

namespace QuabeVio.Shared.Data.Arenas.Quickmatch;

public struct FfaPerCountConfig
{
    public int PlayerCount;
    public List<MapReference> MapPool;

    public FfaPerCountConfig(int playerCount, List<MapReference> mapPool)
    {
        this.PlayerCount = playerCount;
        this.MapPool = mapPool ?? new List<MapReference>();
    }
}
