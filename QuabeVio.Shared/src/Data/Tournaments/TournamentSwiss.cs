namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>
/// A Swiss stage: its settings, the standings, the pairing of each next round,
/// forecasts for a field size and the record labels shown on matches.
/// </summary>
public static class TournamentSwiss
{
    /// <summary>Records: a team plays until it has enough wins to go through or enough losses to be out.</summary>
    public const string Esports = "esports";

    /// <summary>A fixed number of rounds, ranked by wins.</summary>
    public const string Classic = "classic";

    /// <summary>Nobody is cut to a playoff. The Swiss table decides the winner.</summary>
    public const string NoPlayoff = "none";

    /// <summary>
    /// Two tiers of players. Every round each player gets a new partner from the
    /// other tier and the two play as a side.
    /// </summary>
    public const string Rotating = "rotating";
    public const int Tier1 = 1;
    public const int Tier2 = 2;

    public const int MinTarget = 1;
    public const int MaxTarget = 5;

    /// <summary>The most rounds a classic Swiss can be set to.</summary>
    public const int MaxClassicRounds = 15;

    /// <summary>
    /// The stage's settings with every value brought into range, however they
    /// were saved.
    /// </summary>
    public static TournamentSwissSettings Normalise(TournamentSwissSettings? s)
    {
        s ??= new TournamentSwissSettings();
        var n = new TournamentSwissSettings
        {
            Style = s.Style == Classic ? Classic : Esports,
            WinsToAdvance = Math.Clamp(s.WinsToAdvance <= 0 ? 3 : s.WinsToAdvance, MinTarget, MaxTarget),
            LossesToEliminate = Math.Clamp(s.LossesToEliminate <= 0 ? 3 : s.LossesToEliminate, MinTarget, MaxTarget),
            DecisiveBoX = s.DecisiveBoX is 0 or 1 or 3 or 5 or 7 ? s.DecisiveBoX : 3,
            Playoff = s.Playoff == "double_elim" ? "double_elim" : s.Playoff == NoPlayoff ? NoPlayoff : "single_elim",
            ClassicRounds = Math.Clamp(s.ClassicRounds, 0, MaxClassicRounds),
            AlignedPlayoffRounds = Math.Clamp(s.AlignedPlayoffRounds, 0, 8),
            Partners = s.Partners == Rotating ? Rotating : "",
        };
        if (n.Partners == Rotating && n.Playoff == "double_elim")
        {
            // Bracketing two-player teams for another two rounds is not what anyone means by it.
            n.Playoff = "single_elim";
        }
        return n;
    }

    public static TournamentSwissSettings Settings(Tournament t)
    {
        return Normalise(t?.MatchSettings?.Swiss);
    }

    public static bool IsSwiss(Tournament t) => t != null && t.Format == "swiss";

    public static bool IsEsports(Tournament t) => IsSwiss(t) && Settings(t).Style == Esports;

    /// <summary>Rotating partners Swiss.</summary>
    public static bool IsRotating(Tournament t) => IsSwiss(t) && Settings(t).Partners == Rotating;

    /// <summary>1 or 2 if this team is in a tier at all, otherwise 0.</summary>
    public static int TierOf(Tournament t, string? teamId)
    {
        if (teamId is not null
            && t?.MatchSettings?.SwissTiers is not null
            && t.MatchSettings.SwissTiers.TryGetValue(teamId, out var tier)
            && (tier == Tier1 || tier == Tier2))
        {
            return tier;
        }
        return 0;
    }

    /// <summary>
    /// Why these tiers can't be paired, or null: too few players, players
    /// without a tier, or tiers of different sizes.
    /// </summary>
    public static string? TierProblem(IDictionary<string, int>? tiers, ICollection<string> field)
    {
        var t1 = 0;
        var t2 = 0;
        var none = 0;
        foreach (var id in field)
        {
            // A player missing from the tiers, or with a value other than 1 or 2, counts as having
            // no tier.
            var tv = tiers != null && tiers.TryGetValue(id, out var x) ? x : 0;
            if (tv == Tier1) { t1++; }
            else if (tv == Tier2) { t2++; }
            else { none++; }
        }
        // Too few players is reported before any tier problem.
        if (field.Count < 4)
        {
            return "A rotating partners Swiss needs at least 4 players.";
        }
        if (none > 0)
        {
            return none == 1 ? "1 player has no tier yet." : $"{none} players have no tier yet.";
        }
        if (t1 != t2)
        {
            return $"The tiers must be the same size: tier 1 has {t1}, tier 2 has {t2}.";
        }
        return null;
    }

    /// <summary>
    /// Whether this stage goes on to a playoff bracket. A classic Swiss never
    /// does, and the esports one can say no too.
    /// </summary>
    public static bool HasPlayoff(Tournament t) => IsEsports(t) && Settings(t).Playoff != NoPlayoff;

    /// <summary>The bracket the stage hands over to.</summary>
    public static string PlayoffFormat(Tournament t) =>
        Settings(t).Playoff == "double_elim" ? "double_elim" : "single_elim";

    /// <summary>
    /// The number of rounds a classic Swiss runs. The owner's number when they
    /// gave one, ceil(log2) of the teams when they didn't.
    /// </summary>
    public static int ClassicRoundCount(Tournament t, int teamCount) => ClassicRoundCount(Settings(t), teamCount);

    /// <summary>ClassicRoundCount, given the settings directly so the two can't drift apart.</summary>
    public static int ClassicRoundCount(TournamentSwissSettings s, int teamCount)
    {
        if (s.ClassicRounds <= 0)
        {
            // When no round count is given, this is ceil(log2) of the teams. For example, 9 teams
            // give ceil(3.17) = 4. Fewer than 2 teams are treated as 2, which gives 1 round.
            return Math.Max(1, (int)Math.Ceiling(Math.Log2(Math.Max(2, teamCount))));
        }
        return s.ClassicRounds;
    }

    /// <summary>The most rounds an esports Swiss can take for one team.</summary>
    public static int MaxRounds(TournamentSwissSettings s) => s.WinsToAdvance + s.LossesToEliminate - 1;

    /// <summary>True for a Swiss match with only one side filled.</summary>
    public static bool IsBye(TournamentMatch m) =>
        m.Bracket == "swiss" && (string.IsNullOrEmpty(m.SideA) != string.IsNullOrEmpty(m.SideB));

    // ---- Standings ----------------------------------------------------------------

    /// <summary>A team's line in the Swiss table.</summary>
    public class Row
    {
        public string TeamId = "";
        public int Wins;
        public int Losses;
        public int Byes;
        public int Buchholz;
        public int GamesWon;
        public int GamesLost;
        public string Status = "playing";
        public List<string> Opponents = new();
        public int GameDiff => GamesWon - GamesLost;
        public string Record => Wins + "-" + Losses;
    }

    /// <summary>Status words. Playing, qualified and eliminated are all that exist.</summary>
    public static class Status
    {
        public const string Playing = "playing";
        public const string Qualified = "qualified";
        public const string Eliminated = "eliminated";
    }

    internal static int StatusOrder(Row r) =>
        r.Status == Status.Qualified ? 0 : r.Status == Status.Playing ? 1 : 2;

