namespace QuabeVio.Shared.Data.Replays;

/// <summary>
/// The admin ruling on a dodge report.
///
/// Three states:
///
///   * "" or null   the automatic result stands
///   * "accidental" an admin decided it was not a dodge at all. The
///                  loss, the strike and the dodge count are taken back
///   * "confirmed"  an admin confirmed it
/// </summary>
public static class ReplayDodgeStatus
{
    /// <summary>
    /// An admin ruled it was not a dodge: the loss, the strike and the
    /// dodge count are taken back.
    /// </summary>
    public const string Accidental = "accidental";

    /// <summary>An admin confirmed the dodge.</summary>
    public const string Confirmed = "confirmed";

    /// <summary>
    /// The small label on an admin's card (uppercase, shown next to the
    /// title). Empty when it is not a dodge record at all.
    /// </summary>
    public static string AdminPill(ReplayInfo r)
        => Pill(r.IsDodgeRecord(), r.IsUnrecorded, r.DodgeRuling);

    /// <summary>The same, from the lighter row that search returns.</summary>
    public static string AdminPill(ReplayListItem r)
        => Pill(r.IsForfeit || !string.IsNullOrEmpty(r.DodgeReason),
                r.IsUnrecorded,
                r.DodgeRuling);

    /// <summary>
    /// The clan war flag is IsUnrecorded on both callers, so an entered result reads as a clan war
    /// dodge.
    /// </summary>
    private static string Pill(bool dodge, bool clanWar, string ruling)
    {
        // A ruling on a record that is neither a forfeit nor carries a reason shows nothing,
        // whatever it says.
        if (!dodge) return "";
        var what = clanWar ? "CLAN WAR DODGE" : "DODGE";

        // Any ruling other than the two known words, including null, falls to the automatic
        // wording.
        return ruling switch
        {
            Accidental => "NOT A DODGE · OVERTURNED",
            Confirmed  => $"{what} · CONFIRMED",
            _          => $"{what}{(clanWar ? " · WAR FORFEITED" : " · FORFEIT LOSS")}"
        };
    }

    /// <summary>
    /// The line under the title, for an admin. Empty when there is
    /// nothing to say.
    /// </summary>
    public static string AdminSubline(ReplayInfo r)
    {
        // Same gate as the pill, so the label and the line under it are always empty together.
        if (!r.IsDodgeRecord()) return "";

        // The automatic case passes IsUnrecorded as the clan war flag, so the phrase speaks of
        // sides for an entered result.
        return r.DodgeRuling switch
        {
            Accidental => "An admin ruled this accidental. The loss, the strike and the dodge count were taken back.",
            Confirmed  => "An admin confirmed this dodge.",
            _          => "Decided automatically when " + ReasonPhrase(r.DodgeReason, r.IsUnrecorded) + ". No admin has ruled on it yet."
        };
    }

    /// <summary>
    /// What happened, for the line under a dodge's title. Reads naturally
    /// after "when".
    /// The reasons are stored as one word with underscores, and this is
    /// where they become words for people.
    /// For a clan war the wording speaks of sides rather than teams.
    /// </summary>
    public static string ReasonPhrase(string reason, bool clanWar = false) => reason switch
    {
        "left_lobby"    => "a player left before the game started",
        "left_game"     => "a player left the game",
        "no_show"       => clanWar ? "a player did not come back in time"
                                   : "a player did not come back within 2 minutes",
        "dropped_twice" => "the same " + (clanWar ? "side" : "team") + " dropped out twice",
        "not_in_game"   => "a player's game never got into the match within 2 minutes",
        _               => "a player dropped out before the game started"
    };

    /// <summary>
    /// The short label for the reason, for a filter or a line with no room
    /// for a sentence. Never null, and an unknown word passes through as
    /// words rather than with the underscores it was stored with.
    /// </summary>
    public static string ReasonLabel(string reason) => reason switch
    {
        "left_lobby"    => "Left before the game",
        "left_game"     => "Left the game",
        "no_show"       => "Did not come back",
        "dropped_twice" => "Dropped out twice",
        "not_in_game"   => "Never got into the game",
        null or ""      => "Dodge",
        _               => reason.Replace('_', ' ')
    };
}
