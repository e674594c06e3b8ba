using System;
using System.Linq;

namespace QuabeVio.Shared.Data.Replays
{
    // One game of a clan war series, carried on the replay.
    //
    // SeriesId and GameIndex tie a replay to its series. TagA and TagB are the clans' tags at the time of the
    // game; either may be empty.
    //
    // Ratings is an optional ";"-joined list of `uuid:rating_before:delta` entries, one per player.
    // The whole value is written as `seriesId|gameIndex|tagA|tagB[|ratings]`.
    public readonly struct ClanWarGameRef
    {
        public readonly string SeriesId;
        public readonly int GameIndex;
        public readonly string TagA;
        public readonly string TagB;
        readonly string _ratings;

        ClanWarGameRef(string seriesId, int gameIndex, string tagA, string tagB, string ratings)
        {
            SeriesId = seriesId;
            GameIndex = gameIndex;
            TagA = tagA;
            TagB = tagB;
            // Null ratings become "" so HasRatings and RatingFor never see null.
            _ratings = ratings ?? "";
        }

        // The number a reader means by a game; GameIndex is zero based.
        public int GameNumber => GameIndex + 1;

        public bool HasRatings => !string.IsNullOrEmpty(_ratings);

        // The delta a player's clan was credited or debited for this game, 0 when the player is unknown or there
        // are no ratings at all.
        public int DeltaFor(string uuid)
        {
            return RatingFor(uuid).delta;
        }

        // What a player's clan rated before this game and what it gained or lost, 0/0 when unknown.
        public (int ratingBefore, int delta) RatingFor(string uuid)
        {
            if (string.IsNullOrEmpty(_ratings) || string.IsNullOrEmpty(uuid))
                return (0, 0);
            foreach (var entry in _ratings.Split(';'))
            {
                var parts = entry.Split(':');
                // Malformed entries are skipped rather than failing the whole lookup; the first
                // well formed match wins.
                if (parts.Length != 3) continue;
                if (parts[0] != uuid) continue;
                if (!int.TryParse(parts[1], out var before) || !int.TryParse(parts[2], out var d)) continue;
                return (before, d);
            }
            return (0, 0);
        }

        // The ratings part is left out when there are none, so such a value reads back as a game with nothing recorded.
        public static string Format(string seriesId, int gameIndex, string tagA, string tagB, string ratings = "")
        {
            // "|" is removed from the tags and ratings so the part count stays at four or five.
            // The series id is written as is, so a "|" in it makes the value unreadable.
            return seriesId + '|' + gameIndex + '|' + (tagA ?? "").Replace("|", "") + '|' + (tagB ?? "").Replace("|", "")
                + (string.IsNullOrEmpty(ratings) ? "" : '|' + ratings.Replace("|", ""));
        }

        public static bool TryParse(string value, out ClanWarGameRef game)
        {
            game = default;
            if (string.IsNullOrEmpty(value)) return false;
            var parts = value.Split('|');
            // Only the four and five part forms are accepted.
            if ((parts.Length != 4 && parts.Length != 5))
                return false;
            // Empty tags are allowed, but an empty series id or a non numeric index rejects the
            // value.
            if (string.IsNullOrEmpty(parts[0]) || !int.TryParse(parts[1], out var gameIndex))
                return false;
            game = new ClanWarGameRef(parts[0], gameIndex, parts[2], parts[3], parts.Length == 5 ? parts[4] : "");
            return true;
        }
    }