    internal static int PairCount(Dictionary<string, int> d, string a, string b) =>
        d.TryGetValue(Key(a, b), out var c) ? c : 0;

    /// <summary>Every Swiss team in the stage, ranked best first. Does not mutate the stage.</summary>
    public static List<Row> Rank(
        Tournament t,
        IEnumerable<TournamentMatch> matches,
        Func<string, int>? seedOf = null,
        Func<string, long>? createdOf = null,
        ICollection<string>? droppedOut = null) =>
        Rank(Settings(t), matches, seedOf, createdOf, droppedOut);

    /// <summary>
    /// Every team that is out of the stage: no confirmed participant left and
    /// at least one withdrawn or removed. Pass this to Rank or PairNextRound to
    /// drop them going forward.
    /// </summary>
    public static HashSet<string> Dropouts(IEnumerable<TournamentParticipant>? parts)
    {
        var skip = new HashSet<string>(StringComparer.Ordinal);
        var byTeam = (parts ?? System.Linq.Enumerable.Empty<TournamentParticipant>())
            .Where(p => !string.IsNullOrEmpty(p.TeamId))
            .GroupBy(p => p.TeamId, StringComparer.Ordinal);
        foreach (var g in byTeam)
        {
            // Confirmed wins: this team is still on the roster.
            if (g.Any(p => p.Status == "confirmed"))
            {
                continue;
            }
            if (g.Any(p => p.Status == "withdrawn" || p.Status == "removed"))
            {
                skip.Add(g.Key);
            }
        }
        return skip;
    }

    /// <summary>
    /// The standings, sorted and with a status on every team. Only decided
    /// matches give wins and losses. A bye counts as a whole win. Buchholz is
    /// the sum of the opponents' wins minus losses.
    /// </summary>
    public static List<Row> Rank(
        TournamentSwissSettings s,
        IEnumerable<TournamentMatch> matches,
        Func<string, int>? seedOf = null,
        Func<string, long>? createdOf = null,
        ICollection<string>? droppedOut = null)
    {
        // Settings are normalised again because callers may pass them raw.
        s = Normalise(s);
        var esports = s.Style == Esports;
        var swiss = (matches ?? Enumerable.Empty<TournamentMatch>())
            .Where(m => m.Bracket == "swiss")
            .OrderBy(m => m.RoundIndex).ThenBy(m => m.Position)
            .ToList();

        var rows = new Dictionary<string, Row>(StringComparer.Ordinal);
        Row row(string id)
        {
            if (!rows.TryGetValue(id, out var r)) { rows[id] = r = new Row { TeamId = id }; }
            return r;
        }
        foreach (var m in swiss)
        {
            // Rows are made for every seated team first. Teams with only undecided matches still
            // appear, and Buchholz can see every opponent.
            foreach (var id in TournamentRotationLayout.SideTeamIds(m, "A")) { row(id); }
            foreach (var id in TournamentRotationLayout.SideTeamIds(m, "B")) { row(id); }
        }

        foreach (var m in swiss)
        {
            var teamsA = TournamentRotationLayout.SideTeamIds(m, "A").Select(row).ToList();
            var teamsB = TournamentRotationLayout.SideTeamIds(m, "B").Select(row).ToList();
            if (IsBye(m))
            {
                // A bye is a win for whoever sits on the filled side.
                foreach (var r in teamsA.Count > 0 ? teamsA : teamsB)
                {
                    r.Wins++;
                    r.Byes++;
                }
                continue;
            }
            // A match with both sides empty gives nothing to anyone.
            if (teamsA.Count == 0 || teamsB.Count == 0)
            {
                continue;
            }
            foreach (var r in teamsA) { r.Opponents.AddRange(teamsB.Select(y => y.TeamId)); }
            foreach (var r in teamsB) { r.Opponents.AddRange(teamsA.Select(x => x.TeamId)); }

            // The winner is credited at least the games the series needs, since
            // the score may not hold them all.
            var scoreA = m.ScoreA;
            var scoreB = m.ScoreB;
            var decided = TournamentStandings.IsDecided(m);
            if (decided)
            {
                // These are the games a series needs to be won. Bo3 needs 3 / 2 + 1 = 2, and Bo5
                // needs 3. A BoX of 0 is treated as 1, which needs 1 game.
                var needed = Math.Max(1, m.BoX) / 2 + 1;
                if (m.WinnerSide == m.SideA) { scoreA = Math.Max(scoreA, needed); }
                else { scoreB = Math.Max(scoreB, needed); }
            }
            // Games count even for matches still undecided, but wins and losses come only from
            // decided ones.
            foreach (var r in teamsA) { r.GamesWon += scoreA; r.GamesLost += scoreB; }
            foreach (var r in teamsB) { r.GamesWon += scoreB; r.GamesLost += scoreA; }
            if (decided)
            {
                var aWon = m.WinnerSide == m.SideA;
                foreach (var r in teamsA) { if (aWon) { r.Wins++; } else { r.Losses++; } }
                foreach (var r in teamsB) { if (aWon) { r.Losses++; } else { r.Wins++; } }
            }
        }

        foreach (var r in rows.Values)
        {
            // A team met twice is in Opponents twice and counts twice. An opponent with no row
            // adds 0.
            r.Buchholz = r.Opponents.Sum(o => rows.TryGetValue(o, out var other) ? other.Wins - other.Losses : 0);
        }

        foreach (var r in rows.Values)
        {
            // Reaching the wins target is checked before the losses target or a dropout. A team
            // that already qualified stays qualified even if it later withdraws.
            r.Status = !esports ? Status.Playing
                : r.Wins >= s.WinsToAdvance ? Status.Qualified
                : r.Losses >= s.LossesToEliminate ? Status.Eliminated
                : droppedOut != null && droppedOut.Contains(r.TeamId) ? Status.Eliminated
                : Status.Playing;
        }

        var ranked = rows.Values.ToList();
        ranked.Sort((x, y) =>
        {
            int c;
            if (esports)
            {
                c = StatusOrder(x).CompareTo(StatusOrder(y));
                if (c != 0) { return c; }
                // StatusOrder already matched, so x and y share a status here. Looking at x alone
                // picks the tie-break for both.
                if (x.Status == Status.Qualified)
                {
                    // Qualified teams with fewer losses rank higher.
                    c = x.Losses.CompareTo(y.Losses);
                    if (c != 0) { return c; }
                }
                else if (x.Status == Status.Eliminated)
                {
                    // Eliminated teams with more wins rank higher.
                    c = y.Wins.CompareTo(x.Wins);
                    if (c != 0) { return c; }
                }
                else
                {
                    c = (y.Wins - y.Losses).CompareTo(x.Wins - x.Losses);
                    if (c != 0) { return c; }
                    c = y.Wins.CompareTo(x.Wins);
                    if (c != 0) { return c; }
                }
            }
            else
            {
                c = y.Wins.CompareTo(x.Wins);
                if (c != 0) { return c; }
                c = x.Losses.CompareTo(y.Losses);
                if (c != 0) { return c; }
            }
            c = y.Buchholz.CompareTo(x.Buchholz);
            if (c != 0) { return c; }
            c = y.GameDiff.CompareTo(x.GameDiff);
            if (c != 0) { return c; }
            c = y.GamesWon.CompareTo(x.GamesWon);
            if (c != 0) { return c; }
            c = seedRank(x.TeamId).CompareTo(seedRank(y.TeamId));
            if (c != 0) { return c; }
            c = created(x.TeamId).CompareTo(created(y.TeamId));
            if (c != 0) { return c; }
            return string.CompareOrdinal(x.TeamId, y.TeamId);
        });
        return ranked;

        int seedRank(string id)
        {
            var v = seedOf?.Invoke(id) ?? 0;
            // Teams with no seed, or a seed of 0 or less, sort after every seeded team.
            return v > 0 ? v : int.MaxValue;
        }
        // Teams with no creation time sort last. The ordinal ID comparison below settles any tie
        // that remains.
        long created(string id) => createdOf?.Invoke(id) ?? long.MaxValue;
    }

