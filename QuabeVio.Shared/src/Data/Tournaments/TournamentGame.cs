using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Tournaments;

// Games.
//
// A MATCH is who plays; a GAME is one round of play inside it.
public class TournamentGame
{
    public string Id = "";
    public int GameIndex;
    public string HostUuid = "";
    /// <summary>
    /// Marks that neither side hosts this game.
    /// </summary>
    public bool NeutralHost;
    public string MatchId = "";
    public string WinnerUuid = "";
    public long CreatedAtMs;
    public string ReplayId = "";
    /// <summary>
    /// New games start as pending.
    /// </summary>
    public string Status = "pending";
}
