/*
 * Holds one bracket chat line: its author, body, kind and creation time, tied to a tournament and
 * match.
 */
namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>A bracket chat line.</summary>
public class TournamentMessage
{
    public string Id = "", TournamentId = "", MatchId = "", AuthorUuid = "", AuthorName = "", Body = "",
                  Kind = "chat";
    public long CreatedAtMs;
}
