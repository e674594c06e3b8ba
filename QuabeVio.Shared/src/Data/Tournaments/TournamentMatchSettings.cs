/*
 * Holds a tournament's match configuration as public mutable fields, most with defaults set at
 * construction, grouped into maps, armies, hosting, people, groups, roster, scheduling and game
 * sizes. ClanRosterLimit works out a per-team roster limit from ClanRosterCap and the team size.
 * CarryEndpointOwnedFields copies a fixed set of fields from one instance onto another.
 * MatchupOverride entries sit in MatchupOverrides, each carrying its own rounds, maps and faction
 * rules.
 */
using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>
/// An entry of MatchupOverrides that pairs an Id with round and map lists and a FactionRules of its
/// own, all initialised non-null.
/// </summary>
public class MatchupOverride
{
    public string Id = "";
    public List<string> Rounds = [];
    public List<string> Maps = [];
    public FactionRules Rules = new();
}

public class TournamentMatchSettings
{
    public bool AllowMapRepeat;
    public int JoinMinGamesPlayed;
    /// Joining players must be on the tournament's Discord server.
    public bool JoinRequireDiscordMember;
    public bool NoSmurfs;
    /// FFA round settings.
    public TournamentFfaSettings Ffa;
    /// Rotation-cup settings.
    public TournamentRotationSettings Rotation;
    /// Swiss-system settings.
    public TournamentSwissSettings Swiss;
    public bool AllowNeutralHostRegularGames;

    public bool GroupStage;
    /// When registration closes (epoch ms).
    public long SignupCloseAtMs;
    public int SubCutoffFromRound;
    public bool RequireCountry;
    public bool AllowTeamNames;
    public bool AllowPlayerAvailability;
    public bool ForceScheduling;
    public bool GrandFinalUpperAdvantage;

    /// Series rules for the double-elimination losers bracket.
    public TournamentRoundRules LosersBracketRules;
    /// Series rules for the double-elimination losers final.
    public TournamentRoundRules LosersFinalRules;
    /// Series rules for the double-elimination grand final.
    public TournamentRoundRules GrandFinalRules;
    public bool AllowRematch;

    /// Per-team cap on clan roster members; 0 or less uses a limit derived from the team size.
    public int ClanRosterCap;

    /// <summary>
    /// These three are nullable, so null is a separate state from zero or false, and they start as
    /// null.
    /// </summary>
    public int? CommandPointFactor;
    public int? InitialResources;
    public bool? AllowRingHeroes;

    /// <summary>
    /// With no positive cap, the limit is the larger of double the team size and one more than the
    /// team size: team size 3 gives max(6, 4) = 6, and team size 1 gives max(2, 2) = 2. A positive
    /// cap is raised to at least the team size, so cap 2 with team size 4 gives 4.
    /// </summary>
    public int ClanRosterLimit(int teamSize) {
        if (ClanRosterCap <= 0)
            return Math.Max(teamSize * 2, teamSize + 1);
        return Math.Max(ClanRosterCap, teamSize);
    }

    /// Copies the endpoint-owned fields from keep onto target.
    public static void CarryEndpointOwnedFields(TournamentMatchSettings keep, TournamentMatchSettings target)
    {
        // If either argument is null, nothing is copied and no error is raised.
        if (keep == null || target == null)
            return;
        // Lists and dictionaries are assigned by reference, so afterwards target and keep share
        // the same collections and changing one changes the other. Fields not named below keep
        // target's own values.
        target.PrizeDistribution = keep.PrizeDistribution;
        target.CoOrganizerUuids = keep.CoOrganizerUuids;
        target.TrustedObserverUuids = keep.TrustedObserverUuids;
        target.NeutralHostUuids = keep.NeutralHostUuids;
        target.GrandFinalUpperAdvantage = keep.GrandFinalUpperAdvantage;
        target.AllowPlayerAvailability = keep.AllowPlayerAvailability;
        target.SchedulingMode = keep.SchedulingMode;
        target.ForceScheduling = keep.ForceScheduling;
        target.LosersBracketRules = keep.LosersBracketRules;
        target.LosersFinalRules = keep.LosersFinalRules;
        target.GrandFinalRules = keep.GrandFinalRules;
        target.MatchupOverrides = keep.MatchupOverrides;
        target.ManualGroups = keep.ManualGroups;
        target.FfaManualTables = keep.FfaManualTables;
        target.PreDraw = keep.PreDraw;
        target.RotationFinalists = keep.RotationFinalists;
        target.SwissTiers = keep.SwissTiers;
    }

    // ---- Maps ----

    public List<string> MapPool = [];
    /// <summary>
    /// These selection and mode settings are plain strings, and this class does not check them
    /// against any set of allowed values.
    /// </summary>
    public string MapSelection = "random";
    public string DeciderMapMode_ = "same";
    public string DeciderMapId = "";
    public bool MapBeforeArmies = true;

    // ---- Armies ----

    public string Armies = "player_pick";
    public List<int> AllowedArmies = [];
    public FactionRules FactionRules = new();
    public List<MatchupOverride> MatchupOverrides = [];

    public Dictionary<string, PreDrawStageRule> PreDraw = [];

    public List<string> RotationFinalists = [];

    public List<List<string>> FfaManualTables = [];

    public Dictionary<string, int> SwissTiers = [];

    // ---- Colors ----

    public string Colors = "player_pick";

    // ---- Hosting ----

    public List<string> NeutralHostUuids = [];
    public string SpotSelection = "random";
    public string DeciderSpotMode_ = "same";

    // ---- People ----

    public List<string> CoOrganizerUuids = [];
    public List<string> TrustedObserverUuids = [];

    // ---- Groups ----

    public string GroupLayout = "auto";
    public int GroupSize = 4;
    public int GroupAdvancers = 2;
    public List<List<string>> ManualGroups = [];

    // ---- Roster ----

    public bool AllowSubstitutions = true;

    public bool UseReserves = true;
    /// Tournament prize distribution in percentages.
    public List<int> PrizeDistribution = [];

    // ---- Scheduling & attendance ----

    public string SchedulingMode = "off";

    // ---- History ----

    public string ClanTitle = "";

    // ---- Game Size Options ----
    public List<int> GameSizes = [];
}