    // ---- Pairing ------------------------------------------------------------------

    /// <summary>One round's pairs and bye, and for rotating partners each player's partner.</summary>
    public class Pairing
    {
        public List<(string SideA, string SideB)> Pairs = new();
        public string ByeTeamId = "";

        /// <summary>Rotating Swiss only. Each player's new partner is read back from here.</summary>
        public string Partner(string? id) => id is not null && PartnerOf.TryGetValue(id, out var p) ? p : "";
        public Dictionary<string, string> PartnerOf = new(StringComparer.Ordinal);

        /// <summary>Rotating Swiss only: players left without a partner this round.</summary>
        public List<string> SoloByes = new();
    }

    /// <summary>
    /// The next round from the standings: teams still playing, grouped by
    /// record, with no rematch where one can be avoided and the bye to the
    /// lowest team that has not had one.
    /// </summary>
    public static Pairing PairNextRound(
        TournamentSwissSettings s,
        List<Row> ranked,
        IEnumerable<TournamentMatch> matches,
        ICollection<string>? exclude = null)
    {
        s = Normalise(s);
        var esports = s.Style == Esports;
        var res = new Pairing();
        var field = ranked
            .Where(r => (exclude == null || !exclude.Contains(r.TeamId))
                && (!esports || r.Status == Status.Playing))
            .ToList();
        if (field.Count == 0)
        {
            return res;
        }

        var played = new HashSet<string>(StringComparer.Ordinal);
        var hadBye = new HashSet<string>(StringComparer.Ordinal);
        foreach (var m in matches ?? Enumerable.Empty<TournamentMatch>())
        {
            if (m.Bracket != "swiss")
            {
                continue;
            }
            if (IsBye(m))
            {
                // The team on the filled side is the one that had the bye.
                hadBye.Add(string.IsNullOrEmpty(m.SideA) ? m.SideB : m.SideA);
            }
            else if (!string.IsNullOrEmpty(m.SideA) && !string.IsNullOrEmpty(m.SideB))
            {
                played.Add(Key(m.SideA, m.SideB));
            }
        }

        var pools = field
            .GroupBy(r => esports ? (r.Wins - r.Losses) * 100 + r.Wins : r.Wins)
            .OrderByDescending(g => g.Key)
            .Select(g => g.ToList())
            .ToList();

        PairPools(pools, (a, b) => played.Contains(Key(a.TeamId, b.TeamId)), hadBye, res);
        return res;
    }

    private static void PairPools(
        List<List<Row>> pools,
        Func<Row, Row, bool> Met,
        HashSet<string> hadBye,
        Pairing res)
    {
        // Solved across the whole round rather than pool by pool.
        var whole = SolveRound(pools, Met, hadBye);
        if (whole != null)
        {
            foreach (var (a, b) in whole.Value.Pairs)
            {
                res.Pairs.Add((a.TeamId, b.TeamId));
            }
            if (whole.Value.Floater != null)
            {
                res.ByeTeamId = whole.Value.Floater.TeamId;
            }
            return;
        }

        // Pool by pool when the whole round can't be solved within budget.
        Row? floater = null;
        for (var p = 0; p < pools.Count; p++)
        {
            var g = pools[p];
            if (floater != null)
            {
                // If the floater has met everyone in this pool, it rematches the pool's top team.
                var opp = g.FirstOrDefault(r => !Met(floater, r)) ?? g[0];
                res.Pairs.Add((floater.TeamId, opp.TeamId));
                g.Remove(opp);
                floater = null;
            }
            if (g.Count % 2 == 1)
            {
                if (p == pools.Count - 1)
                {
                    // The bye goes to the lowest team that has not had one yet. If all have had
                    // one, the lowest team overall gets it.
                    var bye = g.Where(r => !hadBye.Contains(r.TeamId)).LastOrDefault() ?? g[g.Count - 1];
                    res.ByeTeamId = bye.TeamId;
                    g.Remove(bye);
                }
                else
                {
                    Row? f = null;
                    // The lowest team that still leaves the rest of the pool pairable without
                    // rematches goes down. Otherwise the last team goes down.
                    for (var k = g.Count - 1; k >= 0 && f == null; k--)
                    {
                        var rest = g.Where((_, j) => j != k).ToList();
                        if (MatchPool(rest, Met, false) != null) { f = g[k]; }
                    }
                    floater = f ?? g[g.Count - 1];
                    g.Remove(floater);
                }
            }
            // If no bracket free of rematches exists in the pool, rematches are allowed rather
            // than leaving teams unpaired.
            foreach (var (a, b) in MatchPool(g, Met, false) ?? MatchPool(g, Met, true)!)
            {
                res.Pairs.Add((a.TeamId, b.TeamId));
            }
        }
    }

    private static string Key(string a, string b) =>
        string.CompareOrdinal(a, b) >= 0 ? b + "|" + a : a + "|" + b;

