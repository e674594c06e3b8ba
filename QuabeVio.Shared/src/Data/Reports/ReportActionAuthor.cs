namespace QuabeVio.Shared.Data.Reports;

public static class ReportActionAuthor
{
    // The player's own entries are coded into the action comment.
    public const string FollowUpPrefix = "REPORTER FOLLOW-UP: ";
    public const string RetractionMarker = "RETRACTED BY REPORTER";

    public static ReportActionKind KindOf(ReportInfoActionRecord record)
        => KindOf(record.ActionComment);

    public static ReportActionKind KindOf(string? actionComment)
    {
        var text = actionComment ?? "";
        // The retraction must match exactly; any other text is a follow-up or an admin entry.
        if (text == RetractionMarker) return ReportActionKind.ReporterRetraction;
        if (text.StartsWith(FollowUpPrefix)) return ReportActionKind.ReporterFollowUp;
        return ReportActionKind.Admin;
    }

    public static bool IsFromReporter(ReportInfoActionRecord record)
        => KindOf(record) is ReportActionKind.ReporterFollowUp or ReportActionKind.ReporterRetraction;

    // What an entry says, apart from the follow-up prefix or the admin status
    // prefix a handling entry carries.
    public static string BodyOf(ReportInfoActionRecord record) => BodyOf(record.ActionComment);

    public static string BodyOf(string? actionComment)
    {
        var text = actionComment ?? "";
        switch (KindOf(text))
        {
            case ReportActionKind.ReporterFollowUp:
                // Trim removes the space the prefix leaves after it and any padding the player
                // typed.
                return text.Substring(FollowUpPrefix.Length).Trim();
            case ReportActionKind.ReporterRetraction:
                return "";
            default:
                return StripAdminStatusPrefix(text);
        }
    }

    // Admin entries read as "[status] text", possibly followed by Trello notes;
    // this returns the text alone.
    public static string StripAdminStatusPrefix(string? actionText)
    {
        if (string.IsNullOrEmpty(actionText)) return "";
        int close = actionText.IndexOf("] ", StringComparison.Ordinal);
        // close > 0 together with the leading "[" requires a bracketed status at the very start;
        // otherwise the text is kept whole.
        var text = close > 0 && actionText.StartsWith("[") ? actionText.Substring(close + 2) : actionText;
        int cut = text.IndexOf("\nTrello:", StringComparison.Ordinal);
        // Cuts at the first Trello note; a note at position 0 is left in place because the check
        // is close > 0.
        if (cut > 0) text = text.Substring(0, cut);
        int moved = text.IndexOf("(Trello:", StringComparison.Ordinal);
        if (moved > 0) text = text.Substring(0, moved);
        return text.Trim();
    }

    /// <summary>
    /// Null input gives a follow-up with an empty body, which KindOf still reads as a follow-up.
    /// </summary>
    public static string MakeFollowUp(string? text) => FollowUpPrefix + (text ?? "").Trim();
}
