namespace QuabeVio.Shared.Data.Reports;

// Which report an admin acted on, and where a sanction came from. Both are
// derived at read time rather than stored, because the connection is an action
// an admin already took.
public static class ReportLinks
{
    // How long after a sanction was issued one of a report's actions may be
    // recorded and still count as what produced it.
    const long DeriveWindowMs = 15 * 60 * 1000L;

    // Rulings a report's action can carry, at the start of its comment.
    static readonly string[] RulingTags = ["[handled]", "[dismissed]", "[finalized]", "[invalidated]", "[replay edited]"];

    // The tags that on their own mean a replay report led to a ruling.
    static readonly string[] ReplayEditTags = ["[finalized]", "[invalidated]", "[replay edited]"];

    public static bool IsRuling(ReportInfoActionRecord a)
        => !string.IsNullOrEmpty(a.ActionComment)
           && RulingTags.Any(t => a.ActionComment.StartsWith(t, StringComparison.Ordinal));

    // The one that decided, taking the latest of them if a report somehow has
    // more than one.
    public static ReportInfoActionRecord? LastRuling(ReportInfo r)
    {
        if (r.Actions == null) return null;
        for (int i = r.Actions.Count - 1; i >= 0; i--)
            if (IsRuling(r.Actions[i])) return r.Actions[i];
        return null;
    }

    // The text after the tag, which is the part a person put there.
    public static string RulingText(ReportInfoActionRecord a)
    {
        var text = a.ActionComment ?? "";
        int close = text.StartsWith("[", StringComparison.Ordinal) ? text.IndexOf(']') : -1;
        // Without a leading tag the whole comment is returned, trimmed.
        return (close > 0 ? text.Substring(close + 1) : text).Trim();
    }

    // Every replay report about this replay that led to a ruling, newest
    // ruling first.
    public static List<ReportInfo> RulingReportsForReplay(IEnumerable<ReportInfo> all, string? replayId)
    {
        if (string.IsNullOrEmpty(replayId) || all == null) return new List<ReportInfo>();
        return all
            .Where(r => ReportQueue.IsReplayReport(r) && r.ReferencedObjectId == replayId && LedToRuling(r))
            .OrderByDescending(r => LastRuling(r)?.Date ?? r.Date)
            .ToList();
    }

    // A report led to a ruling when one of its actions finalized, invalidated
    // or edited the replay, or when it is handled or dismissed with a ruling.
    static bool LedToRuling(ReportInfo r)
    {
        if (r.Actions != null &&
            r.Actions.Any(a => ReplayEditTags.Any(t => (a.ActionComment ?? "").StartsWith(t, StringComparison.Ordinal))))
            return true;
        // The same fallback as ReportInfo's constructor, for values stored with an empty status.
        var status = string.IsNullOrEmpty(r.Status) ? (r.Resolved ? "handled" : "open") : r.Status;
        return (status == "handled" || status == "dismissed") && LastRuling(r) != null;
    }

    /// <summary>The player reports about an account on which the issuing admin recorded a
    /// "[handled]" action from a minute before the sanction was issued up to DeriveWindowMs
    /// after it, oldest first.
    /// `all` is the reports the caller's viewer may see.</summary>
    public static List<ReportInfo> DerivedSanctionReports(IEnumerable<ReportInfo> all,
        string? accountUuid, string? issuedBy, long issuedAtMs)
    {
        // System sanctions have no admin action to match, so they never link to a report.
        if (all == null || string.IsNullOrEmpty(accountUuid) || string.IsNullOrEmpty(issuedBy) || issuedBy == "system")
            return new List<ReportInfo>();

        return all
            .Where(r => ReportQueue.IsPlayerReport(r) && r.ReferencedObjectId == accountUuid
                && r.Actions != null && r.Actions.Any(a =>
                    a.ActionTakenByAccountUuid == issuedBy
                    && a.Date >= issuedAtMs - 60_000
                    && a.Date <= issuedAtMs + DeriveWindowMs
                    && (a.ActionComment ?? "").StartsWith("[handled]", StringComparison.Ordinal)))
            .OrderBy(r => r.Date)
            .ToList();
    }

    // Plain words for the badge, so an admin does not have to already know that
    // 'resolved = 1' meant sanctioned.
    public static string StatusLabel(ReportInfo r)
    {
        var status = string.IsNullOrEmpty(r.Status) ? (r.Resolved ? "handled" : "open") : r.Status;
        return status switch
        {
            "handled" => "Handled",
            "dismissed" => "Dismissed",
            "information_requested" => "Info requested",
            "retracted" => "Retracted",
            "expired" => "Expired",
            _ => "Open",
        };
    }
}
