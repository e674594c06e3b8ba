/*
 * Counts the parties and solo players searching in one gamemode, and records whether solos may be
 * matched against parties.
 */
namespace QuabeVio.Shared.Data.Arenas.Quickmatch;

public struct GamemodeQueueBreakdown
{
    public int PartiesSearching;
    
    public int SolosSearching;
    
    public bool AllowSolosVsParties;

    public GamemodeQueueBreakdown(int partiesSearching, int solosSearching, bool allowSolosVsParties)
    {
        this.PartiesSearching = partiesSearching;
        this.SolosSearching = solosSearching;
        this.AllowSolosVsParties = allowSolosVsParties;
    }
}
