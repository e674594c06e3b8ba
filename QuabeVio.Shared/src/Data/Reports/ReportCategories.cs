namespace QuabeVio.Shared.Data.Reports;

// The account that reports filed by the system carry.
public static class SystemReporter
{
    /// <summary>
    /// The all-zero uuid is reserved for system reports; Is compares it exactly.
    /// </summary>
    public const string Uuid = "00000000-0000-0000-0000-000000000000";
    public static bool Is(string? uuid) => uuid == Uuid;
}

// The categories a report can be filed under.
public static class ReportCategories
{
    public const string NotADodge = "not_a_dodge";
    public const string OffensiveClan = "offensive_clan";
    public const string ClanWarDodging = "clan_war_dodging";
    public const string Dodging = "dodging";
    public const string QuickmatchDodging = "quickmatch_dodging";
    public const string Smurfing = "smurfing";
    public const string Other = "other";

    // What can be said about a dodge record: that it was not a dodge, or
    // something else.
    public static readonly string[] ForfeitReplay =
        ["not_a_dodge", "other"];

    /// <summary>
    /// Dodge records only allow the two forfeit reasons; other replays get the full Replay list.
    /// </summary>
    public static string[] ReplayReasonsFor(QuabeVio.Shared.Data.Replays.ReplayInfo r)
        => r.IsDodgeRecord() ? ForfeitReplay : Replay;

    // Whether a category is one of the dodging categories.
    public static bool IsDodgingCategory(string? value)
        => value == Dodging || value == ClanWarDodging || value == QuickmatchDodging;

    // What a player says about the arena rather than about a specific match or
    // another player.
    public static (string value, string label)[] Feedback =>
    [
        ("feature_request", "Feature request"),
        ("bug_report", "Bug report"),
        ("balance", "Game balance"),
        ("ui_ux", "UI / UX"),
        ("other", "Other"),
    ];

    public static bool IsFeedbackCategory(string? value)
        => Feedback.Any(f => f.value == value);

    public static string FeedbackLabel(string? value)
        => Feedback.FirstOrDefault(f => f.value == value).label ?? "";

    // Player reports in the order the report pages ask them, value and label.
    public static (string value, string label)[] PlayerLabeled =>
    [
        ("toxic_chat", "Offensive language"),
        ("harassment", "Harassment or bullying"),
        ("cheating", "Cheating"),
        ("exploiting", "Abusing a bug"),
        ("cross_teaming", "Cross teaming"),
        ("ban_evasion", "Ban evasion"),
        ("spam_scam", "Spam or scam"),
        ("impersonation", "Impersonation"),
        (Smurfing, "Smurfing"),
        (Dodging, "Dodging (left or did not show up for a match)"),
        (Other, "Something else"),
    ];

    /// <summary>
    /// Categories without a page label, such as the clan and quick-match ones, get their label
    /// here, and anything unknown shows as its raw value.
    /// </summary>
    public static string PlayerLabel(string? value)
        => PlayerLabeled.FirstOrDefault(p => p.value == value).label
            ?? (value == OffensiveClan ? "Offensive clan name, tag or profile"
                : value == ClanWarDodging ? "Dodging clan wars"
                : value == QuickmatchDodging ? "Dodging quick matches"
                : value ?? "");

    // Maps a typed or older category onto a current player category. Unknown
    // values become Other; empty input stays empty.
    public static string NormalizePlayerCategory(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return "";
        // Spaces become underscores, so "Abusing a bug" maps the same as "abusing_a_bug".
        var key = value!.Trim().ToLowerInvariant().Replace(' ', '_');
        return key switch
        {
            "abusing_a_bug" or "abusing_bug" => "exploiting",
            "crossteaming" => "cross_teaming",
            "offensive_language" => "toxic_chat",
            "bullying" => "harassment",
            _ when Player.Contains(key) => key,
            _ => Other,
        };
    }

    public static readonly string[] Replay =
        ["wrong_winner", "cheating", "griefing", "toxic_chat", "exploiting", "wrong_cast_link", "other"];

    public static readonly string[] Player =
        ["toxic_chat", "cheating", "harassment", "exploiting", "cross_teaming", "ban_evasion", "spam_scam",
         "impersonation", "smurfing", OffensiveClan, ClanWarDodging, Dodging, QuickmatchDodging, Other];

}

// A claimed winner, written into and read back out of a report comment.
public static class WinnerClaimComment
{
    const string NamePrefix = "Claimed winner: ";
    const string UuidPrefix = "Claimed winner UUID: ";

    public static string Build(string claimedWinnerName, string claimedWinnerUuid, string note)
        => NamePrefix + claimedWinnerName + "\n" +
           UuidPrefix + claimedWinnerUuid +
           (string.IsNullOrEmpty(note) ? "" : "\n\n" + note);

    // For a comment that predates the UUID line, the value on the name line.
    public static string ExtractUuid(string? comment)
    {
        // Comments not written by Build give "", never a partial value.
        if (string.IsNullOrEmpty(comment) || !comment.StartsWith(NamePrefix)) return "";
        var lines = comment.Split('\n');
        if (lines.Length >= 2 && lines[1].StartsWith(UuidPrefix))
            return lines[1].Substring(UuidPrefix.Length).Trim();
        // Without a UUID line the name line's value is returned as the UUID.
        return lines[0].Substring(NamePrefix.Length).Trim();
    }

    public static string ExtractName(string? comment)
        => string.IsNullOrEmpty(comment) || !comment.StartsWith(NamePrefix)
            ? ""
            : comment.Split('\n')[0].Substring(NamePrefix.Length).Trim();

    public static string StripPrefix(string? comment)
    {
        if (string.IsNullOrEmpty(comment)) return "";
        var split = comment.IndexOf("\n\n");
        // The note starts after the first blank line; a claim without a note gives "".
        return split < 0 ? "" : comment.Substring(split + 2);
    }
}

// Featured appeals keep their Twitch channel on the first line of the comment.
public static class FeaturedAppealComment
{
    public const string TwitchPrefix = "Twitch: ";
    private const char LineBreak = '\n';

    public static string ExtractTwitchChannel(string? comment)
    {
        if (string.IsNullOrEmpty(comment)) return "";
        var firstLine = comment.Split(LineBreak)[0];
        // The prefix is only honoured on the first line and is case-sensitive.
        if (!firstLine.StartsWith(TwitchPrefix)) return "";
        return firstLine.Substring(TwitchPrefix.Length).Trim();
    }

    public static string ResolveChannel(string? comment, string? accountTwitchChannel)
    {
        var channel = ExtractTwitchChannel(comment);
        if (string.IsNullOrEmpty(channel))
            channel = (accountTwitchChannel ?? "").Trim();
        // Channel names are lower-cased so the same channel compares equal however it was typed.
        return (channel ?? "").Trim().ToLowerInvariant();
    }
}

public struct ReportInfoActionRecord(long date, string actionTakenByAccountUuid, string actionComment)
{
    public long Date = date;
    public string ActionTakenByAccountUuid = actionTakenByAccountUuid;
    public string ActionComment = actionComment;
}
