namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.TournamentGames.Status: a single game's lifecycle within its match.
// Pending: not started yet.
// Live: in progress; result not yet reported.
// Done: result recorded.
// Voided: the game no longer counts.
public static class TournamentGameStatus
{
    /// <summary>
    /// Code that totals a match's results should skip Voided games.
    /// </summary>
    public const string Pending = "pending";
    public const string Live = "live";
    public const string Done = "done";
    /// <summary>
    /// A Voided game stays stored with its row but no longer counts toward the match.
    /// </summary>
    public const string Voided = "voided";
}
