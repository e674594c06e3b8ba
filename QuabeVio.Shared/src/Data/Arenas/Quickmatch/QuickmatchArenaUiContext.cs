using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Arenas.Quickmatch;

public struct QuickmatchArenaUiContext
{
    public Dictionary<int, int> PlayersSearching;

    public QuickmatchArenaUiContext(Dictionary<int, int> playersSearching)
    {
        this.PlayersSearching = playersSearching;
    }

    /// <summary>
    /// Makes new() give an empty dictionary rather than null.
    /// </summary>
    public QuickmatchArenaUiContext()
    {
        this.PlayersSearching = new Dictionary<int, int>();
    }
}
