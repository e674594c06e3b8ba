/*
 * Works out which round keys a match answers to, lists the rounds an organizer can target, picks
 * the faction rules that apply to a match, and draws, counts, checks and cleans army lineups.
 * RoundKeys feeds Resolve: a match's keys, such as "r3" plus "final", are compared with each
 * override's Rounds, and the FactionRules that Resolve returns are what Pick, IsLegal and
 * CountMatchups read. Lineups are compared through LineupKey, the sorted ids joined by commas, so
 * order inside a lineup never matters for mirror checks or deduplication. The class holds no
 * state, and all randomness comes from the Random the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>Faction / map controls for a round or a single match.</summary>
public static class TournamentMatchups
{
    // Matchup round keys; Swiss rounds key as s1..sN.
    public const string Group = "group", Final = "final", LosersBracket = "lb", GrandFinal = "gf";
    /// <summary>
    /// Keys are 1-based: round index 0 gives "r1" and index 2 gives "r3".
    /// </summary>
    public static string Round(int roundIndex) => "r" + (roundIndex + 1);
    public static string SwissRound(int roundIndex) => "s" + (roundIndex + 1);

    /// <summary>
    /// A null match yields an empty list. A winners-bracket or other default match in the last
    /// winners round gets both its "rN" key and "final", so an override aimed at either one will
    /// match it.
    /// </summary>
    public static List<string> RoundKeys(TournamentMatch? m, int lastWinnersRound)
    {
        var keys = new List<string>();
        if (m == null) return keys;
        switch (m.Bracket)
        {
            case TournamentMatchups.Group: keys.Add(TournamentMatchups.Group); break;
            case "losers": keys.Add(TournamentMatchups.LosersBracket); break;
            case "grand_final": keys.Add(TournamentMatchups.GrandFinal); break;
            case "swiss": keys.Add(TournamentMatchups.SwissRound(m.RoundIndex)); break;
            // A rotation final, as flagged by Partners, keys only as "final" and never by its
            // round number.
            case "rotation": keys.Add(m.Partners?.IsFinal == true ? TournamentMatchups.Final : TournamentMatchups.Round(m.RoundIndex)); break;
            default:
                keys.Add(TournamentMatchups.Round(m.RoundIndex));
                if (m.RoundIndex == lastWinnersRound) keys.Add(TournamentMatchups.Final);
                break;
        }
        return keys;
    }

    public class RoundOption
    {
        public string Key = "", Label = "";
    }

    /// <summary>
    /// Each option's Key matches the keys RoundKeys produces. Round counts come from matches
    /// already built, and only when none exist are they computed from the field size.
    /// </summary>
    public static List<RoundOption> RoundOptions(Tournament t, List<TournamentMatch>? matches, int competitors)
    {
        var o = new List<RoundOption>();
        if (t == null) return o;
        var all = matches ?? new List<TournamentMatch>();
        void Add(string? k, string l) => o.Add(new RoundOption { Key = k ?? "", Label = l });

        // A Swiss stage and a playoff each offer their own rounds.
        if (TournamentGroupLayout.HasGroupStage(t) || t.Format == "round_robin")
            Add(TournamentMatchups.Group, t.Format == "round_robin" ? "League" : "Group stage");
        if (t.Format == "rotation")
        {
            // One round per built league round; before they are built, the computed round count.
            var n = all.Where(TournamentRotationLayout.IsLeagueMatch).Select(m => m.RoundIndex + 1).DefaultIfEmpty(0).Max();
            if (n == 0 && TournamentRotationLayout.FieldFits(competitors)) n = TournamentRotationLayout.Rounds(competitors);
            // With no built rounds and a field that does not fit the rotation layout, three rounds
            // are offered.
            if (n == 0) n = 3;
            for (var r = 0; r < n; r++) Add(TournamentMatchups.Round(r), "Round " + (r + 1));
            if (TournamentRotationLayout.Of(t.MatchSettings).Final) Add(TournamentMatchups.Final, "Final");
            return o;
        }
        var hasSwiss = t.Format == "swiss";
        if (hasSwiss)
        {
            var ss = TournamentSwiss.Settings(t);
            // Bounded by the built rounds when built, else by the style's round count.
            var built = all.Where(m => m.Bracket == "swiss").Select(m => m.RoundIndex + 1).DefaultIfEmpty(0).Max();
            var n = built > 0 ? built : (ss.Style == "esports" ? TournamentSwiss.MaxRounds(ss) : TournamentSwiss.ClassicRoundCount(ss, competitors));
            // The picker lists at most 15 Swiss rounds, whatever the computed count.
            for (var r = 0; r < Math.Min(n, 15); r++) Add(TournamentMatchups.SwissRound(r), "Swiss round " + (r + 1));
            if (!TournamentSwiss.HasPlayoff(t)) return o;
        }
        else if (!TournamentGroupLayout.EndsInBracket(t)) return o;
        var de = TournamentGroupLayout.PlayoffFormat(t) == "double_elim";
        // This is the highest built winners round, 1-based, or 0 when no winners match exists yet.
        var rounds = all.Where(m => m.Bracket == "winners").Select(m => m.RoundIndex + 1).DefaultIfEmpty(0).Max();
        if (rounds == 0)
        {
            var qual = hasSwiss ? TournamentSwiss.Project(TournamentSwiss.Settings(t), competitors).Qualifiers : TournamentGroupLayout.PlayoffEntrants(t, competitors);
            var size = TournamentGroupLayout.PlayoffBracketSize(qual);
            // Finds the smallest round count with 2^rounds at least the bracket size, and never
            // fewer than 1: a size of 8 gives 3, and a size of 6 also gives 3.
            for (rounds = 1; (1 << rounds) < Math.Max(2, size); rounds++) { }
            // A field of fewer than two competitors shows a default three-round bracket.
            if (competitors < 2) rounds = 3;
        }
        rounds = Math.Min(rounds, 8);
        // Every round but the last gets a label, and the last becomes Final. Here per is the
        // number of entrants in that round: with rounds 4, i=0 gives per 16 ("Round 1"), i=1 gives
        // 8 ("Quarterfinals") and i=2 gives 4 ("Semifinals").
        for (var i = 0; i < rounds - 1; i++)
        {
            var per = 1 << (rounds - i);
            var p = per switch { 8 => "Quarterfinals", 4 => "Semifinals", _ => "Round " + (i + 1) };
            // In double elimination the label reads, for example, "Winners quarterfinals".
            Add(TournamentMatchups.Round(i), de ? "Winners " + p.ToLowerInvariant() : p);
        }
        Add(TournamentMatchups.Final, de ? "Winners final" : "Final");
        if (de) { Add(TournamentMatchups.LosersBracket, "Losers bracket"); Add(TournamentMatchups.GrandFinal, "Grand final"); }
        return o;
    }

    // ---- match faction rules (logic shared by web and desktop) ----

    public static bool DrawsArmies(FactionRules? r) =>
        r != null && (r.Mode == "all_random" || r.Mode == "no_mirror" ||
                      r.Mode == "team_combos" || r.Mode == "full_matchups");

    /// <summary>Effective tournament-wide rules: an explicit FactionRules block, else the legacy
    /// random-armies setting and its allowed pool mapped onto it.</summary>
    public static FactionRules EffectiveDefault(TournamentMatchSettings? s)
    {
        var r = s?.FactionRules ?? new FactionRules();
        // An explicit mode other than "off" always wins. Otherwise the legacy "random" armies
        // setting becomes all_random over the allowed armies.
        if ((r.Mode ?? "off") == "off" && s?.Armies == "random")
            return new FactionRules { Mode = "all_random", Pool = s.AllowedArmies ?? new() };
        return r;
    }

    /// <summary>Whether the tournament defaults draw armies, so the override table applies.</summary>
    public static bool OverridesApply(TournamentMatchSettings? s) => DrawsArmies(EffectiveDefault(s));

    /// <summary>
    /// True only for a drawing mode. For team_combos and full_matchups, at least one entry must
    /// also match the team size, so a table entry that could never produce a lineup is ignored.
    /// </summary>
    public static bool Usable(FactionRules? r, int teamSize)
    {
        if (!DrawsArmies(r)) return false;
        if (r!.Mode == "team_combos")
            return (r.TeamCombos ?? new()).Any(c => c != null && c.Count == teamSize);
        if (r.Mode == "full_matchups")
            return (r.FullMatchups ?? new()).Any(m => m?.A != null && m.B != null && m.A.Count == teamSize && m.B.Count == teamSize);
        return true;
    }

    /// <summary>Most specific matching override-table entry for a match, or the default. A non-drawing
    /// default ignores the table.</summary>
    public static FactionRules Resolve(TournamentMatchSettings? s, IEnumerable<string> roundKeys,
        string? mapId, int teamSize, out MatchupOverride? source)
    {
        source = null;
        var def = EffectiveDefault(s);
        // When the default does not draw armies, or there is no override table, the default is
        // returned and source stays null.
        if (!DrawsArmies(def) || s?.MatchupOverrides == null) return def;
        // Round keys are compared case-insensitively.
        var keys = new HashSet<string>(roundKeys ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
        var bestScore = -1;
        foreach (var o in s.MatchupOverrides)
        {
            if (o == null || !Usable(o.Rules, teamSize)) continue;
            var restricted = o.Rounds is { Count: > 0 };
            var onMaps = o.Maps is { Count: > 0 };
            if (!restricted && !onMaps) continue; // empty filter = the same as the defaults
            if (restricted && !o.Rounds!.Any(keys.Contains)) continue;
            if (onMaps)
            {
                if (string.IsNullOrEmpty(mapId)) continue;
                if (!o.Maps!.Any(x => string.Equals(x, mapId, StringComparison.OrdinalIgnoreCase))) continue;
            }
            // A match on both map and round scores 3, a map alone 2 and a round alone 1. Because
            // only a lower score is skipped, an equal score replaces the earlier entry, so the
            // later of two equally specific overrides wins.
            var score = (onMaps ? 2 : 0) + (restricted ? 1 : 0); // a map cue outranks a round cue
            if (score < bestScore) continue;
            bestScore = score;
            source = o;
        }
        return source?.Rules ?? def;
    }

    /// <summary>
    /// Lists every multiset of the given size from the distinct ids in ascending order; Walk(i,
    /// ...) reuses index i, which allows repeats. For ids {1,2} and size 2 the result is [1,1],
    /// [1,2] and [2,2]. A size outside 1 to 5 gives an empty list.
    /// </summary>
    public static List<List<int>> Lineups(IList<int> ids, int size)
    {
        var sorted = ids.Distinct().OrderBy(x => x).ToList();
        var all = new List<List<int>>();
        void Walk(int from, List<int> cur)
        {
            if (cur.Count == size) { all.Add(new List<int>(cur)); return; }
            for (var i = from; i < sorted.Count; i++) { cur.Add(sorted[i]); Walk(i, cur); cur.RemoveAt(cur.Count - 1); }
        }
        if (size >= 1 && size <= 5) Walk(0, new List<int>());
        return all;
    }

    public static string LineupKey(IEnumerable<int> lineup) => string.Join(",", lineup.OrderBy(x => x));

    /// <summary>A drawn lineup fields each faction at most once.</summary>
    public static bool NoDoublesApplies(FactionRules? r, int poolCount, int teamSize) =>
        r != null && r.NoDoubles && teamSize > 1 && poolCount >= teamSize &&
        (r.Mode == "all_random" || r.Mode == "no_mirror");

    /// <summary>Some faction appears more than once, e.g. a saved draw predating the restriction.</summary>
    public static bool HasDouble(IList<int>? lineup) =>
        lineup != null && lineup.Distinct().Count() != lineup.Count;

    /// <summary>
    /// With a pool of 4 and a team of 2, distinct factions give C(4,2) = 6 lineups, and allowing
    /// repeats gives C(5,2) = 10.
    /// </summary>
    private static long RandomLineups(FactionRules r, int poolCount, int teamSize) =>
        NoDoublesApplies(r, poolCount, teamSize)
            ? Choose(poolCount, teamSize) // unordered, no repeats
            : Choose(poolCount + teamSize - 1, teamSize); // multisets

    /// <summary>
    /// Counts unordered pairs of lineups. Pairs yields a(a+1)/2 when mirrors count and a(a-1)/2
    /// when they do not, so 10 lineups give 55 or 45. An empty Pool falls back to allIds, and the
    /// count is capped at int.MaxValue.
    /// </summary>
    public static int CountMatchups(FactionRules r, int teamSize, IList<int> allIds)
    {
        long Pairs(long a, bool noMirror) => noMirror ? a * (a - 1) / 2 : a * (a + 1) / 2;
        if (r == null) return 0;
        switch (r.Mode)
        {
            case "all_random":
            case "no_mirror":
                var n = (r.Pool is { Count: > 0 } ? r.Pool : allIds).Distinct().Count();
                var lineups = RandomLineups(r, n, teamSize);
                return (int)Math.Min(int.MaxValue, Pairs(lineups, r.Mode == "no_mirror"));
            case "team_combos":
                return (int)Pairs((r.TeamCombos ?? new()).Count(x => x != null && x.Count == teamSize), r.NoMirror);
            case "full_matchups":
                return (r.FullMatchups ?? new()).Count;
        }
        return 0;
    }

    /// <summary>Pick both lineups for a match. team_combos applying no-mirror repeats until the two
    /// differ; the pair pool ignores it. Returns false when nothing can be drawn.</summary>
    public static bool Pick(FactionRules r, IList<int> pool, int teamSize, Random rng,
        out List<int>? a, out List<int>? b)
    {
        a = b = null;
        if (r == null || teamSize < 1) return false;
        switch (r.Mode)
        {
            case "all_random":
            case "no_mirror":
                var pl = (pool ?? new List<int>()).Distinct().ToList();
                if (pl.Count == 0) return false;
                var nodups = NoDoublesApplies(r, pl.Count, teamSize); // distinct factions (see NoDoubles)
                List<int> PickLineup(IList<int> p)
                {
                    var l = new List<int>();
                    for (var j = 0; j < teamSize; j++) l.Add(p[rng.Next(p.Count)]);
                    return l;
                }
                List<int> Pick1()
                {
                    if (!nodups) return PickLineup(pl);
                    // Shuffles the pool and takes the first teamSize ids, so the factions in a
                    // lineup are all distinct.
                    return pl.OrderBy(_ => rng.Next()).Take(teamSize).ToList(); // random order, first teamSize
                }
                // No-mirror rerolls while both lineups match, unless the pool offers only one lineup.
                var noMirror = r.Mode == "no_mirror" && RandomLineups(r, pl.Count, teamSize) > 1;
                // Makes at most 60 attempts. If every attempt mirrors, the last pair is kept and
                // the method still returns true.
                for (var i = 0; i < 60; i++)
                {
                    a = Pick1(); b = Pick1();
                    if (!noMirror || LineupKey(a) != LineupKey(b)) break;
                }
                return true;
            case "team_combos":
                var combos = (r.TeamCombos ?? new()).Where(c => c != null && c.Count == teamSize).ToList();
                if (combos.Count == 0) return false;
                // Mirrors are only blocked when more than one distinct combo exists; with a single
                // combo a mirror is the only possible draw.
                var blockMirror = r.NoMirror && combos.Select(LineupKey).Distinct().Count() > 1;
                for (var i = 0; i < 60; i++)
                {
                    a = new List<int>(combos[rng.Next(combos.Count)]);
                    b = new List<int>(combos[rng.Next(combos.Count)]);
                    if (!blockMirror || LineupKey(a) != LineupKey(b)) break;
                }
                return true;
            case "full_matchups":
                var pairs = (r.FullMatchups ?? new()).Where(m => m?.A != null && m.B != null
                    && m.A.Count == teamSize && m.B.Count == teamSize).ToList();
                if (pairs.Count == 0) return false;
                var pick = pairs[rng.Next(pairs.Count)];
                // A coin flip decides which listed side goes to A, so side A does not always get
                // the listed A lineup.
                var swap = rng.Next(2) == 0;
                a = new List<int>(swap ? pick.B : pick.A);
                b = new List<int>(swap ? pick.A : pick.B);
                return true;
        }
        return false;
    }

    /// <summary>Server-side fixed authority: may THIS pair be fielded under these rules and pool?</summary>
    public static bool IsLegal(FactionRules r, IList<int> pool, int teamSize, List<int>? a, List<int>? b)
    {
        // Both lineups must exist and have exactly teamSize entries before any mode check runs.
        if (r == null || a == null || b == null || a.Count != teamSize || b.Count != teamSize) return false;
        var ka = LineupKey(a); var kb = LineupKey(b);
        switch (r.Mode)
        {
            case "all_random":
            case "no_mirror":
                var n = (pool ?? new List<int>()).Distinct().Count();
                // Every id in both lineups must be in the pool, and a null pool rejects the pair.
                if (!a.Concat(b).All(x => pool != null && pool.Contains(x))) return false;
                if (NoDoublesApplies(r, n, teamSize) && (HasDouble(a) || HasDouble(b))) return false;
                if (r.Mode == "all_random" || ka != kb) return true;
                // This matches Pick's rule: a mirror passes under no_mirror only when the pool
                // yields at most one lineup.
                return RandomLineups(r, n, teamSize) <= 1; // a genuine single-lineup pool makes the mirror first-class
            case "team_combos":
                var keys = new HashSet<string>((r.TeamCombos ?? new()).Where(c => c != null && c.Count == teamSize).Select(LineupKey));
                if (!keys.Contains(ka) || !keys.Contains(kb)) return false;
                // A mirrored pair of combos is legal when NoMirror is off or only one distinct
                // combo exists, as in Pick.
                return !r.NoMirror || ka != kb || keys.Count <= 1;
            case "full_matchups":
                // A listed matchup is accepted in either orientation, which matches Pick's random
                // swap.
                return (r.FullMatchups ?? new()).Any(m => m?.A != null && m.B != null &&
                    ((LineupKey(m.A) == ka && LineupKey(m.B) == kb) || (LineupKey(m.A) == kb && LineupKey(m.B) == ka)));
        }
        return false;
    }

    private static long Choose(int n, int k)
    {
        if (k < 0 || n < k) return 0;
        long c = 1;
        // After step i, c equals C(n-k+i, i), so each division is exact. For n=5 and k=2, step 1
        // gives 4 and step 2 gives 4*5/2 = 10.
        for (var i = 1; i <= k; i++) c = c * (n - k + i) / i;
        return c;
    }

    /// <summary>Server-side cleanse: a distinct, valid pool; valid team-size combos without duplicates;
    /// valid full matchups deduplicated as unordered pairs.</summary>
    public static FactionRules Clean(FactionRules? r, int teamSize, ICollection<int> validIds)
    {
        // A null input becomes a fresh FactionRules with default values.
        if (r == null) return new FactionRules();
        string Key(List<int> l) => string.Join(",", l.OrderBy(x => x));
        var o = new FactionRules { Mode = r.Mode ?? "off", NoMirror = r.NoMirror, NoDoubles = r.NoDoubles };
        // The pool keeps only valid ids, once each, in ascending order.
        o.Pool = (r.Pool ?? new List<int>()).Where(validIds.Contains).Distinct().OrderBy(x => x).ToList();
        // Each combo is sorted, and duplicates by sorted key are dropped, keeping the first.
        o.TeamCombos = (r.TeamCombos ?? new()).Where(l => l != null && l.Count == teamSize && l.All(validIds.Contains))
            .Select(l => l.OrderBy(x => x).ToList()).GroupBy(Key).Select(g => g.First()).ToList();
        var seenF = new HashSet<string>();
        foreach (var m in r.FullMatchups ?? new())
        {
            if (m?.A == null || m.B == null || m.A.Count != teamSize || m.B.Count != teamSize) continue;
            if (!m.A.All(validIds.Contains) || !m.B.All(validIds.Contains)) continue;
            var x = Key(m.A); var y = Key(m.B);
            // The key ignores which side is which, so A|B and B|A collapse into one entry.
            var dedup = string.CompareOrdinal(x, y) <= 0 ? x + "|" + y : y + "|" + x;
            if (!seenF.Add(dedup)) continue;
            o.FullMatchups.Add(new FactionMatchup { A = m.A.OrderBy(v => v).ToList(), B = m.B.OrderBy(v => v).ToList() });
        }
        return o;
    }
}
