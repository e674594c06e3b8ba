/*
 * Defines one quickmatch gamemode: team or free-for-all size, matching and balancing settings,
 * polls, inactivity rules, economy, army bans, map pools and ranked or unranked options. Its
 * helpers derive behaviour from combinations of these flags: which queues exist, whether parties
 * can join, which ladder key it reports to, and which factions a random-only player may get.
 * Faction checks take candidate ids from the caller and drop negative ones, so RandomArmyTag in
 * BannedArmies acts as a marker rather than a faction. Free-for-all modes can have per-count map
 * pools that fall back to MapPool.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using QuabeVio.Shared.Data.Maps;

namespace QuabeVio.Shared.Data.Arenas.Quickmatch;

public struct QuickmatchGamemode
{
    public int Id;

    public string Name;

    public int PlayersNeeded; // 2 - 1vs1, 4 - 2vs2, 6 - 3vs3, etc...

    public bool FreeForAll;

    public string MatchingMode;

    public int BalancedMatchingModeQualificationRounds;

    public int BalancedMatchingModeMinSearchOffset;

    public int BalancedMatchingModeMaxSearchOffset;

    public string ReassignArmiesMode;

    public string ReassignHostMode;

    public string DrawAllowed;

    public int PollDuration;

    public bool PollAllowMajorityVote;

    public bool ShowNamesBeforeGame;

    public int InactivityPenalty;

    public int InactivityPeriod;

    public int CommandPointFactor;

    public int InitialResources;

    public bool AllowRingHeroes;

    public bool AllowSolosVsParties;

    public List<int> BannedArmies;

    public List<MapReference> MapPool;

    public List<FfaPerCountConfig> FfaPerCount;

    public string LadderTarget;

    public int FfaWaitVoteSeconds;

    public int FfaWaitFallbackSeconds;

    public bool AnonymizeNames;

    public bool NoParties;

    public bool AllowUnranked;

    public bool SoloLadder;

    public bool RankedOff;

    // Free-for-all gamemodes don't offer it.
    public int RandomWinBonusPct;

    public int RandomLossCutPct;

    public const int RandomBonusMaxPct = 50;

    public bool RandomOnly;

    public const int RandomArmyTag = -1;

    /// <summary>
    /// Checks only the RandomOnly flag, not the legacy ban-list form of random-only.
    /// </summary>
    public bool HasRandomBonus() => !FreeForAll && !RandomOnly
        && (RandomWinBonusPct > 0 || RandomLossCutPct > 0);

    // Legacy random-only: every candidate faction is banned while the Random army is not.
    public bool IsLegacyRandomOnly(IEnumerable<int> factionIds)
    {
        // For factions {0,1,2}, banning all three gives true and banning only 0 and 1 gives false.
        // An empty candidate list also gives false.
        var banned = BannedArmies ?? new List<int>();
        if (banned.Contains(RandomArmyTag)) { return false; }

        var list = DistinctFactionIds(factionIds);

        return list.Count > 0 && list.TrueForAll(banned.Contains);
    }

    public bool IsRandomOnly(IEnumerable<int> factionIds) => RandomOnly || IsLegacyRandomOnly(factionIds);

    // The factions a random-only player is drawn from; null when the gamemode is not random-only.
    public List<int>? RandomOnlyPool(IEnumerable<int> factionIds)
    {
        // Returns null when there are no candidate factions, even if RandomOnly is set. With
        // RandomOnly, factions {0,1,2} and bans {1} give {0,2}, and if every faction is banned the
        // whole list comes back instead of an empty pool. The legacy form returns the whole list.
        var list = DistinctFactionIds(factionIds);
        if (list.Count == 0) { return null; }
        if (RandomOnly)
        {
            var banned = BannedArmies ?? new List<int>();
            var inPool = list.FindAll(id => !banned.Contains(id));
            return inPool.Count > 0 ? inPool : list;
        }
        return IsLegacyRandomOnly(list) ? list : null;
    }

    private static List<int> DistinctFactionIds(IEnumerable<int> factionIds)
    {
        // Drops negative ids and repeats and keeps first-seen order. A null input gives an empty
        // list.
        var list = new List<int>();
        if (factionIds == null) { return list; }
        foreach (int id in factionIds)
        {
            if (id >= 0 && !list.Contains(id)) { list.Add(id); }
        }
        return list;
    }

    /// <summary>
    /// Setting ranked leaves both flags false, both sets only AllowUnranked, and unranked sets
    /// both. HasRankedQueue is false only when the unranked queue exists, so a mode always has at
    /// least one queue.
    /// </summary>
    public bool HasRankedQueue() => !RankedOff || !AllowUnranked;

    public bool HasUnrankedQueue() => AllowUnranked;

    public bool UnrankedOnly() => AllowUnranked && RankedOff;

    public string MatchKindsSetting() => UnrankedOnly() ? "unranked" : (AllowUnranked ? "both" : "ranked");

    /// <summary>
    /// Any string other than both or unranked clears both flags, which reads back as ranked.
    /// </summary>
    public void SetMatchKinds(string setting)
    {
        this.AllowUnranked = setting == "both" || setting == "unranked";
        this.RankedOff = setting == "unranked";
    }

    /// <summary>
    /// A two-player non-FFA mode takes no parties. Any FFA or larger team mode can, unless
    /// NoParties is set.
    /// </summary>
    public bool PartiesPossible() => !NoParties && (PlayersNeeded > 2 || FreeForAll);

    /// <summary>
    /// Unlike PartiesPossible, this excludes FFA, so an FFA mode can allow parties without being a
    /// party team mode.
    /// </summary>
    public bool IsPartyTeamMode() => !FreeForAll && PlayersNeeded >= 4 && !NoParties;

    public bool ShowsPartySoloCounts() => IsPartyTeamMode() && !AllowSolosVsParties;

    /// <summary>
    /// SoloLadder has no effect where parties are impossible, as in 1v1.
    /// </summary>
    public bool HasSoloLadder() => SoloLadder && PartiesPossible();


    /// <summary>
    /// The balancedMatchingModeGamesAsBegginer argument fills
    /// BalancedMatchingModeQualificationRounds. A null ffaPerCount or ladderTarget becomes an empty
    /// list or string, and the random-army fields stay zero or false.
    /// </summary>
    public QuickmatchGamemode(int id, string name, int playersNeeded, bool freeForAll, string matchingMode, int balancedMatchingModeGamesAsBegginer, int balancedMatchingModeMinSearchOffset, int balancedMatchingModeMaxSearchOffset, string reassignArmiesMode, string reassignHostMode, string drawAllowed, int pollDuration, bool pollAllowMajorityVote, bool showNamesBeforeGame, int inactivityPenalty, int inactivityPeriod, int commandPointFactor, int initialResources, bool allowRingHeroes, bool allowSolosVsParties, List<int> bannedArmies, List<MapReference> mapPool, List<FfaPerCountConfig>? ffaPerCount = null, string? ladderTarget = null, int ffaWaitVoteSeconds = 8, int ffaWaitFallbackSeconds = 30, bool anonymizeNames = false, bool noParties = false, bool allowUnranked = false, bool soloLadder = false, bool rankedOff = false)
    {
        this.Id = id;
        this.Name = name;
        this.PlayersNeeded = playersNeeded;
        this.FreeForAll = freeForAll;
        this.MatchingMode = matchingMode;
        this.BalancedMatchingModeQualificationRounds = balancedMatchingModeGamesAsBegginer;
        this.BalancedMatchingModeMinSearchOffset = balancedMatchingModeMinSearchOffset;
        this.BalancedMatchingModeMaxSearchOffset = balancedMatchingModeMaxSearchOffset;
        this.ReassignArmiesMode = reassignArmiesMode;
        this.ReassignHostMode = reassignHostMode;
        this.DrawAllowed = drawAllowed;
        this.PollDuration = pollDuration;
        this.PollAllowMajorityVote = pollAllowMajorityVote;
        this.ShowNamesBeforeGame = showNamesBeforeGame;
        this.InactivityPenalty = inactivityPenalty;
        this.InactivityPeriod = inactivityPeriod;
        this.CommandPointFactor = commandPointFactor;
        this.InitialResources = initialResources;
        this.AllowRingHeroes = allowRingHeroes;
        this.AllowSolosVsParties = allowSolosVsParties;
        this.BannedArmies = bannedArmies;
        this.MapPool = mapPool;
        this.FfaPerCount = ffaPerCount ?? new List<FfaPerCountConfig>();
        this.LadderTarget = ladderTarget ?? "";
        this.FfaWaitVoteSeconds = ffaWaitVoteSeconds;
        this.FfaWaitFallbackSeconds = ffaWaitFallbackSeconds;
        this.AnonymizeNames = anonymizeNames;
        this.NoParties = noParties;
        this.AllowUnranked = allowUnranked;
        this.SoloLadder = soloLadder;
        this.RankedOff = rankedOff;
    }

    /// <summary>
    /// Defaults give a balanced 1v1 with empty bans and pools. FreeForAll, SoloLadder, RankedOff
    /// and the random-army fields keep zero or false, so only a ranked queue is offered.
    /// </summary>
    public QuickmatchGamemode()
    {
        this.Id = 0;
        this.Name = "New Quickmatch Gamemode";
        this.MatchingMode = "balanced";
        this.BalancedMatchingModeQualificationRounds = 4;
        this.BalancedMatchingModeMinSearchOffset = 100;
        this.BalancedMatchingModeMaxSearchOffset = 100;
        this.PlayersNeeded = 2;
        this.ReassignArmiesMode = "4";
        this.ReassignHostMode = "once_per_player";
        this.DrawAllowed = "true";
        this.PollDuration = 60;
        this.PollAllowMajorityVote = true;
        this.ShowNamesBeforeGame = true;
        this.InactivityPenalty = 2;
        this.InactivityPeriod = 48;
        this.CommandPointFactor = 100;
        this.InitialResources = 1000;
        this.AllowRingHeroes = false;
        this.AllowSolosVsParties = false;
        this.BannedArmies = new List<int>();
        this.MapPool = new List<MapReference>();
        this.FfaPerCount = new List<FfaPerCountConfig>();
        this.LadderTarget = "";
        this.FfaWaitVoteSeconds = 8;
        this.FfaWaitFallbackSeconds = 30;
        this.AnonymizeNames = false;
        this.NoParties = false;
        this.AllowUnranked = false;
    }

    public QuickmatchGamemode WithNewId(int newId)
    {
        // Copying the struct leaves the original's Id unchanged, but the copy shares the same list
        // objects.
        var withNewId = this;

        withNewId.Id = newId;

        return withNewId;
    }

    /// <summary>
    /// A non-empty LadderTarget lets differently named gamemodes report to one ladder. Otherwise
    /// the name is the key, and a null name gives an empty key.
    /// </summary>
    public string GetLadderKey()
    {
        if (!string.IsNullOrEmpty(LadderTarget)) { return LadderTarget; }
        return Name ?? "";
    }

    /// <summary>
    /// Non-FFA modes give an empty list. Counts come back sorted ascending, with any duplicates
    /// kept.
    /// </summary>
    public List<int> GetFfaCounts()
    {
        var counts = new List<int>();
        if (!FreeForAll || FfaPerCount == null) { return counts; }
        foreach (var c in FfaPerCount) { counts.Add(c.PlayerCount); }
        counts.Sort();
        return counts;
    }

    /// <summary>
    /// Does not check FreeForAll. The first entry with a matching count wins, and a null pool there
    /// gives an empty list. With no match, for example count 6 when only 4 and 8 exist, MapPool is
    /// used.
    /// </summary>
    public List<MapReference> GetFfaMapPool(int count)
    {
        if (FfaPerCount != null)
        {
            foreach (var c in FfaPerCount) { if (c.PlayerCount == count) { return c.MapPool ?? new List<MapReference>(); } }
        }
        return MapPool ?? new List<MapReference>();
    }
}