    /// <summary>
    /// One bracket for the whole round with no rematch, or null if none is
    /// found. An odd pool sends one team down to the next pool; the last odd
    /// pool gives the bye.
    /// </summary>
    private static (List<(Row A, Row B)> Pairs, Row? Floater)? SolveRound(
        List<List<Row>> pools,
        Func<Row, Row, bool> met,
        HashSet<string> hadBye)
    {
        int budget = 400_000;
        (List<(Row A, Row B)> Pairs, Row? Floater)? Round(int i, Row? floater)
        {
            // The budget is shared across the whole search. When it runs out, null sends PairPools
            // to the pool-by-pool fallback.
            if (--budget < 0)
            {
                return null;
            }
            if (i == pools.Count)
            {
                if (floater != null)
                {
                    return null;
                }
                return (new List<(Row A, Row B)>(), null);
            }
            var pool = pools[i];
            // A floater may only face teams in this pool it has not met. If there are none, this
            // pool gives no options and the branch fails.
            var opps = floater != null
                ? pool.Where(r => !met(floater, r)).ToList<Row?>()
                : new List<Row?> { null };
            foreach (var opp in opps)
            {
                var rest = opp == null ? pool : pool.Where(r => r != opp).ToList();
                var pairOpp = opp != null ? new List<(Row A, Row B)> { (floater!, opp) } : new List<(Row A, Row B)>();
                if (rest.Count % 2 == 0)
                {
                    var inner = MatchPool(rest, met, false);
                    if (inner == null) { continue; }
                    var deeper = Round(i + 1, null);
                    if (deeper == null) { continue; }
                    return (pairOpp.Concat(inner).Concat(deeper.Value.Pairs).ToList(), deeper.Value.Floater);
                }
                if (i == pools.Count - 1)
                {
                    // The bye goes to the lowest team that has not had one, then to anyone.
                    foreach (var bye in rest.AsEnumerable().Reverse().Where(r => !hadBye.Contains(r.TeamId))
                        .Concat(rest.AsEnumerable().Reverse().Where(r => hadBye.Contains(r.TeamId))))
                    {
                        var inner = MatchPool(rest.Where(r => r != bye).ToList(), met, false);
                        if (inner != null)
                        {
                            return (pairOpp.Concat(inner).ToList(), bye);
                        }
                    }
                    continue;
                }
                // The floater is tried from the bottom of the pool upward, so the lowest team that
                // still leaves a clean bracket goes down.
                for (var k = rest.Count - 1; k >= 0; k--)
                {
                    var f = rest[k];
                    var inner = MatchPool(rest.Where((_, j) => j != k).ToList(), met, false);
                    if (inner == null) { continue; }
                    var deeper = Round(i + 1, f);
                    if (deeper != null)
                    {
                        return (pairOpp.Concat(inner).Concat(deeper.Value.Pairs).ToList(), deeper.Value.Floater);
                    }
                }
                if (budget < 0)
                {
                    return null;
                }
            }
            return null;
        }
        return Round(0, null);
    }

    /// <summary>
    /// An exact bracket of the pool, every team paired, or null when none
    /// exists. Rematches are skipped unless allowed.
    /// </summary>
    private static List<(Row A, Row B)>? MatchPool(List<Row> pool, Func<Row, Row, bool> met, bool allowRematch)
    {
        var budget = 200_000;
        List<(Row A, Row B)>? Solve(List<Row> rest)
        {
            if (rest.Count == 0)
            {
                return new List<(Row A, Row B)>();
            }
            if (rest.Count == 1)
            {
                return null;
            }
            var a = rest[0];
            // The first team is tried against the bottom of the pool first, so top meets bottom
            // when possible.
            for (var i = rest.Count - 1; i >= 1; i--)
            {
                var b = rest[i];
                if (!allowRematch && met(a, b))
                {
                    continue;
                }
                // The budget is counted only for pairs actually tried, so skipped rematches cost
                // nothing.
                if (--budget < 0)
                {
                    return null;
                }
                var next = new List<Row>(rest.Count - 2);
                for (var k = 1; k < rest.Count; k++)
                {
                    if (k != i) { next.Add(rest[k]); }
                }
                var sub = Solve(next);
                if (sub != null)
                {
                    sub.Insert(0, (a, b));
                    return sub;
                }
            }
            return null;
        }
        return Solve(pool);
    }

    // ---- Swap -----------------------------------------------------------------------

    /// <summary>
    /// The later Swiss matches that a changed result breaks. A round stands
    /// where every team in it keeps its record and status; from the first
    /// round that doesn't, the broken matches and every later round are
    /// returned. A partly broken round loses its bye too.
    /// </summary>
    public static List<TournamentMatch> LaterMatchesBrokenBy(
        TournamentSwissSettings s,
        IEnumerable<TournamentMatch> matches,
        TournamentMatch before,
        TournamentMatch after,
        ICollection<string>? droppedOut = null)
    {
        s = Normalise(s);
        var all = (matches ?? Enumerable.Empty<TournamentMatch>())
            .Where(m => m.Bracket == "swiss").ToList();
        var later = all
            .Where(m => m.RoundIndex > before.RoundIndex)
            .OrderBy(m => m.RoundIndex).ThenBy(m => m.Position)
            .ToList();
        if (later.Count == 0)
        {
            return later;
        }

        if (s.Partners == Rotating)
        {
            // In a rotating stage, partners depend on every record, so every later match is
            // returned.
            return later;
        }

        var was = all.Where(m => m.RoundIndex <= before.RoundIndex).ToList();
        // This is the history with the changed match swapped in by Id.
        var now = was.Where(m => m.Id != before.Id).Append(after).ToList();

        var held = new List<TournamentMatch>();
        foreach (var round in later.GroupBy(m => m.RoundIndex).OrderBy(g => g.Key))
        {
            if (held.Count > 0)
            {
                held.AddRange(round);
                continue;
            }
            // The ranking is rebuilt each round because both histories gain the rounds that stand.
            var wasRows = Rank(s, was, droppedOut: droppedOut).ToDictionary(r => r.TeamId, StringComparer.Ordinal);
            var nowRows = Rank(s, now, droppedOut: droppedOut).ToDictionary(r => r.TeamId, StringComparer.Ordinal);
            var stand = round.Where(m => TournamentRotationLayout.SideTeamIds(m, "A")
                    .Concat(TournamentRotationLayout.SideTeamIds(m, "B"))
                    .All(id => wasRows.TryGetValue(id, out var a) && nowRows.TryGetValue(id, out var b)
                        ? a.Wins == b.Wins && a.Losses == b.Losses && a.Status == b.Status
                        : wasRows.ContainsKey(id) == nowRows.ContainsKey(id)))
                .ToList();
            // When part of the round falls, its bye falls too, since the bye was given against the
            // old pairing.
            if (stand.Count < round.Count())
            {
                stand.RemoveAll(IsBye);
            }
            held.AddRange(round.Where(m => !stand.Contains(m)));
            was.AddRange(stand);
            now.AddRange(stand);
        }
        return held;
    }

    /// <summary>
    /// The teams from the table that are still playing and have no seat in
    /// this round's matches.
    /// </summary>
    public static List<string> UnseatedInRound(
        TournamentSwissSettings s,
        List<Row> tableBefore,
        IEnumerable<TournamentMatch> matches,
        int round,
        ICollection<string>? exclude = null)
    {
        s = Normalise(s);
        var esports = s.Style == Esports;
        var seated = new HashSet<string>(
            (matches ?? Enumerable.Empty<TournamentMatch>())
                .Where(m => m.Bracket == "swiss" && m.RoundIndex == round)
                .SelectMany(m => TournamentRotationLayout.SideTeamIds(m, "A")
                    .Concat(TournamentRotationLayout.SideTeamIds(m, "B"))),
            StringComparer.Ordinal);
        return tableBefore
            .Where(r => (!esports || r.Status == Status.Playing)
                && !seated.Contains(r.TeamId)
                && (exclude == null || !exclude.Contains(r.TeamId)))
            .Select(r => r.TeamId)
            .ToList();
    }

