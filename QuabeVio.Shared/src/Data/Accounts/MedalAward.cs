using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts
{
    public class MedalAward
    {
        // The emblem awarded, matching SpecialBadgeKinds.SeasonByPlace /
        // TournamentByPlace / ClanWarByPlace.
        public string Badge { get; set; } = "";

        public int Place { get; set; }
        public bool IsTournament { get; set; }

        // "season" (Quickmatch), "tournament", or "clanwar". The explicit field wins;
        // the legacy IsTournament flag is only a fallback for records written before
        // it existed. Check Track, never IsTournament == false for "season", so a
        // clan-war medal is not mistaken for a Quickmatch one.
        public string Track { get; set; } = "";

        public string EffectiveTrack()
        {
            if (!string.IsNullOrEmpty(Track)) return Track;
            // A blank Track falls back to the flag, so the result is never blank.
            return IsTournament ? "tournament" : "season";
        }

        // Where this medal came from. A record written before any of these existed has
        // none of them, so it falls back to the old title-based line.
        public string Title { get; set; } = "";
        public string SourceId { get; set; } = "";
        public string Game { get; set; } = "";
        public string Patch { get; set; } = "";
        public long AwardedAtMs { get; set; }

        // The award date of a Quickmatch medal. Blank for a tournament or clan-war medal
        // and for a record without a date.
        public string SeasonLabel()
        {
            // This tests the raw Track, not EffectiveTrack: a tournament flag or a "clanwar" track
            // gives a blank label.
            if (IsTournament || AwardedAtMs <= 0 || Track == "clanwar") return "";
            // This converts to the machine's local time, so the same medal can show a different
            // day in different time zones.
            return DateTimeOffset.FromUnixTimeMilliseconds(AwardedAtMs).LocalDateTime.ToString("yyyy-MM-dd");
        }

        // Built from the same fields wherever a medal is shown, so the name card and My
        // Medals can never disagree about what one of them says.
        public string DescribeSource()
        {
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(Title))
                foreach (string piece in Title.Split(new[] { " · " }, StringSplitOptions.None))
                {
                    string p = piece.Trim();
                    if (p.Length > 0) parts.Add(p);
                }

            Append(parts, SeasonLabel());
            Append(parts, Game);
            Append(parts, Patch);
            return string.Join(" · ", parts);
        }

        // A part that reads the same as an earlier one is dropped. A part that is an earlier
        // one with a " (...)" tail replaces it, and a part that an earlier one already extends
        // that way is dropped.
        private static void Append(List<string> parts, string part)
        {
            if (string.IsNullOrEmpty(part)) return;

            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i] == part) return;
                // For example, with "Patch 1.09" already in place, "Patch 1.09 (beta)" replaces it
                // in the same position.
                if (part.StartsWith(parts[i]) && part.Substring(parts[i].Length).StartsWith(" (")) { parts[i] = part; return; }
                // For example, with "Patch 1.09 (beta)" already in place, a plain "Patch 1.09"
                // adds nothing.
                if (parts[i].StartsWith(part) && parts[i].Substring(part.Length).StartsWith(" (")) return;
            }

            parts.Add(part);
        }
    }
}
