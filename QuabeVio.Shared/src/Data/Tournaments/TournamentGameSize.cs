using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeVio.Shared.Data.Tournaments
{
    public static class TournamentGameSize
    {
        public const int MaxGames = 7;
        public const int MaxTeamSize = 5;  // most players a team can field

        public static List<int> SizesOf(Tournament t)
        {
            var all = t?.MatchSettings?.GameSizes;
            // Game sizes apply only to clan events. Otherwise the list is empty and callers use
            // the rotation layout's players per side.
            if (t == null || all == null || all.Count == 0 || !t.IsClanEvent) return new List<int>();
            // Sizes outside 1..MaxTeamSize are dropped, not clamped, and only the first MaxGames
            // are kept.
            return all.Where(x => x >= 1 && x <= MaxTeamSize).Take(MaxGames).ToList();
        }

        public static bool Mixed(Tournament t) => SizesOf(t).Distinct().Count() > 1;

        public static int For(Tournament t, int gameIndex)
        {
            var sizes = SizesOf(t);
            if (sizes.Count == 0) return TournamentRotationLayout.PlayersPerSide(t);
            // Game sizes repeat for games past the list, and a negative index counts as game 0.
            // Example: sizes [3,2] give game 4 size 3.
            return sizes[Math.Max(0, gameIndex) % sizes.Count];
        }

        public static List<int> All(Tournament t)
        {
            var sizes = SizesOf(t);
            return sizes.Count > 0
                ? sizes.Distinct().OrderBy(x => x).ToList()
                : new List<int> { TournamentRotationLayout.PlayersPerSide(t) };
        }

        /// <summary>
        /// All never returns an empty list, so Max always has a value.
        /// </summary>
        public static int Max(Tournament t) => All(t).Max();

        /// <summary>How many players a final-table pool holds: a three player table, or clan sides seated
        /// the way the smallest of them has to be.</summary>
        public static int PoolSeats(Tournament t)
            => t?.Format == "ffa" ? 3 : All(t).Min() * 2;

        public static string Label(Tournament t)
        {
            var sizes = SizesOf(t);
            if (sizes.Count == 0 || sizes.Distinct().Count() == 1)
            {
                var one = sizes.Count == 0 ? TournamentRotationLayout.PlayersPerSide(t) : sizes[0];
                return one + "v" + one;   // nothing set yet, or every game the same
            }
            return string.Join(" · ", sizes.Select(n => n + "v" + n));
        }

        /// <summary>"3v3, 2v2" becomes 3,2. A size of 1 is allowed.</summary>
        public static List<int> Parse(string text)
        {
            var outList = new List<int>();
            if (string.IsNullOrWhiteSpace(text)) return outList;
            // Spaces count as separators, so "3 v 3" splits into "3", "v", "3" and fails on the
            // lone "v".
            foreach (var chunk in text.Split(new[] { ',', ' ', ';', '/', '+' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var part = chunk.Trim().ToLowerInvariant();
                var v = part.IndexOf('v');
                // "v" at index 0 is not stripped, so "v3" fails to parse.
                if (v > 0) part = part.Substring(0, v);   // accept "3v3"
                // Returns null, not an empty list, on any bad chunk, so callers can tell an
                // invalid entry from a blank one.
                if (!int.TryParse(part, out var size) || size < 1 || size > MaxTeamSize) return null;   // bad is not empty
                outList.Add(size);
            }
            // Too many games also gives null rather than a truncated list.
            return outList.Count <= MaxGames ? outList : null;
        }
    }

    /// <summary>How a team event groups its field.</summary>
    public static class TournamentGroupLayout
    {
        public const string BestFit = "auto";
        public const string FixedSize = "size";
        public const int PreferredSize = 4;

        public static bool HasGroupStage(Tournament t)
        => t != null && (t.Format == "groups"
            || (t.MatchSettings?.GroupStage == true && (t.Format == "single_elim" || t.Format == "double_elim")));

        /// <summary>The elimination a format's playoff runs as. Swiss answers through its own rules.</summary>
        public static string PlayoffFormat(Tournament t)
            => TournamentSwiss.IsSwiss(t)
                ? TournamentSwiss.PlayoffFormat(t)
                : t != null && t.Format == "double_elim" ? "double_elim" : "single_elim";

        /// <summary>Does the tournament end on a bracket that can be won. Swiss with a playoff ends on the playoff.</summary>
        public static bool EndsInBracket(Tournament t)
            => t != null && (t.Format == "single_elim" || t.Format == "double_elim"
                || t.Format == "groups" || TournamentSwiss.HasPlayoff(t));

        /// <summary>The match the championship hangs on: the grand final on a double elimination playoff, otherwise the last round of the winners bracket.</summary>
        public static TournamentMatch FinalMatch(Tournament t, IEnumerable<TournamentMatch> matches)
        {
            if (!EndsInBracket(t) || matches == null) return null;
            var wanted = PlayoffFormat(t) == "double_elim" ? "grand_final" : "winners";
            TournamentMatch final = null;
            foreach (var m in matches)
                if (m.Bracket == wanted && (final == null || m.RoundIndex > final.RoundIndex)) final = m;
            return final;
        }

        /// <summary>How many advance out of each group.</summary>
        public static int Advancers(TournamentMatchSettings s) => Math.Max(1, s?.GroupAdvancers ?? 2);

        public static bool IsFixedSize(TournamentMatchSettings s) => s?.GroupLayout == FixedSize;

        /// <summary>How many groups a field of this size ends up in.</summary>
        public static int GroupCount(Tournament t, int teamCount)
        {
            var s = t?.MatchSettings;
            return IsFixedSize(s) ? GroupCountForSize(teamCount, s.GroupSize) : BestFitGroupCount(teamCount, Advancers(s));
        }

        public static int GroupCountForSize(int teamCount, int groupSize)
        {
            // Group size is raised to at least 2, so zero or negative sizes cannot divide by zero.
            var size = Math.Max(2, groupSize);
            var count = Math.Max(1, (int)Math.Ceiling(teamCount / (double)size));
            while (count > 1 && teamCount < 2 * count) count--;   // a runt group is not a group
            return count;
        }

        /// <summary>The group count whose playoff needs the fewest byes for its size, ties going to the
        /// groups nearest the preferred size. Every group keeps more teams than advance out of it.</summary>
        public static int BestFitGroupCount(int teamCount, int advancers)
        {
            if (teamCount < 2) return 1;
            advancers = Math.Max(1, advancers);
            int best = -1;
            double bestByes = double.MaxValue;
            double bestDistance = double.MaxValue;
            for (int groups = 1; groups <= teamCount / 2; groups++)
            {
                // Integer division gives the smallest group. Once that group could not keep one
                // more team than advance, more groups only shrink it further, so the loop stops.
                if (teamCount / groups < advancers + 1) break;
                int entrants = groups * advancers;
                if (entrants < 2) continue;
                // Byes are scored as a share of the entrants, so fields of different sizes compare
                // fairly. Example: 3 groups with 2 advancing is 6 entrants in a bracket of 8, so
                // 2/6 ≈ 0.33; 4 groups gives 8 entrants and 0 byes.
                double byes = (NextPow2(entrants) - entrants) / (double)entrants;
                double distance = Math.Abs(teamCount / (double)groups - PreferredSize);
                // The 1e-9 tolerance keeps float noise from splitting ties. With "<=" on distance,
                // a later group count that is just as near the preferred size wins the tie.
                if (byes < bestByes - 1e-9 || (Math.Abs(byes - bestByes) < 1e-9 && distance <= bestDistance))
                {
                    best = groups;
                    bestByes = byes;
                    bestDistance = distance;
                }
            }
            // With no valid count (for example 3 teams with 2 advancing), the answer falls back to
            // a single group.
            return best <= 0 ? 1 : best;
        }

        public static List<int> GroupSizes(int teamCount, int groupCount)
        {
            var outList = new List<int>();
            if (groupCount < 1) return outList;
            for (int i = 0; i < groupCount; i++)
                outList.Add(teamCount / groupCount + (i < teamCount % groupCount ? 1 : 0));
            return outList;
        }

        /// <summary>Which group each seed goes in, as an index in seeded order. Seeds alternate down the
        /// groups and back, so the top seeds land apart.</summary>
        public static List<int> GroupPlan(int teamCount, int groupCount)
        {
            groupCount = Math.Max(1, groupCount);
            var plan = new List<int>(Math.Max(0, teamCount));
            bool down = true;
            int cursor = 0;
            for (int i = 0; i < teamCount; i++)
            {
                plan.Add(cursor);
                if (down)
                {
                    if (cursor == groupCount - 1) down = false;
                    else cursor++;
                }
                else if (cursor == 0) down = true;
                else cursor--;
            }
            return plan;
        }

        /// <summary>Automatic groups from seeded order — the snake draw.</summary>
        public static List<List<string>> AutoGroups(Tournament t, IList<string> seededIds)
        {
            var groupCount = GroupCount(t, seededIds.Count);
            var groups = new List<List<string>>();
            for (int g = 0; g < groupCount; g++) groups.Add(new List<string>());
            var plan = GroupPlan(seededIds.Count, groupCount);
            for (int i = 0; i < seededIds.Count; i++) groups[plan[i]].Add(seededIds[i]);
            return groups;
        }

        /// <summary>Why a set of groups does not fit a field, or "" if it does. The same rules whether the organiser typed them or the system drew them.</summary>
        public static string CheckGroups(Tournament t, IList<List<string>> groups, ICollection<string> field, int groupCount = -1)
        {
            // A negative groupCount means the count is worked out from the field size. Callers
            // that already know the count pass it in.
            if (groupCount < 0) groupCount = GroupCount(t, field.Count);
            if (groups == null || groups.Count != groupCount) return "groups_count";

            var seen = new HashSet<string>();
            foreach (var group in groups)
                foreach (var id in group ?? new List<string>())
                    if (!field.Contains(id) || !seen.Add(id)) return "groups_field";
            // Together with the check above, this means the groups cover the whole field exactly.
            if (seen.Count != field.Count) return "groups_field";

            int lo = int.MaxValue, hi = 0;
            foreach (var g in groups) { lo = Math.Min(lo, g.Count); hi = Math.Max(hi, g.Count); }
            // Sizes may differ by at most one, the same spread GroupSizes produces.
            if (hi - lo > 1) return "groups_uneven";
            return "";
        }

        public static List<List<string>> ManualGroups(Tournament t, ICollection<string> field)
        {
            var groups = t?.MatchSettings?.ManualGroups;
            if (groups == null || groups.Count == 0) return null;
            // Saved groups that no longer match the field are ignored (null), not repaired.
            return CheckGroups(t, groups, field) == "" ? groups : null;
        }

        /// <summary>True when saved groups exist but do not cover the current field.</summary>
        public static bool ManualGroupsStale(Tournament t, ICollection<string> field)
            => (t?.MatchSettings?.ManualGroups?.Count ?? 0) > 0 && ManualGroups(t, field) == null;

        /// <summary>How many teams the playoff is drawn for.</summary>
        public static int PlayoffEntrants(Tournament t, int teamCount)
        {
            if (!HasGroupStage(t) || teamCount < 2) return teamCount;
            var advancers = Advancers(t.MatchSettings);
            int entrants = 0;
            // A group smaller than the advancer count sends only the teams it has.
            foreach (var size in GroupSizes(teamCount, GroupCount(t, teamCount))) entrants += Math.Min(advancers, size);
            return entrants;
        }

        /// <summary>The size of the playoff bracket: the next power of two, byes filling the rest.</summary>
        public static int PlayoffBracketSize(int entrants) => entrants >= 2 ? NextPow2(entrants) : entrants;

        public static string DescribeGroups(int teamCount, int groupCount)
        {
            var sizes = GroupSizes(teamCount, groupCount);
            if (sizes.Count == 0) return "";
            int lo = int.MaxValue, hi = 0;
            foreach (var s in sizes) { lo = Math.Min(lo, s); hi = Math.Max(hi, s); }
            var how = sizes.Count == 1 ? "group" : "groups";
            return lo == hi ? $"{sizes.Count} {how} of {lo}"
                : $"{sizes.Count} {how} of {lo} or {hi}";
        }

        /// <summary>What the first playoff round is called, from the bracket it starts: the final, the semis, the quarters, then a round of whatever it is.</summary>
        public static string FirstRound(int bracketSize)
        {
            if (bracketSize <= 2) return "the final";
            switch (bracketSize)
            {
                case 4: return "2 semifinals";
                case 8: return "4 quarterfinals";
                default: return $"a round of {bracketSize}";
            }
        }

        /// <summary>What the organiser is about to get, in one sentence, for the editor to show while they are making changes.</summary>
        public static string DescribeField(Tournament t, int teamCount)
        {
            // Below two teams there is nothing to describe.
            if (teamCount < 2) return "";
            var groups = GroupCount(t, teamCount);
            var advancers = Advancers(t.MatchSettings);
            var entrants = PlayoffEntrants(t, teamCount);
            var start = $"{teamCount} teams: {DescribeGroups(teamCount, groups)}, top {advancers} go through";
            // Happens when a single group sends on only one team.
            if (entrants < 2) return start + ". Too few go through for a playoff, so it ends on the group tables.";
            if (entrants == 2) return start + " to the final.";
            var size = PlayoffBracketSize(entrants);
            int byes = size - entrants;
            if (byes == 0) return $"{start} to {Playoff(entrants)}, starting with {FirstRound(size)}.";
            return $"{start} to {Playoff(entrants)}. That is not a full bracket, so {byes} {(byes == 1 ? "team skips" : "teams skip")} the first round.";
        }

        private static string Playoff(int entrants)
        {
            var digits = entrants.ToString();
            // The article follows how the number is spoken: 8, 80-89, 800s, 11 and 18 begin with a
            // vowel sound.
            var article = digits.StartsWith("8") || digits == "11" || digits == "18" ? "an" : "a";
            return $"{article} {digits}-team playoff";
        }
        private static int NextPow2(int n) { int p = 1; while (p < n) p <<= 1; return p; }
    }

    /// <summary>Live groups view model.</summary>
    public class TournamentGroupsView
    {
        public bool HasGroupStage;
        public bool Generated;
        public bool Manual;
        public bool Stale;
        public bool Editable;
        public int Advancers;
        public string Reason = "";
        public string Describe = "";
        public List<TournamentGroupsViewGroup> Groups = new();
    }

    public class TournamentGroupsViewGroup
    {
        public int Index;
        public bool Locked;
        public string Name = "";
        public List<TournamentGroupsViewTeam> Teams = new();
    }

    public class TournamentGroupsViewTeam
    {
        public int Seed;
        public string Id = "";
        public string Name = "";
    }

    /// <summary>What a live tournament may still change once its bracket is drawn.</summary>
    public static class TournamentLiveEdit
    {
        public const string Format = "format";
        public const string TeamShape = "team_shape";
        public const string Arena = "arena";
        public const string Seeding = "seeding";
        public const string Groups = "groups";
        public const string SwissRules = "swiss_rules";
        public const string RotationPoints = "rotation_points";
        public const string FfaRules = "ffa_rules";
        public const string FactionLock = "faction_lock";

        static readonly HashSet<string> LockedAfterDraw = new()
        {
            Format, TeamShape, Arena, Seeding, Groups,
            SwissRules, RotationPoints, FfaRules, FactionLock
        };

        public static Dictionary<string, string> WhyAll() => LockedAfterDraw.ToDictionary(k => k, Why);

        /// <summary>
        /// Nothing is locked before the draw.
        /// </summary>
        public static bool Locked(string key, bool drawn) => drawn && LockedAfterDraw.Contains(key);

        public static string Why(string key) => key switch
        {
            Format => "Fixed once the bracket is drawn. Every match was made for this format.",
            TeamShape => "Fixed once the bracket is drawn. The teams are already in the matches.",
            Arena => "Fixed once the tournament is approved for this arena.",
            Seeding => "Fixed once the bracket is drawn. The seeds made the pairings.",
            Groups => "Fixed once the bracket is drawn. The groups are already playing.",
            SwissRules => "Fixed once the bracket is drawn. Results already earned count toward these.",
            RotationPoints => "Fixed once the bracket is drawn. Points already earned would change.",
            FfaRules => "Fixed once the bracket is drawn. Tables already seated use these.",
            FactionLock => "Players already locked their faction, so this cannot switch to or from one faction per player.",
            _ => "Fixed once the bracket is drawn."
        };

        /// <summary>Carry `stored`'s locked fields onto `target`, so a save cannot change them.</summary>
        public static void KeepLocked(Tournament stored, Tournament target)
        {
            if (stored == null || target == null) return;
            target.Format = stored.Format;
            target.TeamSize = stored.TeamSize;
            target.TeamFormation = stored.TeamFormation;
            target.ArenaId = stored.ArenaId;
            target.SeedingMode = stored.SeedingMode;
            var o = stored.MatchSettings ?? new TournamentMatchSettings();
            var u = target.MatchSettings ??= new TournamentMatchSettings();
            u.GameSizes = o.GameSizes;
            u.GroupStage = o.GroupStage;
            u.GroupLayout = o.GroupLayout;
            u.GroupSize = o.GroupSize;
            u.GroupAdvancers = o.GroupAdvancers;
            if (o.Swiss != null || u.Swiss != null)
            {
                // Swiss settings come from the stored copy, except DecisiveBoX, which the incoming
                // save may still change.
                var swiss = TournamentSwiss.Normalise(o.Swiss);
                if (u.Swiss != null)
                    swiss.DecisiveBoX = TournamentSwiss.Normalise(u.Swiss).DecisiveBoX;
                u.Swiss = swiss;
            }
            if (o.Rotation != null)
            {
                u.Rotation = new TournamentRotationSettings
                {
                    PointsCleanWin = o.Rotation.PointsCleanWin, PointsWin = o.Rotation.PointsWin,
                    PointsCloseLoss = o.Rotation.PointsCloseLoss, PointsLoss = o.Rotation.PointsLoss,
                    Final = o.Rotation.Final, FinalBoX = u.Rotation?.FinalBoX ?? o.Rotation.FinalBoX
                };
            }

            if (o.Ffa != null)
            {
                u.Ffa = new TournamentFfaSettings
                {
                    TableSize = o.Ffa.TableSize, Advancers = o.Ffa.Advancers,
                    WinsNeeded = o.Ffa.WinsNeeded, FinalWinsNeeded = o.Ffa.FinalWinsNeeded,
                    AnonymousNames = u.Ffa?.AnonymousNames ?? o.Ffa.AnonymousNames,
                    NeutralHost = u.Ffa?.NeutralHost ?? o.Ffa.NeutralHost,
                    SecondChance = u.Ffa?.SecondChance ?? o.Ffa.SecondChance
                };
            }

            // Only a switch into or out of "faction" is blocked. Changes between other army modes
            // go through.
            if ((o.Armies == "faction") != (u.Armies == "faction"))
                u.Armies = o.Armies;
        }

        /// <summary>After a live save, carry round settings that still matched the tournament default. Only touches rounds that were still at the old default, so a round someone customised stays put. Returns whether anything changed.</summary>
        public static bool FollowDefaults(TournamentRoundRules oldDef, TournamentRoundRules newDef, Tournament t)
        {
            if (oldDef == null || newDef == null || t == null) return false;
            bool changed = false;
            void Follow(TournamentRoundRules r)
            {
                if (r == null) return;
                // A round follows a field only when the default really changed and the round still
                // held the old value. Each field is checked on its own.
                if (oldDef.BoX != newDef.BoX && r.BoX == oldDef.BoX) { r.BoX = newDef.BoX; changed = true; }
                if (oldDef.HostRule != newDef.HostRule && r.HostRule == oldDef.HostRule) { r.HostRule = newDef.HostRule; changed = true; }
                if (oldDef.DeciderRule != newDef.DeciderRule && r.DeciderRule == oldDef.DeciderRule) { r.DeciderRule = newDef.DeciderRule; changed = true; }
                if (oldDef.Observers != newDef.Observers && r.Observers == oldDef.Observers) { r.Observers = newDef.Observers; changed = true; }
                if (oldDef.DeadlineDays != newDef.DeadlineDays && r.DeadlineDays == oldDef.DeadlineDays) { r.DeadlineDays = newDef.DeadlineDays; changed = true; }
                if (oldDef.StartMode != newDef.StartMode && r.StartMode == oldDef.StartMode) { r.StartMode = newDef.StartMode; changed = true; }
            }
            // Per-round rules, the group stage and the three final-bracket rule sets all follow
            // the same way.
            foreach (var r in t.PerRoundRules ?? new List<TournamentRoundRules>()) Follow(r);
            Follow(t.GroupStageRules);
            var s = t.MatchSettings;
            if (s != null) { Follow(s.LosersBracketRules); Follow(s.LosersFinalRules); Follow(s.GrandFinalRules); }
            return changed;
        }

        /// <summary>Plain-English list of what changed between two tournaments, for the save confirmation and the timeline.</summary>
        public static List<string> Changes(Tournament before, Tournament after)
        {
            var outList = new List<string>();
            var a = before?.MatchSettings ?? new TournamentMatchSettings();
            var b = after?.MatchSettings ?? new TournamentMatchSettings();
            var da = before?.DefaultRules ?? new TournamentRoundRules();
            var db = after?.DefaultRules ?? new TournamentRoundRules();
            if (before?.Name != after?.Name) outList.Add("name");
            if (da.BoX != db.BoX) outList.Add("best of");
            if (da.HostRule != db.HostRule) outList.Add("host rule");
            if (da.DeciderRule != db.DeciderRule) outList.Add("decider game host");
            if (da.DeadlineDays != db.DeadlineDays) outList.Add("deadline");
            if (da.StartMode != db.StartMode) outList.Add("start rule");
            // Map pools and allowed armies are compared as sorted lists, so reordering alone is
            // not reported.
            if (!(a.MapPool ?? new List<string>()).OrderBy(x => x).SequenceEqual((b.MapPool ?? new List<string>()).OrderBy(x => x))) outList.Add("map pool");
            if (a.MapSelection != b.MapSelection || a.AllowMapRepeat != b.AllowMapRepeat) outList.Add("map choice");
            if (a.DeciderMapMode_ != b.DeciderMapMode_ || a.DeciderMapId != b.DeciderMapId) outList.Add("decider map");
            if (a.Armies != b.Armies || !(a.AllowedArmies ?? new List<int>()).OrderBy(x => x).SequenceEqual((b.AllowedArmies ?? new List<int>()).OrderBy(x => x))) outList.Add("armies");
            if (a.SpotSelection != b.SpotSelection || a.DeciderSpotMode_ != b.DeciderSpotMode_) outList.Add("start spots");
            if (a.Colors != b.Colors) outList.Add("colours");
            if (a.AllowNeutralHostRegularGames != b.AllowNeutralHostRegularGames) outList.Add("neutral hosts");
            // Reported only for swiss events, even when the value differs on other formats.
            if (TournamentSwiss.Normalise(a.Swiss).DecisiveBoX != TournamentSwiss.Normalise(b.Swiss).DecisiveBoX
                && after?.Format == "swiss")
                outList.Add("best of for deciding matches");
            return outList;
        }
    }

    /// <summary>A match between two sides, or a free-for-all table.</summary>
    public class TournamentMatch
    {
        public string Id = "";
        public string TournamentId = "";

        // winners | losers | grand_final | group | swiss | rotation
        public string Bracket = "winners";
        public int RoundIndex;
        public int Position;
        public bool FeederALoser;
        public bool FeederBLoser;
        public int GroupIndex = -1;   // which pool a group match is in

        public string SideA = "";     // team id
        public string SideB = "";
        public string FeederA = "";   // match id the side wins out of, when not drawn
        public string FeederB = "";
        public int BoX = 1;
        public string HostRule = "alternate";
        public string DeciderRule = "random";
        public string Observers = "allowed";
        public int DeadlineDays;      // 0 off
        public long DeadlineMs;
        public bool DeadlineWarned;
        public string Status = "locked";
        public string WinnerSide = "";
        public int ScoreA;
        public int ScoreB;
        public bool ReadyA;
        public bool ReadyB;
        public string StreamUrl = "";

        public long ScheduledAtMs;
        /// <summary>The draw for the match, or null while there is none.</summary>
        public TournamentMatchDraw Draw;

        public Dictionary<string, List<string>> Played = new();

        /// <summary>Set when the match is a free-for-all table instead of a team versus team match.</summary>
        public TournamentFfaTable Ffa;

        public TournamentRotationMatch Partners;

        public bool IsFfaTable() => Ffa != null;

        /// <summary>Has anything been played or reported in this match.</summary>
        public bool HasResult()
        {
            if (Ffa != null)
                return Status == "live" || Status == "reported"
                    || Status == "done" || Status == "forfeit"
                    || Ffa.Games.Count > 0 || Ffa.IsDecided;
            // A team match without both sides set never counts as having a result, whatever its
            // status.
            if (string.IsNullOrEmpty(SideA) || string.IsNullOrEmpty(SideB)) return false;
            return Status == "live" || Status == "reported"
                || Status == "done" || Status == "forfeit"
                || !string.IsNullOrEmpty(WinnerSide) || ScoreA > 0 || ScoreB > 0;
        }

        // group matches at or past this round are deciders, not regular fixtures
        public const int GroupDeciderRoundBase = 100;
        /// <summary>
        /// Deciders share the "group" bracket and are told apart only by round offset.
        /// </summary>
        public bool IsGroupDecider() => Bracket == "group" && RoundIndex >= GroupDeciderRoundBase;
        /// <summary>
        /// Numbered from 1. Example: RoundIndex 101 is decider 2.
        /// </summary>
        public int DeciderNumber => RoundIndex - GroupDeciderRoundBase + 1;
    }

    /// <summary>What a match is called on a page, rather than the row's bracket name and numbers: <c>Group B</c>, <c>Final table</c>.</summary>
    public static class TournamentMatchLabel
    {
        /// <summary>
        /// A negative index marks a single league with no groups. Letters go past Z without limit.
        /// </summary>
        public static string GroupName(int groupIndex) => groupIndex < 0 ? "League" : $"Group {(char)('A' + groupIndex)}";

        public static bool IsFreeOrderGroupGame(TournamentMatch m)
            => m != null && m.Bracket == "group" && !m.IsGroupDecider();

        public static string Stage(TournamentMatch m)
        {
            if (m == null) return "";
            if (m.Ffa != null)
                return m.Ffa.IsFinal ? "Final table"
                    : $"Round {m.RoundIndex + 1} · {(m.Ffa.IsSecondChance ? "Second chance" : TournamentFfaLayout.TableName(m.Position))}";
            switch (m.Bracket)
            {
                case "group":
                    return m.IsGroupDecider() ? $"Group decider {m.DeciderNumber}" : GroupName(m.GroupIndex);
                case "grand_final": return "Grand final";
                case "losers": return $"Losers round {m.RoundIndex + 1}";
                case "swiss": return $"Swiss round {m.RoundIndex + 1}";
                case "rotation":
                    var label = TournamentRotationLayout.RoundName(m);
                    return label + (TournamentRotationLayout.IsFinalMatch(m) ? "" : $" · Match {m.Position + 1}");
                default: return $"Round {m.RoundIndex + 1}";
            }
        }
    }

    /// <summary>One team's factions against the other's.</summary>
    public class FactionMatchup
    {
        public List<int> A = new();   // one team's faction ids
        public List<int> B = new();   // the other's
    }

    /// <summary>The organiser's faction rules.</summary>
    public class FactionRules
    {
        public string Mode = "off";
        public List<int> Pool = new();
        public List<List<int>> TeamCombos = new();
        public List<FactionMatchup> FullMatchups = new();
        public bool NoMirror;
        public bool NoDoubles;
    }
}
