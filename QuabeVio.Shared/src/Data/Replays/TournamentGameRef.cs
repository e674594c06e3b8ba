namespace QuabeVio.Shared.Data.Replays;

/// <summary>
/// A tournament game reference in the form `{tournamentId}|{gameIndex}|{stage}|{title}`.
///
/// The game index is zero based; the number shown is index plus one.
/// </summary>
public readonly struct TournamentGameRef
{
    public readonly string TournamentId;
    public readonly int GameIndex;
    public readonly string Stage;
    public readonly string Name;

    /// <summary>
    /// Blank means the game is not a tournament game. No throw: most replays are not one.
    /// </summary>
    public static bool TryParse(string? value, out TournamentGameRef game)
    {
        game = default;
        if (string.IsNullOrEmpty(value)) return false;

        // Four parts, because the title may itself contain bars, which is what the last part is for.
        var parts = value.Split('|', 4);
        if (parts.Length != 4 || string.IsNullOrEmpty(parts[0])) return false;
        // A non-numeric index fails the whole parse; a negative one is accepted.
        if (!int.TryParse(parts[1], out var index)) return false;

        game = new TournamentGameRef(parts[0], index, parts[2], parts[3]);
        return true;
    }

    private TournamentGameRef(string tournamentId, int gameIndex, string stage, string name)
    {
        TournamentId = tournamentId;
        GameIndex = gameIndex;
        Stage = stage;
        Name = name;
    }

    /// <summary>The number shown for the game: index plus one.</summary>
    public int GameNumber => GameIndex + 1;

    /// <summary>
    /// Bars are stripped from the id and stage so the parse still finds four parts; the name keeps
    /// its bars because it is last.
    /// </summary>
    public static string Format(string tournamentId, int gameIndex, string stage, string name) =>
        (tournamentId ?? "").Replace("|", "") + "|" + gameIndex + "|" +
        (stage ?? "").Replace("|", "") + "|" + name;
}