    // The ladder's consequences for a series: where each clan sits now, what it gained or lost, and where the
    // players in it sit in the points standings, together with the series score and the weights used.
    //
    // Written as `sideA|sideB|players[|scoreA:scoreB:winner|clanWeight:playerWeight]`.
    public readonly struct ClanWarStandingRef
    {
        public readonly ClanSide A;
        public readonly ClanSide B;
        readonly string _players;

        // The series score, -1 when the record carries none.
        public readonly int ScoreA;
        public readonly int ScoreB;
        public readonly string Winner; //"" / "a" / "b"

        // The weights applied to the clan and player terms; 1.0 when the record carries none.
        public readonly double ClanWeight;
        public readonly double PlayerWeight;

        /// <summary>
        /// Winner is never null after construction, so this rests on both scores being 0 or more.
        /// </summary>
        public bool HasScore => Winner != null && ScoreA >= 0 && ScoreB >= 0;

        ClanWarStandingRef(ClanSide a, ClanSide b, string players, int scoreA, int scoreB, string winner,
            double clanWeight, double playerWeight)
        {
            A = a;
            B = b;
            _players = players ?? "";
            ScoreA = scoreA;
            ScoreB = scoreB;
            Winner = winner ?? "";
            ClanWeight = clanWeight;
            PlayerWeight = playerWeight;
        }

        // A player's points after this series and their rank by it, (-1, -1) when there is no line for them.
        // -1 rather than 0 because rank 0 is not a rank.
        public (int points, int rank) RankFor(string uuid)
        {
            if (string.IsNullOrEmpty(_players) || string.IsNullOrEmpty(uuid))
                return (-1, -1);
            foreach (var entry in _players.Split(';'))
            {
                var parts = entry.Split(':');
                // Entries need at least points and rank; the placement and side parts are
                // optional.
                if (parts.Length < 3) continue;
                if (parts[0] != uuid) continue;
                if (!int.TryParse(parts[1], out var pts) || !int.TryParse(parts[2], out var rank)) continue;
                return (pts, rank);
            }
            return (-1, -1);
        }

        // A player's placement value, read from the fourth part of their entry; 0 when the player has no such part.
        public int PlacementFor(string uuid)
        {
            if (string.IsNullOrEmpty(_players) || string.IsNullOrEmpty(uuid))
                return 0;
            foreach (var entry in _players.Split(';'))
            {
                var parts = entry.Split(':');
                if (parts.Length < 4) continue;
                if (parts[0] != uuid) continue;
                // The first matching entry with four parts decides; an unparsable placement moves
                // on to later entries.
                if (!int.TryParse(parts[3], out var placement)) continue;
                return placement;
            }
            return 0;
        }

        // The side a player was on, "a" or "b", read from the fifth part of their entry; "" when it is missing.
        public string SideFor(string uuid)
        {
            if (string.IsNullOrEmpty(_players) || string.IsNullOrEmpty(uuid))
                return "";
            foreach (var entry in _players.Split(';'))
            {
                var parts = entry.Split(':');
                if (parts.Length < 5) continue;
                if (parts[0] != uuid) continue;
                if (parts[4] == "a" || parts[4] == "b") return parts[4];
            }
            return "";
        }

        // Every player in the series with a positive placement.
        public System.Collections.Generic.List<string> PlacementUuids()
        {
            var standing = new System.Collections.Generic.List<string>();
            if (string.IsNullOrEmpty(_players))
                return standing;
            foreach (var entry in _players.Split(';'))
            {
                var parts = entry.Split(':');
                if (parts.Length < 4) continue;
                if (!int.TryParse(parts[3], out var placement)) continue;
                // Zero and negative placements are left out, as are entries without a placement
                // part.
                if (placement > 0) standing.Add(parts[0]);
            }
            return standing;
        }

        public static string Format(ClanSide a, ClanSide b,
            System.Collections.Generic.IEnumerable<(string uuid, int points, int rank, int placement, string side)> players,
            int scoreA = -1, int scoreB = -1, string winner = "",
            double clanWeight = 1, double playerWeight = 1)
        {
            string Side(ClanSide s) =>
                s.RatingBefore + ":" + s.Delta + ":" + s.RankBefore + ":" + s.RankAfter;
            // Invariant culture keeps "." as the decimal mark so TryParse reads it back; up to
            // three decimals, so 0.5 becomes "0.5".
            string W(double w) => w.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
            var hasScore = scoreA >= 0 && scoreB >= 0;
            //a player's side is written only when it is "a" or "b"; the score and the weights are written
            //together, and only when both scores are known
            return Side(a) + "|" + Side(b) + "|"
                + string.Join(";", players.Select(p => (p.uuid ?? "").Replace("|", "").Replace(";", "")
                    + ":" + p.points + ":" + p.rank + ":" + p.placement
                    + (p.side == "a" || p.side == "b" ? ":" + p.side : "")))
                + (hasScore ? "|" + scoreA + ":" + scoreB + ":" + (winner == "a" || winner == "b" ? winner : "") : "")
                + (hasScore ? "|" + W(clanWeight) + ":" + W(playerWeight) : "");
        }

        // What one clan moved to: its rating before and the change, and its rank before and after.
        // Ranks are -1 where they are not known.
        public readonly struct ClanSide
        {
            public readonly int RatingBefore;
            public readonly int Delta;
            public readonly int RankBefore;
            public readonly int RankAfter;

            public ClanSide(int ratingBefore, int delta, int rankBefore, int rankAfter)
            {
                RatingBefore = ratingBefore;
                Delta = delta;
                RankBefore = rankBefore;
                RankAfter = rankAfter;
            }

            public int RatingAfter => RatingBefore + Delta;
            public bool HasRanks => RankBefore >= 0 && RankAfter >= 0;
        }

        // The two sides and the players list are required; the score and the weights are optional.
        public static bool TryParse(string value, out ClanWarStandingRef standing)
        {
            standing = default;
            if (string.IsNullOrEmpty(value)) return false;
            var parts = value.Split('|');
            // Extra parts beyond five are ignored, unlike ClanWarGameRef.
            if (parts.Length < 3) return false;
            if (!TrySide(parts[0], out var a) || !TrySide(parts[1], out var b)) return false;
            //a score that does not parse is read as no score at all
            var scoreA = -1;
            var scoreB = -1;
            var winner = "";
            if (parts.Length >= 4)
            {
                var s = parts[3].Split(':');
                // A partly readable score leaves both at -1, but the winner is still read on its
                // own.
                if (s.Length >= 2 && int.TryParse(s[0], out var sa) && int.TryParse(s[1], out var sb)) { scoreA = sa; scoreB = sb; }
                if (s.Length >= 3) { if (s[2] == "a" || s[2] == "b") winner = s[2]; }
            }
            var clanWeight = 1.0;
            var playerWeight = 1.0;
            //the weights fall back to 1.0 when absent or unreadable
            if (parts.Length >= 5)
            {
                var w = parts[4].Split(':');
                if (w.Length >= 2 && double.TryParse(w[0], System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out var cw)
                    && double.TryParse(w[1], System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out var pw)) { clanWeight = cw; playerWeight = pw; }
            }
            standing = new ClanWarStandingRef(a, b, parts[2], scoreA, scoreB, winner, clanWeight, playerWeight);
            return true;
        }

        private static bool TrySide(string s, out ClanSide side)
        {
            side = default;
            var fields = s.Split(':');
            // All four numbers must parse; one bad side rejects the whole value.
            if (fields.Length < 4) return false;
            if (!int.TryParse(fields[0], out var before) || !int.TryParse(fields[1], out var delta)
                || !int.TryParse(fields[2], out var rankBefore) || !int.TryParse(fields[3], out var rankAfter)) return false;
            side = new ClanSide(before, delta, rankBefore, rankAfter);
            return true;
        }
    }

    // The explanatory lines shown for a clan war series: who placed, and which reduced weights were applied.
    public static class ClanWarWhy
    {
        public static System.Collections.Generic.List<string> Lines(ClanWarStandingRef s, System.Func<string, object, string> t, System.Func<string, string> nameOf)
        {
            var lines = new System.Collections.Generic.List<string>();
            var placed = s.PlacementUuids();
            if (placed.Count > 0)
            {
                //when any placed player cannot be named, only the count is shown
                var names = placed.Select(u => nameOf(u) ?? "").Where(n => n != "").ToList();
                lines.Add(names.Count == placed.Count
                    ? t("replays.cwWhyPlacement", new { names = string.Join(", ", names) })
                    : t("replays.cwWhyPlacementCount", new { count = placed.Count }));
            }
            //weights below 1 are stated as percentages
            if (s.PlayerWeight < 0.999)
                lines.Add(t("replays.cwWhyPlayerRepeat", new { pct = (int)Math.Round(s.PlayerWeight * 100) }));
            if (s.ClanWeight < 0.999)
                lines.Add(t("replays.cwWhyClanRepeat", new { pct = (int)Math.Round(s.ClanWeight * 100) }));
            return lines;
        }
    }
}
