using System;
using System.Collections.Generic;
using System.Text;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Chat;

/// <summary>One page of a paginated chat search.</summary>
public class ChatSearchResult
{
    /// <summary>
    /// Never null on a fresh instance, so an empty page serialises as an empty list.
    /// </summary>
    public List<ChatArchiveRow> Rows { get; set; } = new List<ChatArchiveRow>();
    /// <summary>Rows in the whole result set, possibly capped.</summary>
    public int TotalMatched { get; set; }
    /// <summary>True when <see cref="TotalMatched"/> hit the cap, so the real number is higher.</summary>
    public bool TotalIsCapped { get; set; }
    /// <summary>Zero-based.</summary>
    public int Page { get; set; }
    /// <summary>
    /// With zero-based Page, the first row of page 2 at PageSize 50 is row 100 of the result set.
    /// </summary>
    public int PageSize { get; set; }
}

/// <summary>
/// Plain-text rendering of report evidence; every line is forced onto one line so one chat line
/// stays one text line.
/// </summary>
public static class ChatEvidenceText
{
    /// <summary>How a chat surface reads in a report's evidence.</summary>
    public static string SurfaceLabel(string surface)
    {
        // An unmatched or null surface reads as "an unknown place" rather than failing.
        return surface switch
        {
            ChatSurfaces.Arena => "arena chat",
            ChatSurfaces.Party => "party chat",
            ChatSurfaces.FreeplayRoom => "a game room",
            ChatSurfaces.DirectMessage => "a private message",
            ChatSurfaces.Clan => "clan chat",
            ChatSurfaces.Tournament => "tournament chat",
            ChatSurfaces.ReplayComment => "a replay comment",
            ChatSurfaces.NewsComment => "a news comment",
            ChatSurfaces.InGame => "a game",
            _ => "an unknown place",
        };
    }

    /// <summary>
    /// The evidence block as plain text, times in UTC.
    /// </summary>
    public static string PlainText(IReadOnlyList<ChatEvidenceLine> lines)
    {
        var sb = new StringBuilder();
        sb.Append("Chat around the incident (times in UTC)");
        // A null list still yields the heading, so the block is never empty.
        if (lines == null)
        {
            return sb.ToString();
        }
        foreach (var l in lines)
        {
            // Only the exact roles "reported" and "reporter" are shown; any other role adds
            // nothing before the surface label.
            string role = l.Role == "reported" ? "reported, " : l.Role == "reporter" ? "reporter, " : "";
            // CRLF is replaced first so it turns into one space, not two.
            string body = (l.Body ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            sb.Append('\n');
            // AtMs is Unix milliseconds; 0 prints as 00:00:00.
            sb.Append(DateTimeOffset.FromUnixTimeMilliseconds(l.AtMs).UtcDateTime.ToString("HH:mm:ss"));
            sb.Append(' ');
            sb.Append(string.IsNullOrEmpty(l.SenderName) ? "(unknown)" : l.SenderName);
            sb.Append(" (");
            sb.Append(role);
            sb.Append(SurfaceLabel(l.Surface));
            sb.Append("): ");
            sb.Append(body);
        }
        return sb.ToString();
    }
}