    /// <summary>
    /// Why two teams in the same Swiss round can't trade places, or null when
    /// they can. Both matches must be unstarted, hold the named team, be no
    /// bye, the two teams must share a record, and neither may already have
    /// played the opponent it would get.
    /// </summary>
    public static string? SwapProblem(
        TournamentSwissSettings s,
        IEnumerable<TournamentMatch> matches,
        TournamentMatch matchA,
        string? teamA,
        TournamentMatch matchB,
        string? teamB,
        ICollection<string>? droppedOut = null)
    {
        static bool In(TournamentMatch m, string? id) =>
            !string.IsNullOrEmpty(id) && (m.SideA == id || m.SideB == id);
        // A match counts as started once its status has moved on from open or ready, a game has
        // been scored, or a winner has been set.
        static bool Started(TournamentMatch m) =>
            (m.Status != "open" && m.Status != "ready")
            || m.ScoreA + m.ScoreB > 0
            || !string.IsNullOrEmpty(m.WinnerSide);

        s = Normalise(s);
        if (s.Partners == Rotating)
        {
            return "swap_rotating";
        }
        if (matchA == null || matchB == null || matchA.Bracket != "swiss" || matchB.Bracket != "swiss")
        {
            return "not_swiss";
        }
        if (matchA.Id == matchB.Id)
        {
            return "swap_same_match";
        }
        if (matchA.RoundIndex != matchB.RoundIndex)
        {
            return "swap_other_round";
        }
        if (IsBye(matchA) || IsBye(matchB))
        {
            return "swap_bye";
        }
        if (!In(matchA, teamA) || !In(matchB, teamB))
        {
            return "swap_not_in_match";
        }
        if (Started(matchA) || Started(matchB))
        {
            return "swap_started";
        }
        // Records from the earlier rounds only.
        var before = (matches ?? Enumerable.Empty<TournamentMatch>())
            .Where(m => m.Bracket == "swiss").ToList();
        var rows = Rank(s, before.Where(m => m.RoundIndex < matchA.RoundIndex), droppedOut: droppedOut)
            .ToDictionary(r => r.TeamId, StringComparer.Ordinal);
        string Record(string id) => rows.TryGetValue(id, out var r) ? r.Record : "0-0";
        // The In checks above ensure both IDs are non-empty here. A team with no row counts as
        // 0-0.
        if (Record(teamA!) != Record(teamB!))
        {
            return "swap_other_record";
        }
        var aOpp = matchA.SideA == teamA ? matchA.SideB : matchA.SideA;
        var bOpp = matchB.SideA == teamB ? matchB.SideB : matchB.SideA;
        var played = new HashSet<string>(
            before.Where(m => m.RoundIndex < matchA.RoundIndex && !IsBye(m)).Select(m => Key(m.SideA, m.SideB)),
            StringComparer.Ordinal);
        // The check has to hold for the arrangement after the swap.
        if (played.Contains(Key(teamA!, bOpp)) || played.Contains(Key(teamB!, aOpp)))
        {
            return "swap_rematch";
        }
        return null;
    }

    // ---- Rotating Swiss ------------------------------------------------------

    /// <summary>
    /// The next round of a rotating partners stage. Every player still in is
    /// given a partner from the other tier on the same record, avoiding repeat
    /// partners, and the new sides are then paired against each other.
    /// </summary>
    public static Pairing PairRotatingRound(
        TournamentSwissSettings s,
        List<Row> ranked,
        IEnumerable<TournamentMatch> matches,
        IDictionary<string, int>? tiers,
        ICollection<string>? exclude = null)
    {
        s = Normalise(s);
        var esports = s.Style == Esports;
        var res = new Pairing();
        int tier(string id) => tiers != null && tiers.TryGetValue(id, out var t) ? t : 0;
        var field = ranked
            .Where(r => (exclude == null || !exclude.Contains(r.TeamId))
                && (!esports || r.Status == Status.Playing)
                && tier(r.TeamId) != 0)
            .ToList();
        if (field.Count == 0)
        {
            return res;
        }
        var rankIdx = new Dictionary<string, int>(StringComparer.Ordinal);
        for (var i = 0; i < field.Count; i++)
        {
            rankIdx[field[i].TeamId] = i;
        }

        var partnered = new Dictionary<string, int>();
        var faced = new Dictionary<string, int>();
        var hadBye = new HashSet<string>(StringComparer.Ordinal);
        static void Bump(Dictionary<string, int> kv, string a, string b) =>
            kv[Key(a, b)] = kv.TryGetValue(Key(a, b), out var x) ? x + 1 : 1;
        foreach (var m in matches ?? Enumerable.Empty<TournamentMatch>())
        {
            if (m.Bracket != "swiss")
            {
                continue;
            }
            var a = TournamentRotationLayout.SideTeamIds(m, "A");
            var b = TournamentRotationLayout.SideTeamIds(m, "B");
            if (IsBye(m))
            {
                foreach (var id in a.Concat(b)) { hadBye.Add(id); }
            }
            // Partnerships count in byes too, so partners from a bye side are avoided later.
            if (a.Count == 2) { Bump(partnered, a[0], a[1]); }
            if (b.Count == 2) { Bump(partnered, b[0], b[1]); }
            if (a.Count != 0 && b.Count != 0)
            {
                foreach (var x in a) { foreach (var y in b) { Bump(faced, x, y); } }
            }
        }

        int partneredCount(Row a, Row b) => PairCount(partnered, a.TeamId, b.TeamId);
        int facedCount(Row a, Row b) => PairCount(faced, a.TeamId, b.TeamId);
        int recordKey(Row r) => esports ? (r.Wins - r.Losses) * 100 + r.Wins : r.Wins;
        int tierOnes(List<Row> g) => g.Count(r => tier(r.TeamId) == Tier1);

        var groups = field
            .GroupBy(recordKey)
            .OrderByDescending(g => g.Key)
            .Select(g => g.ToList())
            .ToList();
        // Every record holds as many tier 1 as tier 2 players, an even number
        // of each, so each record is planned on its own.
        if (groups.All(g => tierOnes(g) * 2 == g.Count && tierOnes(g) % 2 == 0))
        {
            foreach (var group in groups)
            {
                var h = group.Where(r => tier(r.TeamId) == Tier1).ToList();
                var l = group.Where(r => tier(r.TeamId) == Tier2).ToList();
                foreach (var (a, b) in PlanGroup(h, l, partneredCount, facedCount))
                {
                    var (a1, a2) = a;
                    var (b1, b2) = b;
                    res.PartnerOf[a1.TeamId] = a2.TeamId; res.PartnerOf[b1.TeamId] = b2.TeamId;
                    res.Pairs.Add((a1.TeamId, b1.TeamId));
                }
            }
            return res;
        }

        // Otherwise partners are made record by record, and whoever is left
        // over in a tier moves down to the next record.
        var pairs = new List<(Row A, Row B)>();
        var restA = new List<Row>();
        var restB = new List<Row>();
        foreach (var group in groups)
        {
            var allA = restA.Concat(group.Where(r => tier(r.TeamId) == Tier1)).ToList();
            var allB = restB.Concat(group.Where(r => tier(r.TeamId) == Tier2)).ToList();
            int y = Math.Min(allA.Count, allB.Count);
            // Only as many players as the smaller tier holds are partnered here. The rest carry
            // down and are partnered on the next record.
            restA = allA.Skip(y).ToList(); allA = allA.Take(y).ToList();
            restB = allB.Skip(y).ToList(); allB = allB.Take(y).ToList();
            pairs.AddRange(MatchPartners(allA, allB, partneredCount));
        }

        // Players still unmatched after the last record sit out this round with no partner.
        foreach (var s0 in restA.Concat(restB))
        {
            res.SoloByes.Add(s0.TeamId);
        }

        var matchRows = new List<Row>();
        foreach (var (a, b) in pairs)
        {
            res.PartnerOf[a.TeamId] = b.TeamId;
            // A side plays on the record of whichever partner ranks higher. A lower index in the
            // field means a higher rank.
            var rep = rankIdx[a.TeamId] <= rankIdx[b.TeamId] ? a : b;
            // A side is keyed by its tier 1 player. MatchPartners returns tier 1 first in each
            // pair.
            matchRows.Add(new Row { TeamId = a.TeamId, Wins = rep.Wins, Losses = rep.Losses, Buchholz = a.Buchholz + b.Buchholz });
        }
        var members = matchRows.ToDictionary(r => r.TeamId, r => new[] { r.TeamId, res.PartnerOf[r.TeamId] }, StringComparer.Ordinal);
        var order = matchRows.ToDictionary(r => r.TeamId,
            r => members[r.TeamId].Sum(x => rankIdx[x]), StringComparer.Ordinal);
        var hasBye = new HashSet<string>(
            matchRows.Where(r => members[r.TeamId].Any(hadBye.Contains))
                .Select(r => r.TeamId),
            StringComparer.Ordinal);

        // The sides are paired by record; two sides count as having met when
        // their players have faced each other at least twice.
        PairPools(
            matchRows
                .GroupBy(recordKey)
                .OrderByDescending(g => g.Key)
                .Select(g => g.OrderBy(r => order[r.TeamId]).ThenBy(r => r.TeamId, StringComparer.Ordinal).ToList())
                .ToList(),
            (x, y) => members[x.TeamId].Sum(p => members[y.TeamId].Sum(q => PairCount(faced, p, q))) >= 2,
            hasBye,
            res);
        return res;
    }

