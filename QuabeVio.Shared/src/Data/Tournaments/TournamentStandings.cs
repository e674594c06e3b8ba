namespace QuabeVio.Shared.Data.Tournaments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class TournamentStandings
    {
        /// <summary>A match's winner is decided iff it carries a winner side AND its status is done or forfeit.</summary>
        public static bool IsDecided(TournamentMatch m)
            => !string.IsNullOrEmpty(m.WinnerSide) && (m.Status == "done" || m.Status == "forfeit");

        /// <summary>One team's line in the standings.</summary>
        public class Row
        {
            public int Wins;
            public int Losses; // match-level decided sets lost
            public int Points; // 3 per win — the tier standings ordering metric
            public int GamesWon;
            public int GamesLost; // summed from per-match scores
            public int GameDiff => this.GamesWon - this.GamesLost;
            public string TeamId = "";
            public SortedDictionary<int, int> DeciderWins = new SortedDictionary<int, int>();
            public string AboveNextBy = ""; // the TieBreak that separates this row from the next one on equal points
        }

        /// <summary>Ranks every team named in <paramref name="tableMatches"/>. Group-decider matches are
        /// excluded from wins, losses, points and games but count towards <see cref="Row.DeciderWins"/>.
        /// Each decided match gives its winner 3 points. Teams on equal points are ordered by head-to-head
        /// wins among them, game difference, games won, decider wins, seed, creation time and finally id.
        /// <param name="tableMatches">the tier's included matches</param>
        /// <param name="seedOf">id -> seed number; 0 or less means unseeded (ranked after seeded teams)</param>
        /// <param name="createdOf">id -> createdAt; earlier breaks remaining ties first</param>
        /// <returns>Rows with <see cref="Row.AboveNextBy"/> set.</returns>
        /// </summary>
        public static List<Row> Rank(
            IEnumerable<TournamentMatch> tableMatches,
            Func<string, int> seedOf = null,
            Func<string, long> createdOf = null
        )
        {
            // The input is materialised once because it is enumerated several times.
            var tm = tableMatches.ToList();
            // Deciders still create rows from `tm`, so a team seen only in deciders ranks on 0
            // points.
            var included = tm.Where(m => !m.IsGroupDecider()).ToList();
            var rows = new Dictionary<string, Row>();

            // Every team named in a match gets a row.
            Row Row(string id)
            {
                if (!rows.TryGetValue(id, out var r))
                    rows[id] = r = new Row { TeamId = id };
                return r;
            }

            foreach (var m in tm)
            {
                if (!string.IsNullOrEmpty(m.SideA))
                    Row(m.SideA);
                if (!string.IsNullOrEmpty(m.SideB))
                    Row(m.SideB);
            }

            foreach (var m in included)
            {
                // A match missing a side adds nothing, even when it is decided.
                if (string.IsNullOrEmpty(m.SideA) || string.IsNullOrEmpty(m.SideB))
                    continue;
                var a = rows[m.SideA];
                var b = rows[m.SideB];
                var sa = m.ScoreA;
                var sb = m.ScoreB;
                // A decided match credits the winner with at least the games needed to take the best-of series.
                if (IsDecided(m))
                {
                    // Games needed to take the series, with BoX below 1 treated as 1. For example,
                    // BoX 3 gives 2, BoX 5 gives 3, and BoX 0 gives 1. Only the winner's score is
                    // raised, so a 0-0 forfeit in a best-of-3 counts as 2-0.
                    int need = Math.Max(1, m.BoX) / 2 + 1;
                    if (m.WinnerSide == m.SideA)
                        sa = Math.Max(sa, need);
                    else
                        sb = Math.Max(sb, need);
                }
                // Games are added for undecided matches too. Only points and wins need a decision.
                a.GamesWon += sa;
                a.GamesLost += sb;
                b.GamesWon += sb;
                b.GamesLost += sa;
                if (IsDecided(m))
                {
                    var (winner, loser) =
                        m.WinnerSide == m.SideA ? (a, b) : (b, a);
                    winner.Wins++;
                    winner.Points += 3;
                    loser.Losses++;
                }
            }

            // Group-decider wins count per decider round only.
            foreach (var m in tm.Where(x => x.IsGroupDecider() && IsDecided(x)))
            {
                if (rows.TryGetValue(m.WinnerSide, out var w))
                {
                    // Decider rounds are keyed by RoundIndex less 100, so RoundIndex 101 becomes
                    // key 1.
                    var r = m.RoundIndex - 100;
                    w.DeciderWins[r] = w.DeciderWins.TryGetValue(r, out var cnt) ? cnt + 1 : 1;
                    // The losing side registers a 0 under the same decider round.
                    var other = m.WinnerSide == m.SideA ? m.SideB : m.SideA;
                    // This never overwrites an existing count. A 0 entry compares the same as an
                    // absent round in CompareDeciders.
                    if (rows.TryGetValue(other, out var o) && !o.DeciderWins.ContainsKey(r))
                        o.DeciderWins[r] = 0;
                }
            }

            var ranked = new List<Row>();
            // Ascending seed, unseeded always last.
            int SeedKey(string id)
            {
                int s = seedOf?.Invoke(id) ?? 0;
                // Unseeded teams get int.MaxValue so they sort after every seeded team. With no
                // seedOf, all teams are unseeded.
                return s > 0 ? s : int.MaxValue;
            }
            // Without createdOf, every team ties here and falls through to the ordinal id.
            long SeedCreated(string id) => createdOf?.Invoke(id) ?? long.MaxValue;
            // Point groups come out in descending order, so equal-points rows stay contiguous.
            foreach (var pointGroup in rows.Values.GroupBy(r => r.Points).OrderByDescending(g => g.Key))
            {
                // Teams on equal points; head-to-head counts only decided non-decider matches between them.
                var group = pointGroup.ToList();
                if (group.Count == 1)
                {
                    ranked.Add(group[0]);
                    continue;
                }
                var ids = new HashSet<string>(group.Select(r => r.TeamId));
                // Head-to-head counts only wins against other members of this group.
                var h2h = group.ToDictionary(r => r.TeamId, _ => 0);
                foreach (var m in included)
                    if (IsDecided(m) && ids.Contains(m.SideA) && ids.Contains(m.SideB))
                        h2h[m.WinnerSide]++;
                group.Sort(
                    (x, y) =>
                    {
                        int c;
                        if ((c = h2h[y.TeamId].CompareTo(h2h[x.TeamId])) != 0)
                            return c; // more head-to-head wins
                        if ((c = y.GameDiff.CompareTo(x.GameDiff)) != 0)
                            return c; // better game difference
                        if ((c = y.GamesWon.CompareTo(x.GamesWon)) != 0)
                            return c; // more games won
                        if ((c = CompareDeciders(y, x)) != 0)
                            return c; // more decider wins
                        if ((c = SeedKey(x.TeamId).CompareTo(SeedKey(y.TeamId))) != 0)
                            return c;
                        if ((c = SeedCreated(x.TeamId).CompareTo(SeedCreated(y.TeamId))) != 0)
                            return c;
                        return string.CompareOrdinal(x.TeamId, y.TeamId); // fully deterministic
                    }
                );
                ranked.AddRange(group);
                // Record which criterion separated each pair of adjacent rows, in the comparer's order.
                for (int i = ranked.Count - group.Count; i < ranked.Count - 1; i++)
                {
                    var a = ranked[i];
                    var b = ranked[i + 1];
                    // The checks follow the comparer's order. Seed, creation time and id all
                    // report as Seed.
                    a.AboveNextBy =
                        h2h[a.TeamId] != h2h[b.TeamId]
                            ? TournamentStandings.TieBreak.HeadToHead
                        : a.GameDiff != b.GameDiff ? TournamentStandings.TieBreak.GameDiff
                        : a.GamesWon != b.GamesWon ? TournamentStandings.TieBreak.GamesWon
                        : CompareDeciders(a, b) != 0 ? TournamentStandings.TieBreak.Decider
                        : TournamentStandings.TieBreak.Seed;
                }
            }
            return ranked;
        }

        /// <summary>Team ids tied at the last qualifying spot (the contiguous run of rows separated only by
        /// seed around `cut`) — empty when the cut isn't such a tie.</summary>
        public static List<string> TiedAtCut(List<Row> ranked, int cut)
        {
            var ids = new List<string>();
            // `cut` is the number of qualifying rows, so ranked[cut - 1] is the last qualifier.
            // The result is empty when nobody or everybody qualifies, or when points or a stronger
            // criterion separate the last qualifier from the next row.
            if (cut <= 0 || cut >= ranked.Count || ranked[cut - 1].AboveNextBy != TournamentStandings.TieBreak.Seed)
                return ids;
            int first = cut - 1;
            while (first > 0 && ranked[first - 1].AboveNextBy == TournamentStandings.TieBreak.Seed) first--;
            int last = cut;
            while (last < ranked.Count - 1 && ranked[last].AboveNextBy == TournamentStandings.TieBreak.Seed) last++;
            for (int i = first; i <= last; i++) ids.Add(ranked[i].TeamId);
            return ids;
        }

        /// <summary>"" = not set,
        /// head_to_head = split by head-to-head wins,
        /// game_diff = split by game difference, games_won = split by more games won,
        /// decider = split by decider wins,
        /// seed = split by seed / createdAt / id.</summary>
        public static class TieBreak
        {
            public const string None = "";
            public const string HeadToHead = "head_to_head";
            public const string GameDiff = "game_diff";
            public const string GamesWon = "games_won";
            public const string Decider = "decider";
            public const string Seed = "seed";
        }

        /// <summary>Compares decider wins round by round, lowest round first.</summary>
        static int CompareDeciders(Row a, Row b)
        {
            // Lowest round first, and the first round that differs decides. A round missing on one
            // side counts as 0.
            foreach (var r in a.DeciderWins.Keys.Union(b.DeciderWins.Keys).OrderBy(x => x))
            {
                int av = a.DeciderWins.TryGetValue(r, out var ax) ? ax : 0;
                int bv = b.DeciderWins.TryGetValue(r, out var by) ? by : 0;
                if (av != bv)
                    return av.CompareTo(bv);
            }
            return 0;
        }
    }
}
