namespace QuabeVio.Shared.Data.Tournaments;

// Tournaments.TournamentMessageKind.kind: how a tournament's chat feed treats each row. The
// constants are the stored column values.
public static class TournamentMessageKind
{
    /// <summary>
    /// Chat and TourneyChat are separate kinds, so a feed can filter them independently.
    /// </summary>
    public const string Chat = "chat";
    public const string Announcement = "announcement";
    public const string TourneyChat = "tourney_chat";
    public const string Review = "review";
}