    /// <summary>
    /// Playoff teams for a rotating partners stage: the qualified tier 1 and
    /// tier 2 players, paired in Swiss rank order.
    /// </summary>
    public static List<(string A, string B)> RotatingPlayoffTeams(
        List<Row> ranked,
        IDictionary<string, int>? tiers)
    {
        int tier(string id) => tiers != null && tiers.TryGetValue(id, out var t) ? t : 0;
        var q = ranked.Where(r => r.Status == Status.Qualified).ToList();
        var one = q.Where(r => tier(r.TeamId) == Tier1).Select(r => r.TeamId).ToList();
        var two = q.Where(r => tier(r.TeamId) == Tier2).Select(r => r.TeamId).ToList();
        var teams = new List<(string, string)>();
        for (var i = 0; i < Math.Min(one.Count, two.Count); i++)
        {
            teams.Add((one[i], two[i]));
        }
        return teams;
    }

    // ---- Decisive series --------------------------------------------------------

    /// <summary>
    /// True when any of these players is one win from going through or one
    /// loss from being out. Esports style only.
    /// </summary>
    public static bool IsDecisiveForPlayers(TournamentSwissSettings s, IEnumerable<Row> players)
    {
        s = Normalise(s);
        if (s.Style != Esports)
        {
            return false;
        }
        return players.Any(r => r != null && (r.Wins == s.WinsToAdvance - 1 || r.Losses == s.LossesToEliminate - 1));
    }

    /// <summary>
    /// True when either side is one win from going through or one loss from
    /// being out. Esports style only.
    /// </summary>
    public static bool IsDecisive(TournamentSwissSettings s, Row? a, Row? b)
    {
        s = Normalise(s);
        if (s.Style != Esports || a == null || b == null)
        {
            return false;
        }
        return a.Wins == s.WinsToAdvance - 1
            || b.Wins == s.WinsToAdvance - 1
            || a.Losses == s.LossesToEliminate - 1
            || b.Losses == s.LossesToEliminate - 1;
    }

    /// <summary>
    /// Whether a Swiss match can send someone through or out, judged on the
    /// records before its round.
    /// </summary>
    public static bool IsDecisiveMatch(Tournament t, TournamentMatch m, IEnumerable<TournamentMatch> all)
    {
        if (m == null || m.Bracket != "swiss" || IsBye(m) || !IsEsports(t))
        {
            return false;
        }
        var s = Settings(t);
        var rows = Rank(s, all.Where(x => x.Bracket == "swiss" && x.RoundIndex < m.RoundIndex));
        var byId = rows.ToDictionary(r => r.TeamId, StringComparer.Ordinal);
        if (m.Partners != null)
        {
            return IsDecisiveForPlayers(
                s,
                TournamentRotationLayout.SideTeamIds(m, "A")
                    .Concat(TournamentRotationLayout.SideTeamIds(m, "B"))
                    .Select(id => byId.TryGetValue(id, out var r) ? r : new Row { TeamId = id }));
        }
        return IsDecisive(s, byId.TryGetValue(m.SideA, out var a) ? a : new Row { TeamId = m.SideA },
            byId.TryGetValue(m.SideB, out var b) ? b : new Row { TeamId = m.SideB });
    }

    /// <summary>
    /// The Bo X a Swiss match is played at: the decisive Bo X for a decisive
    /// esports match when one is set, otherwise the stage's.
    /// </summary>
    public static int BoXFor(TournamentSwissSettings s, int stageBoX, bool decisive)
    {
        s = Normalise(s);
        // A stage BoX of 0 or below is played as Bo1.
        var canonical = stageBoX > 0 ? stageBoX : 1;
        return decisive && s.Style == Esports && s.DecisiveBoX > 0
            ? s.DecisiveBoX
            : canonical;
    }

    // ---- Projection ---------------------------------------------------------------

    /// <summary>What a field this size does, for the advice line under the settings.</summary>
    public class Forecast
    {
        public int Teams;
        public int Rounds;
        public int Matches;
        public int Qualifiers;
        public int Eliminated;

        /// <summary>False when the counts are estimates that depend on results.</summary>
        public bool Exact = true;
    }

