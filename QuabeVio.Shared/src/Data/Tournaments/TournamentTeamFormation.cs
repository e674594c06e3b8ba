namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.TournamentTeams.FormationSource: how a tournament's participant team got
// assembled. The constants are the stored column values.
public static class TournamentTeamFormation
{
    /// <summary>
    /// Clan is stored as "clan" and applies to teams that entered as a clan.
    /// </summary>
    public const string Preformed = "preformed";
    public const string Random = "random";
    public const string Clan = "clan";
}
