using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Chat;

/// <summary>
/// Plain-text rendering and helpers for chat recorded inside games.
/// </summary>
public static class GameChatText
{
    /// <summary>Lines kept per game at most; the rest are dropped.</summary>
    public const int MaxLinesPerGame = 2000;

    public const string Heading = "In-game chat (times in UTC)";

    /// <summary>Which game's chat panels a line is shown in.</summary>
    public const string DialectBfme1 = "bfme1";
    public const string DialectBfme2 = "bfme2";

    /// <summary>
    /// How a sender appears: their name when known, otherwise their slot number.
    /// </summary>
    public static string SenderLabel(GameChatLine line)
    {
        if (!string.IsNullOrEmpty(line.SenderName))
        {
            return line.SenderName;
        }
        // Slot is zero-based, so slot 0 reads as "Player in slot 1".
        return "Player in slot " + (line.Slot + 1);
    }

    /// <summary>
    /// Which audience the line was said to: 'to all' or 'to allies'.
    /// </summary>
    public static string AudienceLabel(GameChatLine line)
    {
        return line.ToAllies ? "to allies" : "to all";
    }

    /// <summary>
    /// A per-peer key: an HMAC of the address, usable to group entries from one peer but never
    /// the address itself. Empty for an address there is nothing to say about.
    /// </summary>
    public static string IpKey(string secret, string ip)
    {
        // No secret or no address yields an empty key, and empty keys must not be grouped as one
        // peer.
        if (string.IsNullOrEmpty(secret) || string.IsNullOrEmpty(ip))
        {
            return "";
        }
        var a = ip.Trim();
        if (a.StartsWith("::ffff:", StringComparison.OrdinalIgnoreCase))
        {
            a = a.Substring(7);
        }
        if (a.Length == 0 || a == "0.0.0.0")
        {
            return "";
        }
        using var h = new HMACSHA256(Encoding.UTF8.GetBytes(secret));
        // The fixed prefix separates these MACs from any other HMAC made with the same secret.
        var mac = h.ComputeHash(Encoding.UTF8.GetBytes("bfme-game-chat-ip:" + a));
        var sb = new StringBuilder(32);
        // Only the first 16 of the 32 MAC bytes are used, giving 32 hex characters.
        for (int i = 0; i < 16; i++)
        {
            sb.Append(mac[i].ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>
    /// The display name conformed to the game's name length: 12 characters for BFME1,
    /// 10 for anything else.
    /// </summary>
    public static string InGameName(string displayName, string game)
    {
        // Only the exact game "BFME1", ignoring case, gets 12; every other value, null included,
        // gets 10.
        var cap = string.Equals(game, "BFME1", StringComparison.OrdinalIgnoreCase)
            ? 12
            : 10;
        return DisplayNameRules.ConformForGame(displayName ?? "", cap);
    }

    /// <summary>
    /// The single displayed title for one game: the mode name, with the game's name in quotes
    /// if it has one, then the game, arena, map and the moment played.
    /// </summary>
    public static string Title(GameChatContext c, long atMs)
    {
        var mode = c.Mode switch
        {
            "freeplay" => "Freeplay room",
            "clan_war" => "Clan war",
            "tournament" => "Tournament game",
            "custom_map" => "Custom map",
            "coop" => "Co-op",
            "quickmatch" => "Quick match",
            _ => "Game",
        };
        var parts = new List<string>();
        // A name is quoted after the mode, e.g. "Clan war 'Finals'"; an unknown mode reads as
        // "Game".
        parts.Add(string.IsNullOrEmpty(c.Name) ? mode : mode + " '" + c.Name + "'");
        if (!string.IsNullOrEmpty(c.Game))
        {
            parts.Add(c.Game);
        }
        if (!string.IsNullOrEmpty(c.ArenaName))
        {
            parts.Add(c.ArenaName);
        }
        if (!string.IsNullOrEmpty(c.MapName))
        {
            parts.Add(c.MapName);
        }
        // A zero or negative start time leaves the moment out.
        if (atMs > 0)
        {
            parts.Add(DateTimeOffset.FromUnixTimeMilliseconds(atMs).UtcDateTime.ToString("d MMM HH:mm") + " UTC");
        }
        return string.Join(" · ", parts);
    }

    /// <summary>
    /// All games as plain text: a '-- Title --' line per game with its players under it, then
    /// each line as '{time} {sender} ({audience}): {body}'. Times are UTC.
    /// </summary>
    public static string PlainText(IReadOnlyList<GameChatLog> logs)
    {
        var sb = new System.Text.StringBuilder();
        sb.Append(Heading);
        if (logs == null)
        {
            return sb.ToString();
        }
        foreach (var log in logs)
        {
            var c = log.Context;
            // A log without a mode gets no title line; several of them are told apart by close time.
            if (!string.IsNullOrEmpty(c.Mode))
            {
                sb.Append("\n-- ");
                sb.Append(Title(c, log.StartedAtMs));
                sb.Append(" --");
                if (c.Players != null && c.Players.Count > 0)
                {
                    sb.Append("\nPlayers: ");
                    // A player with no name is shown as a deleted account.
                    sb.Append(string.Join(", ", c.Players.ConvertAll(p => string.IsNullOrEmpty(p.Name) ? "(deleted account)" : p.Name)));
                }
            }
            else if (logs.Count > 1)
            {
                // Only when several logs are shown; a lone log without a mode gets no separator at
                // all.
                sb.Append("\n-- game closed at ");
                sb.Append(DateTimeOffset.FromUnixTimeMilliseconds(log.EndedAtMs).UtcDateTime.ToString("yyyy-MM-dd HH:mm"));
                sb.Append(" UTC --");
            }
            if (log.Lines != null)
            {
                foreach (var line in log.Lines)
                {
                    string body = (line.Body ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
                    sb.Append('\n');
                    sb.Append(DateTimeOffset.FromUnixTimeMilliseconds(line.AtMs).UtcDateTime.ToString("HH:mm:ss"));
                    sb.Append(' ');
                    sb.Append(SenderLabel(line));
                    sb.Append(" (");
                    sb.Append(AudienceLabel(line));
                    sb.Append("): ");
                    sb.Append(body);
                }
                // The truncation note is printed only when lines exist, and it states the cap
                // rather than how many lines were said.
                if (log.Truncated)
                {
                    sb.Append("\n(recording stopped at ");
                    sb.Append(MaxLinesPerGame);
                    sb.Append(" lines)");
                }
            }
        }
        return sb.ToString();
    }

    /// <summary>Total lines across every game.</summary>
    public static int LineCount(IReadOnlyList<GameChatLog> logs)
    {
        int n = 0;
        if (logs == null)
        {
            return 0;
        }
        foreach (var log in logs)
        {
            // Logs with null Lines add nothing.
            n += log.Lines?.Count ?? 0;
        }
        return n;
    }

    /// <summary>Which dialect a game speaks: "BFME1" is bfme1, "BFME2" and "RotWK" are bfme2,
    /// anything else has none.</summary>
    public static string DialectFor(string game)
    {
        if (string.Equals(game, "BFME1", StringComparison.OrdinalIgnoreCase))
        {
            return DialectBfme1;
        }
        if (string.Equals(game, "BFME2", StringComparison.OrdinalIgnoreCase)
            || string.Equals(game, "RotWK", StringComparison.OrdinalIgnoreCase))
        {
            return DialectBfme2;
        }
        return "";
    }

    /// <summary>
    /// Whether a line's comma-separated dialects include the given one. A line with no recorded
    /// dialects counts as BFME1.
    /// </summary>
    public static bool AcceptedBy(string lineDialects, string dialect)
    {
        // Lines stored before dialects were recorded are treated as BFME1 only.
        if (string.IsNullOrEmpty(lineDialects))
        {
            return dialect == DialectBfme1;
        }
        // The split keeps spaces, so "bfme1, bfme2" does not accept "bfme2".
        foreach (var d in lineDialects.Split(','))
        {
            if (d == dialect)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether a replay id names a recorded game file (".rep" or ".BfME2Replay").
    /// </summary>
    public static bool IsRecordedFor(string replayId)
    {
        var r = replayId ?? "";
        return r.EndsWith(".rep", StringComparison.OrdinalIgnoreCase)
            || r.EndsWith(".BfME2Replay", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A replay id with its extension stripped.
    /// </summary>
    public static string SessionOf(string replayId)
    {
        var r = replayId ?? "";
        int dot = r.LastIndexOf('.');
        // A leading dot (dot at 0) keeps the whole id; "abc.rep" becomes "abc".
        return dot > 0 ? r.Substring(0, dot) : r;
    }
}