    /// <summary>
    /// A whole stage, round by round, for a field of this size: records are
    /// paired within themselves, an odd record sends one team down, and the
    /// run ends when nobody is left playing.
    /// </summary>
    public static Forecast Project(TournamentSwissSettings s, int teams)
    {
        s = Normalise(s);
        if (s.Partners == Rotating)
        {
            // The stage is forecast as half as many two-player sides. Partners is left unset so
            // this call takes the non-rotating path.
            var one = Project(new TournamentSwissSettings
            {
                Style = s.Style,
                WinsToAdvance = s.WinsToAdvance,
                LossesToEliminate = s.LossesToEliminate,
                DecisiveBoX = s.DecisiveBoX,
                Playoff = s.Playoff,
                ClassicRounds = s.ClassicRounds,
            }, teams / 2);
            return new Forecast
            {
                Teams = teams,
                Qualifiers = one.Qualifiers * 2,
                Eliminated = one.Eliminated * 2,
                Rounds = one.Rounds,
                Matches = one.Matches,
                Exact = one.Exact && teams % 4 == 0 || teams >= 16 && (teams & teams - 1) == 0,
            };
        }
        var f = new Forecast { Teams = teams };
        if (teams < 2)
        {
            return f;
        }
        if (s.Style != Esports)
        {
            f.Rounds = ClassicRoundCount(s, teams);
            // Each round plays teams / 2 matches. With an odd field, one team each round sits out
            // and adds no match.
            f.Matches = f.Rounds * (teams / 2);
            f.Exact = teams % 2 == 0;
            return f;
        }

        var win = s.WinsToAdvance;
        var loss = s.LossesToEliminate;
        // records[w, l]: teams currently on w wins and l losses.
        var records = new int[win + 1, loss + 1];
        records[0, 0] = teams;
        var first = true;
        do
        {
            // Best record first, the same order PairNextRound works in.
            var pools = new List<(int W, int L)>();
            for (var w = win - 1; w >= 0; w--)
            {
                for (var l = 0; l < loss; l++)
                {
                    if (records[w, l] > 0)
                    {
                        pools.Add((w, l));
                    }
                }
            }
            if (pools.Count == 0)
            {
                break;
            }
            // Pools are ordered by (wins − losses) × 100 + wins, the same key PairNextRound groups
            // by. For example, 2-1 gives 102 and 1-0 gives 101, so 2-1 comes first. Records with
            // the same difference are then split by wins. Wins never pass 5, so the ×100 term is
            // never outweighed by the wins term.
            pools = pools.OrderByDescending(p => (p.W - p.L) * 100 + p.W).ToList();

            var next = new int[win + 1, loss + 1];
            var pending = false;
            for (var i = 0; i < pools.Count; i++)
            {
                var (w, l) = pools[i];
                var n = records[w, l];
                if (pending)
                {
                    n--;
                    // The team sent down from the pool above is counted as beating one team here,
                    // so that team takes the loss.
                    next[w, Math.Min(loss, l + 1)]++;
                    f.Matches++;
                    pending = false;
                }
                if (n % 2 == 1)
                {
                    // Round one is odd only when the field is. Odd pools in later rounds depend on
                    // results, so the totals become estimates.
                    if (!first)
                    {
                        f.Exact = false;
                    }
                    n--;
                    if (i == pools.Count - 1)
                    {
                        // The odd team in the last pool takes the bye, which counts as a win.
                        next[Math.Min(win, w + 1), l]++;
                    }
                    else
                    {
                        // The odd team floats down and is counted as a win in advance. Its match
                        // is added when the next pool is reached.
                        next[Math.Min(win, w + 1), l]++;
                        pending = true;
                    }
                }
                var pairs = n / 2;
                f.Matches += pairs;
                next[Math.Min(win, w + 1), l] += pairs;
                next[w, Math.Min(loss, l + 1)] += pairs;
            }
            // An odd field gives a bye in round one, so the forecast depends on who takes it.
            if (first && teams % 2 == 1)
            {
                f.Exact = false;
            }
            first = false;
            f.Rounds++;

            for (var w = 0; w <= win; w++)
            {
                for (var l = 0; l <= loss; l++)
                {
                    if (w >= win)
                    {
                        f.Qualifiers += next[w, l];
                    }
                    else if (l >= loss)
                    {
                        f.Eliminated += next[w, l];
                    }
                }
            }
            for (var w = 0; w <= win; w++)
            {
                for (var l = 0; l <= loss; l++)
                {
                    // Teams that reached the wins or losses target are counted once above and then
                    // leave the table, so they are never paired again.
                    records[w, l] = w < win && l < loss ? next[w, l] : 0;
                }
            }
        }
        while (f.Rounds <= 50);
        return f;
    }

    public static string DescribeField(TournamentSwissSettings s, int teams, bool solo)
    {
        s = Normalise(s);
        var who = solo ? "players" : "teams";
        if (teams < 2)
        {
            return "";
        }
        var f = Project(s, teams);
        if (s.Partners == Rotating)
        {
            if (teams < 4)
            {
                return "A rotating partners Swiss needs at least 4 players.";
            }
            // An odd count cannot split into two tiers of the same size.
            var extra = teams % 2 != 1 ? "" : $" {teams} is odd, and the two tiers must be the same size.";
            var per = s.Style == Esports
                ? $"{Wins(s.WinsToAdvance)} to go through, {Losses(s.LossesToEliminate)} and you are out"
                : $"{f.Rounds} rounds";
            var decisiveD = s.DecisiveBoX > 0 && s.Style == Esports
                ? $" Matches that send someone through or out are Bo{s.DecisiveBoX}."
                : "";
            var playoffRot = s.Style == Esports && s.Playoff != NoPlayoff && f.Qualifiers >= 4
                ? $" {(f.Exact ? "" : "About ")}{f.Qualifiers} go through. Playoff teams are made by Swiss rank, best tier 1 with best tier 2, and the final's four players are drawn into new teams."
                : " The Swiss table decides the winner.";
            return $"{teams} players in two tiers of {teams / 2}. Every round each player gets a new partner from the other tier on the same record, 2v2: {per}.{playoffRot}{decisiveD}{extra}";
        }
        if (s.Style != Esports)
        {
            return $"{teams} {who} play {f.Rounds} {(f.Rounds == 1 ? "round" : "rounds")}, everyone every round. The final Swiss table decides the winner.";
        }
        var status = $"{teams} {who}: {Wins(s.WinsToAdvance)} to go through, {Losses(s.LossesToEliminate)} and you are out.";
        var qualifiers = f.Exact
            ? $"{f.Qualifiers} go through"
            : $"About {f.Qualifiers} go through (the exact number depends on results)";
        var rounds = $" Up to {f.Rounds} rounds and {(f.Exact ? "" : "about ")}{f.Matches} Swiss matches.";
        var decisive = s.DecisiveBoX > 0 ? $" Matches that send someone through or out are Bo{s.DecisiveBoX}." : "";
        // This advice appears only for 4 to 11 teams with targets that add up to 6 or more.
        if (teams < 12 && s.WinsToAdvance + s.LossesToEliminate >= 6 && teams >= 4)
        {
            decisive += $" With only {teams} {who}, 2 wins and 2 losses avoids repeat matches.";
        }
        if (s.Playoff == NoPlayoff || f.Qualifiers < 2)
        {
            return $"{status} {qualifiers}, and the Swiss table decides the winner.{rounds}{decisive}";
        }
        // The bracket that will get them, so the line says what they go to,
        // not just that they qualify.
        int entrants = 1;
        while (entrants < f.Qualifiers)
        {
            // This is the next power of two at or above the qualifier count. For example, 6
            // qualifiers give an 8-slot bracket, and the opener is named only when the qualifiers
            // fill it exactly.
            entrants <<= 1;
        }
        string kind = s.Playoff == "double_elim"
            ? "a double elimination playoff"
            : "a single elimination playoff";
        string opener = f.Qualifiers == entrants ? $", starting with {TournamentGroupLayout.FirstRound(entrants)}" : "";
        return $"{status} {qualifiers} to {kind}{opener}.{rounds}{decisive}";
    }

