/*
 * Builds and scores rotating-partner tournaments, where each player partners every other player
 * exactly once. The field-size helpers feed Describe and Schedule. Schedule caches one layout per
 * size. It first tries a bounded backtracking search (Balanced) and otherwise falls back to a
 * round-robin pairing whose partner pairs are grouped into matches by cost (Spread). Side helpers
 * map team ids to sides A and B through SideA/SideB plus Partners, and SeriesGames and PointsFor
 * turn a decided series into points. Rank totals those points over non-final league matches into
 * sorted Row standings, and Finalists and FinalSides seat the top four for the final.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeVio.Shared.Data.Tournaments;

public static class TournamentRotationLayout
{
    public const int MinPlayers = 4;
    public const int MaxPlayers = 24;
    public const int MaxPoints = 9;
    public const int FinalPlayers = 4;

    /// <summary>
    /// Falls back to a fresh default settings object when the match settings or their Rotation part
    /// are null.
    /// </summary>
    public static TournamentRotationSettings Of(TournamentMatchSettings? s) => s?.Rotation ?? new();

    /// <summary>
    /// Lists every winning or losing score short of a clean sweep, e.g. need 3 and win gives "3-1 /
    /// 3-2", and a loss gives "1-3 / 2-3"; need of 1 or less yields an empty string.
    /// </summary>
    public static string DroppedScores(int need, bool win)
        => string.Join(" / ", Enumerable.Range(1, Math.Max(0, need - 1)).Select(k => win ? $"{need}-{k}" : $"{k}-{need}"));

    public static bool IsRotation(Tournament? t) => t?.Format == "rotation";

    /// <summary>
    /// Partner formats always seat two per side; otherwise TeamSize is used, clamped to at least 1.
    /// </summary>
    public static int PlayersPerSide(Tournament? t) => HasPartnerSides(t) ? 2 : Math.Max(1, t?.TeamSize ?? 1);

    public static bool HasPartnerSides(Tournament? t) => IsRotation(t) || TournamentSwiss.IsRotating(t);

    /// <summary>
    /// Only sizes with n mod 4 equal to 0 or 1 make n(n-1)/4, the number of partner-pair matches, a
    /// whole number, e.g. 8 and 9 fit but 6 and 7 do not.
    /// </summary>
    public static bool FieldFits(int n) => n >= MinPlayers && n <= MaxPlayers && (n % 4 == 0 || n % 4 == 1);

    /// <summary>
    /// With an odd field one player sits out each round, so n rounds are needed instead of n - 1.
    /// </summary>
    public static int Rounds(int n) => n % 2 == 0 ? n - 1 : n;

    public static int MatchesPerRound(int n) => n / 4;

    /// <summary>
    /// Each match uses two of the n(n-1)/2 partner pairs, e.g. 8 players give 14 matches, matching
    /// 7 rounds of 2.
    /// </summary>
    public static int Matches(int n) => n * (n - 1) / 4;

    public static int MatchesEach(int n) => n - 1;

    public static int SitOutPerRound(int n) => n % 2 == 0 ? 0 : 1;

    /// <summary>
    /// Returns 0 for a direction with no fitting size inside MinPlayers..MaxPlayers, e.g. 6 gives
    /// (5, 8) and 26 gives (24, 0).
    /// </summary>
    public static (int Below, int Above) NearestFits(int n)
    {
        int below = 0, above = 0;
        for (int x = Math.Min(n - 1, MaxPlayers); x >= MinPlayers; x--) if (FieldFits(x)) { below = x; break; }
        for (int x = Math.Max(n + 1, MinPlayers); x <= MaxPlayers; x++) if (FieldFits(x)) { above = x; break; }
        return (below, above);
    }

    /// <summary>
    /// Example: 9 players gives "9 players · 9 rounds · 18 matches · 8 each, one player sits out
    /// each round." plus the final sentence when s.Final is set.
    /// </summary>
    public static string Describe(int n, TournamentRotationSettings? s)
    {
        s ??= new();
        if (n < MinPlayers) return $"Needs at least {MinPlayers} players.";
        if (!FieldFits(n))
        {
            var (b, a) = NearestFits(n);
            // Prefers both neighbours, then the larger one alone, then the smaller one.
            string near = b > 0 && a > 0 ? $"{b} or {a}" : a > 0 ? a.ToString() : b.ToString();
            return $"{n} players cannot all partner each other once. Use {near} players.";
        }
        string sit = SitOutPerRound(n) == 1 ? ", one player sits out each round" : "";
        string end = s.Final && n >= MinPlayers ? ". Top 4 play the final: 1st + 4th vs 2nd + 3rd" : "";
        return $"{n} players · {Rounds(n)} rounds · {Matches(n)} matches · {MatchesEach(n)} each{sit}{end}.";
    }

    /// <summary>
    /// Holds one finished layout per field size, shared by all callers and guarded by locking on
    /// itself.
    /// </summary>
    static readonly Dictionary<int, List<List<int[]>>> _cache = new();

    /// <summary>
    /// Returns rounds of matches, each match as four player indices where the first two are
    /// partners against the last two; an unfitting n yields an empty list.
    /// </summary>
    public static List<List<int[]>> Schedule(int n)
    {
        if (!FieldFits(n)) return new();
        lock (_cache)
        {
            if (!_cache.TryGetValue(n, out var rounds))
                _cache[n] = rounds = Balanced(n, 3_000_000) ?? Spread(n);
            // Hands out fresh lists and cloned arrays so a caller editing its copy cannot alter
            // the cached layout.
            return rounds.Select(r => r.Select(m => (int[])m.Clone()).ToList()).ToList();
        }
    }

    /// <summary>
    /// Depth-first search that fills rounds match by match, never repeating a partner pair and
    /// letting any two players face each other at most twice.
    /// </summary>
    static List<List<int[]>>? Balanced(int n, long budget)
    {
        int rounds = Rounds(n);
        var partnered = new bool[n, n];
        var opp = new int[n, n];
        var res = new List<List<int[]>>();
        for (int r = 0; r < rounds; r++) res.Add(new());

        var inRound = new bool[n];
        long nodes = 0;

        // In odd fields player r sits out round r, the same player PairRounds leaves unpaired.
        bool Sits(int x, int r) => n % 2 == 1 && x == r;

        // Adds d to all four cross pairs in both directions, so opp stays symmetric and is undone
        // exactly with d = -1.
        void Opp(int p, int q, int u, int v, int d)
        {
            opp[p, u] += d; opp[u, p] += d; opp[p, v] += d; opp[v, p] += d;
            opp[q, u] += d; opp[u, q] += d; opp[q, v] += d; opp[v, q] += d;
        }

        bool Rec(int r)
        {
            bool Free(int x) => !inRound[x] && !Sits(x, r);
            // Every call counts against the budget; once it is exceeded, every frame unwinds with
            // false.
            if (++nodes > budget) return false;
            if (r == rounds) return true;

            // The lowest free player must be in the next match, which avoids exploring the same
            // round in several orders.
            int idle = -1;
            for (int x = 0; x < n; x++) if (!inRound[x] && !Sits(x, r)) { idle = x; break; }
            // No free player left means the round is full; inRound is cleared for the next round
            // and restored if that branch fails.
            if (idle < 0)
            {
                var saved = (bool[])inRound.Clone();
                Array.Clear(inRound, 0, n);
                if (Rec(r + 1)) return true;
                Array.Copy(saved, inRound, n);
                return false;
            }

            inRound[idle] = true;
            // B is the partner of idle and only pairs not yet partnered are tried.
            for (int B = idle + 1; B < n && nodes <= budget; B++)
            {
                if (!Free(B) || partnered[idle, B]) continue;
                inRound[B] = true; partnered[idle, B] = partnered[B, idle] = true;
                // C starts above idle rather than above B, since the opponents can have indices on
                // either side of B; D is kept above C so each opposing pair is tried once.
                for (int C = idle + 1; C < n && nodes <= budget; C++)
                {
                    if (!Free(C) || opp[idle, C] >= 2 || opp[B, C] >= 2) continue;
                    inRound[C] = true;
                    for (int D = C + 1; D < n && nodes <= budget; D++)
                    {
                        if (!Free(D) || partnered[C, D] || opp[idle, D] >= 2 || opp[B, D] >= 2) continue;
                        inRound[D] = true;
                        partnered[C, D] = partnered[D, C] = true;
                        Opp(idle, B, C, D, +1);
                        res[r].Add(new[] { idle, B, C, D });
                        // Recursing on the same round fills its next match; the undo steps below
                        // run only if that whole continuation fails.
                        if (Rec(r)) return true;
                        res[r].RemoveAt(res[r].Count - 1);
                        Opp(idle, B, C, D, -1);
                        inRound[D] = false;
                        partnered[C, D] = partnered[D, C] = false;
                    }
                    inRound[C] = false;
                }
                inRound[B] = false;
                partnered[idle, B] = partnered[B, idle] = false;
            }
            inRound[idle] = false;
            return false;
        }

        // Because each pair partners at most once and all rounds are full, a success uses every
        // partner pair exactly once.
        return Rec(0) ? res : null;
    }

    /// <summary>
    /// Takes each round's partner pairs from PairRounds and picks, per round, the grouping of pairs
    /// into matches that least piles up repeat opponents.
    /// </summary>
    static List<List<int[]>> Spread(int n)
    {
        var rounds = new List<List<int[]>>();

        int[,] opp = new int[n, n];
        void apply(List<(int A, int B)> p, List<(int M, int N)> g, int sign)
        {
            foreach (var (i, j) in g)
            {
                var (a, b) = p[i];
                var (c, d) = p[j];
                foreach (var x in new[] { a, b })
                    foreach (var y in new[] { c, d })
                    {
                        opp[x, y] += sign; opp[y, x] += sign;
                    }
            }
        }
        // For each opponent pair, adds (m^2 - (m-1)^2) with m = current meetings + 1, i.e. the
        // growth in the sum of squared meeting counts, e.g. a pair already met twice adds 5.
        long clash(List<(int A, int B)> p, List<(int M, int N)> g)
        {
            long sum = 0;
            foreach (var (i, j) in g)
            {
                var (a, b) = p[i];
                var (c, d) = p[j];
                foreach (var x in new[] { a, b })
                    foreach (var y in new[] { c, d })
                    {
                        long m = opp[x, y] + 1;
                        sum += m * m - (m - 1) * (m - 1);
                    }
            }
            return sum;
        }
        List<(int, int)> best(List<(int A, int B)> p)
        {
            List<(int, int)>? pick = null;
            long bestCost = long.MaxValue;
            foreach (var g in Groupings(p.Count))
            {
                long c = clash(p, g);
                // The strict comparison keeps the first grouping found among equal costs.
                if (c < bestCost) { bestCost = c; pick = g; }
            }
            return pick!;
        }

        var pairs = PairRounds(n);
        var games = new List<List<(int, int)>>(pairs.Count);
        for (int r = 0; r < pairs.Count; r++)
        {
            games.Add(best(pairs[r]));
            apply(pairs[r], games[r], +1);
        }

        // Each pass removes one round's counts, re-picks its best grouping against all other
        // rounds, and re-applies it; passes stop when nothing changed or after 12.
        for (int pass = 0; pass < 12; pass++)
        {
            bool moved = false;
            for (int r = 0; r < pairs.Count; r++)
            {
                apply(pairs[r], games[r], -1);
                var g = best(pairs[r]);
                if (!g.SequenceEqual(games[r])) moved = true;
                games[r] = g;
                apply(pairs[r], g, +1);
            }
            if (!moved) break;
        }

        for (int r = 0; r < pairs.Count; r++)
        {
            var list = new List<int[]>();
            foreach (var (gi, gj) in games[r])
            {
                var (p1, p2) = pairs[r][gi];
                var (q1, q2) = pairs[r][gj];
                list.Add(new[] { p1, p2, q1, q2 });
            }
            rounds.Add(list);
        }
        return rounds;
    }

    /// <summary>
    /// For each scheduled round, gives the lowest player index absent from every match, or -1 when
    /// everyone plays.
    /// </summary>
    public static List<int> SitOuts(int n)
    {
        var outs = new List<int>();
        foreach (var round in Schedule(n))
        {
            var playing = new HashSet<int>(round.SelectMany(m => m));
            int idle = -1;
            for (int x = 0; x < n; x++) if (!playing.Contains(x)) { idle = x; break; }
            outs.Add(idle);
        }
        return outs;
    }

    /// <summary>
    /// Circle method: each round is a perfect matching of partner pairs, and across all rounds
    /// every pair appears once.
    /// </summary>
    static List<List<(int A, int B)>> PairRounds(int n)
    {
        var rounds = new List<List<(int A, int B)>>();
        if (n % 2 == 1)
        {
            for (int r = 0; r < n; r++)
            {
                var g = new List<(int A, int B)>();
                // Odd n: round r pairs r+i with r-i modulo n, leaving player r unpaired, e.g. n =
                // 5, r = 0 gives (1,4) and (2,3).
                for (int i = 1; i <= (n - 1) / 2; i++) g.Add(((r + i) % n, (r - i + n) % n));
                rounds.Add(g);
            }
        }
        else
        {
            int m = n - 1;
            for (int r = 0; r < m; r++)
            {
                // Even n: player n-1 is fixed and partners r, while the rest rotate modulo n-1.
                var g = new List<(int A, int B)> { (r, m) };
                for (int i = 1; i <= (m - 1) / 2; i++) g.Add(((r + i) % m, (r - i + m) % m));
                rounds.Add(g);
            }
        }
        return rounds;
    }

    /// <summary>
    /// Lazily enumerates every way to split count items into unordered pairs, (count-1)!! of them,
    /// e.g. 12 pairs give 10395 groupings.
    /// </summary>
    static IEnumerable<List<(int, int)>> Groupings(int count)
    {
        var used = new bool[count];
        var cur = new List<(int, int)>();
        IEnumerable<List<(int, int)>> Walk()
        {
            // Always pairing the first unused item avoids yielding the same grouping twice.
            int first = Array.IndexOf(used, false);
            if (first < 0) { yield return new List<(int, int)>(cur); yield break; }
            used[first] = true;
            for (int j = first + 1; j < count; j++)
            {
                if (used[j]) continue;
                used[j] = true;
                cur.Add((first, j));
                foreach (var g in Walk()) yield return g;
                cur.RemoveAt(cur.Count - 1);
                used[j] = false;
            }
            used[first] = false;
        }
        return Walk();
    }

    /// <summary>
    /// Returns the side's main id followed by its partner id, skipping empty ones.
    /// </summary>
    public static List<string> SideTeamIds(TournamentMatch m, string side)
    {
        var ids = new List<string>();
        string side1 = side == "A" ? m.SideA : m.SideB;
        if (!string.IsNullOrEmpty(side1)) ids.Add(side1);
        string side2 = m.Partners == null ? "" :
                       side == "A" ? m.Partners.PartnerA : m.Partners.PartnerB;
        if (!string.IsNullOrEmpty(side2)) ids.Add(side2);
        return ids;
    }

    /// <summary>
    /// Returns "A" or "B" for a team on either the main or partner slot, side A checked first, and
    /// null for an empty id or a team not in the match.
    /// </summary>
    public static string SideOfTeam(TournamentMatch m, string teamId)
    {
        if (string.IsNullOrEmpty(teamId)) return null!;
        if (m.SideA == teamId || m.Partners?.PartnerA == teamId) return "A";
        if (m.SideB == teamId || m.Partners?.PartnerB == teamId) return "B";
        return null!;
    }

    public static bool PlaysIn(TournamentMatch m, string teamId) => SideOfTeam(m, teamId) != null;

    public static bool InMatch(TournamentMatch m, string teamId)
    {
        if (PlaysIn(m, teamId)) return true;
        // Free-for-all sides count as taking part even though they map to neither A nor B.
        return m.Ffa?.Sides != null && !string.IsNullOrEmpty(teamId) && m.Ffa.Sides.Contains(teamId);
    }

    /// <summary>
    /// Despite the tuple names, returns (side A games, side B games); for a decided match the
    /// winner's count is raised to at least the games needed, e.g. BoX 3 needs 2, and BoX 0 needs
    /// 1.
    /// </summary>
    public static (int Mine, int Opp) SeriesGames(TournamentMatch m)
    {
        int a = m.ScoreA, b = m.ScoreB;
        if (TournamentStandings.IsDecided(m))
        {
            int need = Math.Max(1, m.BoX) / 2 + 1;
            if (m.WinnerSide == m.SideA) a = Math.Max(a, need); else b = Math.Max(b, need);
        }
        return (a, b);
    }

    public static int PointsFor(TournamentMatch m, string side, TournamentRotationSettings? s)
    {
        s ??= new();
        if (!TournamentStandings.IsDecided(m)) return 0;
        var (aScore, bScore) = SeriesGames(m);
        bool won = (side == "A" ? m.SideA : m.SideB) == m.WinnerSide;
        // Here mine holds the opposing side's games and other holds this side's own games.
        int mine = side == "A" ? bScore : aScore;
        int other = side == "A" ? aScore : bScore;
        // A winner whose opponent took no games gets PointsCleanWin; a loser that took no games
        // gets PointsLoss, otherwise PointsCloseLoss, e.g. 2-1 gives PointsWin and
        // PointsCloseLoss.
        if (won) return mine == 0 ? s.PointsCleanWin : s.PointsWin;
        return other <= 0 ? s.PointsLoss : s.PointsCloseLoss;
    }

    /// <summary>
    /// One player's standing line built by Rank, counted per partner-match played.
    /// </summary>
    public class Row
    {
        public string TeamId = "";
        public int Played, Wins, Losses, Points;
        public int GamesWon, GamesLost;
        public int GameDiff => GamesWon - GamesLost;
        public List<int> Form = new();
        /// <summary>
        /// Holds the TieBreak value that put this row above the next one on equal points; stays
        /// empty otherwise and on the last row.
        /// </summary>
        public string AboveNextBy = "";
    }

    /// <summary>
    /// Team ids listed up front get zero rows even without matches; every player on either side of
    /// a non-final partner match gets a row even when undecided.
    /// </summary>
    public static List<Row> Rank(IEnumerable<TournamentMatch> matches, IEnumerable<string> teamIds,
        TournamentRotationSettings? s, Func<string, int>? seedOf = null, Func<string, long>? createdOf = null)
    {
        s ??= new();
        var rows = new Dictionary<string, Row>();
        Row row(string id) => rows.TryGetValue(id, out var r) ? r : rows[id] = new Row { TeamId = id };

        foreach (var t in teamIds ?? Enumerable.Empty<string>())
            if (!string.IsNullOrEmpty(t)) row(t);

        int seedOfId(string id)
        {
            int seed = seedOf?.Invoke(id) ?? 0;
            // Missing or non-positive seeds become int.MaxValue and sort after all real seeds.
            return seed > 0 ? seed : int.MaxValue;
        }
        long createdOfId(string id) => createdOf?.Invoke(id) ?? long.MaxValue;

        // Sorting by round and position keeps each row's Form in play order.
        foreach (var m in (matches ?? Enumerable.Empty<TournamentMatch>()).Where(m => m.Partners != null && !m.Partners.IsFinal)
                                 .OrderBy(m => m.RoundIndex).ThenBy(m => m.Position).ToList())
        {
            foreach (var side in new[] { "A", "B" })
                foreach (var id in SideTeamIds(m, side)) row(id);

            if (!TournamentStandings.IsDecided(m)) continue;
            var (mine, opp) = SeriesGames(m);
            foreach (var side in new[] { "A", "B" })
            {
                bool won = (side == "A" ? m.SideA : m.SideB) == m.WinnerSide;
                int pts = PointsFor(m, side, s);
                foreach (var id in SideTeamIds(m, side))
                {
                    var r = row(id);
                    r.Played++;
                    if (won) r.Wins++; else r.Losses++;
                    r.Points += pts;
                    // SeriesGames yields side A games first, so the A side counts mine as won and
                    // the B side counts opp as won.
                    r.GamesWon += side == "A" ? mine : opp;
                    r.GamesLost += side == "A" ? opp : mine;
                    r.Form.Add(pts);
                }
            }
        }

        var all = rows.Values.ToList();
        // Orders by points, wins, game difference and games won (all descending), then seed and
        // creation value (ascending), then ordinal id, so the order is total.
        all.Sort((x, y) =>
        {
            int c = y.Points.CompareTo(x.Points);                 if (c != 0) return c;
            c = y.Wins.CompareTo(x.Wins);                          if (c != 0) return c;
            c = y.GameDiff.CompareTo(x.GameDiff);                  if (c != 0) return c;
            c = y.GamesWon.CompareTo(x.GamesWon);                  if (c != 0) return c;
            c = seedOfId(x.TeamId).CompareTo(seedOfId(y.TeamId));  if (c != 0) return c;
            c = createdOfId(x.TeamId).CompareTo(createdOfId(y.TeamId));
                                                                    if (c != 0) return c;
            return string.CompareOrdinal(x.TeamId, y.TeamId);
        });
        // When points are equal, records the first criterion that separated the rows; seed is
        // recorded even when creation value or id decided it.
        for (int i = 0; i < all.Count - 1; i++)
        {
            var a = all[i];
            var b = all[i + 1];
            if (a.Points != b.Points) continue;
            a.AboveNextBy =
                a.Wins != b.Wins ? TournamentRotationLayout.TieBreak.Wins :
                a.GameDiff != b.GameDiff ? TournamentRotationLayout.TieBreak.GameDiff :
                a.GamesWon != b.GamesWon ? TournamentRotationLayout.TieBreak.GamesWon :
                TournamentRotationLayout.TieBreak.Seed;
        }
        return all;
    }

    public static class TieBreak
    {
        public const string None = "";
        public const string Wins = "wins";
        public const string GameDiff = "game_diff";
        public const string GamesWon = "games_won";
        public const string Seed = "seed";
    }

    /// <summary>
    /// Expects at least four ids in rank order; the first two results pair 1st with 4th and the
    /// last two pair 2nd with 3rd.
    /// </summary>
    public static (string Left, string Right, string ThirdLeft, string ThirdRight) FinalSides(IList<string> topFour)
        => (topFour[0], topFour[3], topFour[1], topFour[2]);

    public static List<string> Finalists(IList<string> rankedTeamIds, IList<string>? pick)
    {
        var ranks = rankedTeamIds ?? new List<string>();
        // A manual pick is taken only if it names exactly four distinct ids, all present in the
        // ranking; otherwise the top four ranked ids are used, fewer if fewer exist.
        if (pick != null && pick.Count == FinalPlayers && pick.Distinct().Count() == FinalPlayers
            && pick.All(ranks.Contains))
            return new List<string>(pick);
        return ranks.Take(FinalPlayers).ToList();
    }

    public static bool IsLeagueMatch(TournamentMatch m) => m.Bracket == "rotation" && m.Partners != null && !m.Partners.IsFinal;

    public static bool IsFinalMatch(TournamentMatch m) => m.Bracket == "rotation" && m.Partners != null && m.Partners.IsFinal;

    public static bool LeagueDecided(IEnumerable<TournamentMatch> matches)
    {
        var league = matches.Where(IsLeagueMatch).ToList();
        // An event with no league matches counts as not decided.
        return league.Count > 0 && league.All(TournamentStandings.IsDecided);
    }

    public static string RoundName(TournamentMatch m)
        => IsFinalMatch(m) ? "Final" : "Round " + (m.RoundIndex + 1);
}