    private static string Wins(int n) => n == 1 ? "1 win" : n + " wins";
    private static string Losses(int n) => n == 1 ? "1 loss" : n + " losses";

    // ---- Match labels shown on the detail page -----------------------------------

    /// <summary>
    /// The record line above a Swiss match: 0-0 in round one, the shared
    /// record when both sides are on it, otherwise both records, and a bye's
    /// own record. Empty for anything else.
    /// </summary>
    public static string PoolLabel(TournamentMatch? m, IEnumerable<TournamentMatch> all)
    {
        if (m == null || m.Bracket != "swiss" || m.RoundIndex == 0)
        {
            // Round one always reads 0-0, and anything not in the Swiss bracket reads empty.
            return m != null && m.RoundIndex == 0 ? "0-0" : "";
        }
        // Classic style is used only to read records, since the labels need no status.
        var rows = Rank(new TournamentSwissSettings { Style = Classic }, all.Where(x => x.Bracket == "swiss" && x.RoundIndex < m.RoundIndex));
        var byId = rows.ToDictionary(r => r.TeamId, StringComparer.Ordinal);
        if (IsBye(m))
        {
            return rec(string.IsNullOrEmpty(m.SideA) ? m.SideB : m.SideA);
        }
        var a = rec(m.SideA);
        var b = rec(m.SideB);
        return a == b ? a : a + " v " + b;
        string rec(string id) => byId.TryGetValue(id, out var r)
            ? r.Record
            : "0-0";
    }

    /// <summary>
    /// Partners and opponents for one record group of equal, even tiers: the
    /// fewest repeat partners, then the most former partners facing each
    /// other, then the fewest repeat meetings.
    /// </summary>
    private static List<((Row A, Row B) TeamA, (Row A, Row B) TeamB)> PlanGroup(
        List<Row> t1,
        List<Row> t2,
        Func<Row, Row, int> partnered,
        Func<Row, Row, int> faced)
    {
        var k = t1.Count;
        List<((Row A, Row B) TeamA, (Row A, Row B) TeamB)>? best = null;
        var bestScore = (Repeats: int.MaxValue, Partners: 0, Faced: 0);
        var budget = 60_000;
        var used = new bool[k];
        var perm = new int[k];
        void Done(int[] p)
        {
            var teams = Enumerable.Range(0, k).Select(i => (t1[i], t2[p[i]])).ToList();
            // A repeat is a pair of players who have been partners before in any earlier round.
            var repeats = teams.Count(tm => partnered(tm.Item1, tm.Item2) > 0);
            // A permutation with more repeat partners than the best found so far is dropped before
            // its matchups are scored.
            if (repeats > bestScore.Repeats)
            {
                return;
            }
            foreach (var tp in TeamPairings(Enumerable.Range(0, k).ToList()))
            {
                if (--budget < 0)
                {
                    return;
                }
                var partners = 0;
                var faces = 0;
                foreach (var (i1, i2) in tp)
                {
                    var side1 = new[] { teams[i1].Item1, teams[i1].Item2 };
                    var side2 = new[] { teams[i2].Item1, teams[i2].Item2 };
                    foreach (var a in side1)
                    {
                        foreach (var b in side2)
                        {
                            if (partnered(a, b) > 0)
                            {
                                partners++;
                            }
                            faces += faced(a, b);
                        }
                    }
                }
                var score = (repeats, partners, faces);
                // Fewer repeat partners always win. Among equals, more former partners facing each
                // other is preferred, then fewer past meetings.
                if (best == null || score.repeats < bestScore.Repeats
                    || (score.repeats == bestScore.Repeats && (score.partners > bestScore.Partners
                        || (score.partners == bestScore.Partners && score.faces < bestScore.Faced))))
                {
                    bestScore = score;
                    best = tp.Select(pr => (teams[pr.A], teams[pr.B])).ToList();
                }
            }
        }
        void Place(int i)
        {
            if (budget < 0)
            {
                return;
            }
            if (i == k)
            {
                Done(perm);
                return;
            }
            // Permutations are built from the highest index down, so tier 1's top player is tried
            // with tier 2's lowest first.
            for (var v = k - 1; v >= 0; v--)
            {
                if (!used[v])
                {
                    used[v] = true;
                    perm[i] = v;
                    Place(i + 1);
                    used[v] = false;
                }
            }
        }
        Place(0);
        return best ?? new List<((Row A, Row B) TeamA, (Row A, Row B) TeamB)>();
    }

    /// <summary>
    /// Every way to pair off the items, the first item paired with each of the
    /// others in turn.
    /// </summary>
    private static IEnumerable<List<(int A, int B)>> TeamPairings(List<int> items)
    {
        if (items.Count == 0)
        {
            // An empty list gives exactly one empty pairing. An odd count gives none, so callers
            // pass even counts.
            yield return new List<(int, int)>();
            yield break;
        }
        var first = items[0];
        for (var i = items.Count - 1; i >= 1; i--)
        {
            var second = items[i];
            var rest = items.Where((_, j) => j != 0 && j != i).ToList();
            foreach (var tail in TeamPairings(rest))
            {
                var one = new List<(int, int)> { (first, second) };
                one.AddRange(tail);
                yield return one;
            }
        }
    }

    private static List<(Row A, Row B)> MatchPartners(
        List<Row> t1, List<Row> t2, Func<Row, Row, int> repeats)
    {
        var k = Math.Min(t1.Count, t2.Count);
        // As few repeat partners as possible; when the search runs out, the
        // lists are paired end to end.
        for (var allowed = 0; allowed <= k; allowed++)
        {
            var budget = 200000;
            var used = new bool[t2.Count];
            var cur = new List<(Row A, Row B)>();
            bool Go(int i, int spent)
            {
                if (i == k)
                {
                    return true;
                }
                if (--budget < 0)
                {
                    return false;
                }
                for (var j = t2.Count - 1; j >= 0; j--)
                {
                    if (used[j])
                    {
                        continue;
                    }
                    var r = repeats(t1[i], t2[j]) > 0 ? 1 : 0;
                    if (spent + r > allowed)
                    {
                        continue;
                    }
                    used[j] = true;
                    cur.Add((t1[i], t2[j]));
                    if (Go(i + 1, spent + r))
                    {
                        return true;
                    }
                    used[j] = false;
                    cur.RemoveAt(cur.Count - 1);
                }
                return false;
            }
            if (Go(0, 0))
            {
                return cur;
            }
        }
        var res = new List<(Row A, Row B)>();
        for (var i = 0; i < k; i++)
        {
            // Once every search fails, first is paired with last: t1[0] with t2[k − 1], and so on.
            res.Add((t1[i], t2[k - 1 - i]));
        }
        return res;
    }

    /// <summary>Round one of a rotating partners stage, from the seeded order.</summary>
    public static Pairing PairRotatingFirstRound(TournamentSwissSettings s, IList<string> seededIds, IDictionary<string, int>? tiers) =>
        PairRotatingRound(s, seededIds.Select(id => new Row { TeamId = id }).ToList(), Enumerable.Empty<TournamentMatch>(), tiers);
}
