using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.CustomMaps;

/// <summary>One row of a map's fastest-time leaderboard: the team that cleared it
/// fastest, its members (uuids link profiles), and when that was.</summary>
public class CustomMapLeaderboardEntry
{
    public string MapId = "";
    public string TeamKey = "";
    public long BestTimeMs;
    public long AchievedAtMs;
    public int Rank;
    public List<string> MemberUuids = new List<string>();
    public List<string> MemberNames = new List<string>();
}

/// <summary>One row of a versus-mode board: a player's record on this map.</summary>
public class CustomMapVersusRecord
{
    public string MapId = "";
    public string PlayerUuid = "";
    public string DisplayName = "";
    public int Wins;
    public int Losses;
    public long FastestWinMs;
    public int Rank;
}

/// <summary>One playlist's queue, shown on the catalog's queue cards.</summary>
public class CustomMapQueueStatus
{
    public int Players;
    public int Searching;
    public int MapCount;
}

/// <summary>Live queue snapshot for the catalog's button counters.</summary>
public class CustomMapsOverview
{
    public int Online;
    public int Searching;
    public List<CustomMapQueueStatus> Queues = new List<CustomMapQueueStatus>();
}

/// <summary>One addon mod the map form's setup notes can name.</summary>
public class CustomMapAddonOption
{
    public int Game;
    public string Guid = "";
    public string Name = "";
    public List<string> Dependencies = new List<string>();
}

/// <summary>One map/patch the map form's Patch MAP field can target.</summary>
public class CustomMapPatchMap
{
    public string Id = "";
    public string Name = "";
}

/// <summary>The choice lists the custom-map upload form renders from.</summary>
public class CustomMapSetupOptions
{
    public List<CustomMapAddonOption> Addons = new List<CustomMapAddonOption>();
    public List<CustomMapPatchMap> PatchMaps = new List<CustomMapPatchMap>();
}

/// <summary>Everything the custom maps browser needs in one payload: the maps
/// for one game, the shared queue counters, and the viewer's own
/// play totals (all zero when signed out).</summary>
public class CustomMapsCatalog
{
    public string Game = "";
    public string ArenaId = "";
    public int Online;
    public int Searching;
    public int RandomSearching;
    public List<CustomMapCard> Maps = new List<CustomMapCard>();
    /// <summary>
    /// Never null by default; a signed-out viewer gets an all-zero totals object.
    /// </summary>
    public CustomMapPlayerTotals Me = new CustomMapPlayerTotals();

    /// <summary>
    /// Map searches per game key, for the game tabs.
    /// </summary>
    public Dictionary<string, int> LiveMapsByGame
        = new Dictionary<string, int>();
    public List<CustomMapLiveQueue> Queues
        = new List<CustomMapLiveQueue>();
    /// <summary>
    /// Server clock at build time, so the client can measure StartsAtMs countdowns against it
    /// rather than its own clock.
    /// </summary>
    public long ServerNowMs;
}

/// <summary>One map's card: the listing fields plus its queue demand,
/// its scoring record holders and the viewer's own record on it.</summary>
public class CustomMapCard
{
    public string Id = "";
    public string DisplayName = "";
    public string Description = "";
    public string HowToPlay = "";
    public string Kind = "";
    public string Author = "";
    public string SourceUrl = "";
    public string Game = "";
    public string Mode = "";
    public string WinMetric = "";
    /// <summary>
    /// Both player bounds default to 2, so an unset card reads as a 2-player map.
    /// </summary>
    public int MinPlayers = 2;
    public int MaxPlayers = 2;
    public string ImageUrl = "";
    public string PicUrl = "";
    public string PatchName = "";
    /// <summary>
    /// New cards are in the random pool unless turned off.
    /// </summary>
    public bool InRandomPool = true;

    /// <summary>Army selection shape: "fixed", "pick" (one from the list at
    /// match start), "distinct" (each different), "free", "random" (one
    /// random army at reveal).</summary>
    public string FactionRule = "free";

    /// <summary>Allowed (fixed/pick) or available (distinct) army ids — BFME1:
    /// Rohan 3, Gondor 4, Isengard 5, Mordor 6; BFME2: 3,5,6,7,8,9; RotWK:
    /// 3,5,6,7,8,9,10.</summary>
    public List<string> Armies = new List<string>();
    public int StartingMoney;
    public int CommandPoints;
    public bool RingHeroes;
    public bool OpenSeatsPick;
    public bool NeedsComputer;
    public int MinClearSeconds;
    public int Searching;
    public int Plays;
    public int Clears;
    public bool HasScoring;
    /// <summary>
    /// The record holders for this time are in RecordNames.
    /// </summary>
    public long RecordMs;
    public List<string> RecordNames = new List<string>();
    /// <summary>
    /// The My* fields stay 0 for a signed-out viewer.
    /// </summary>
    public int MyPlays;
    public int MyClears;
    public int MyFails;
    public long MyBestMs;
    public long MyLastPlayedMs;
}

public class CustomMapPlayerTotals
{
    public int Plays;
    public int Clears;
    public int Fails;
    public int MapsPlayed;
    public int MapsCleared;
    public long TimePlayedMs;
}

/// <summary>One map's leaderboard page: the standings and this map's own
/// recent games.</summary>
public class CustomMapBoard
{
    public string MapId = "";

    /// <summary>"clears" = the best-time ladder (Teams); otherwise the
    /// per-player record ladder (Players).</summary>
    public string Metric = "";
    public List<CustomMapLeaderboardEntry> Teams = new List<CustomMapLeaderboardEntry>();
    public List<CustomMapVersusRecord> Players = new List<CustomMapVersusRecord>();
    public List<CustomMapRecentPlay> Recent = new List<CustomMapRecentPlay>();
}

public class CustomMapRecentPlay
{
    public long PlayedAtMs;
    public long DurationMs;
    public string Outcome = "";
    public List<string> Names = new List<string>();
}

/// <summary>Live match setup for a player still searching, plus the ready
/// count behind the ready-up screen. Have 0 = no such queue.
/// StartsInSeconds is -1 while no start is committed.</summary>
public class CustomMapQueueProgress
{
    public string MapId = "";
    public bool Random;
    /// <summary>
    /// 0 here means the player is in no queue, whatever the other fields hold.
    /// </summary>
    public int Have;
    public int Min;
    public int Max;
    public int MapMin;
    public int MapMax;
    public int MyMinimum;
    public string MapName = "";
    public long QueuedAtMs;
    /// <summary>
    /// -1 until a start is committed. Check for it before showing a countdown.
    /// </summary>
    public int StartsInSeconds = -1;
    public int Ready;
    public bool IAmReady;
}

/// <summary>The live queue counters: total and random searchers, searchers per
/// map, and the forming queues.</summary>
public class CustomMapsQueueSnapshot
{
    public int Searching;
    public int RandomSearching;
    public long ServerNowMs;
    public Dictionary<string, int> PerMap = new Dictionary<string, int>();
    public List<CustomMapLiveQueue> Queues = new List<CustomMapLiveQueue>();
}

/// <summary>One forming queue: its map, who is in it and when it starts.</summary>
public class CustomMapLiveQueue
{
    public string MapId = "";
    public string MapName = "";
    public bool Random;
    public int Have;
    public int Min;
    public int Max;
    /// <summary>
    /// Server-clock milliseconds. Compare against the snapshot's ServerNowMs.
    /// </summary>
    public long StartsAtMs;
    public int Ready;
    /// <summary>
    /// Names and Uuids run in parallel, one entry per queued player.
    /// </summary>
    public List<string> Names = new List<string>();
    public List<string> Uuids = new List<string>();
}

/// <summary>A player's request to add a custom map, with its archive details
/// and review state.</summary>
public class CustomMapRequest
{
    public long Id;
    public long CreatedAtMs;
    public string SubmitterUuid = "";
    public string SubmitterName = "";
    public string Game = "";
    public string PatchKey = "";
    public string PatchLabel = "";
    public string MapName = "";
    public string Author = "";
    public string Description = "";
    public string Mode = "";
    public int MinPlayers = 2;
    public int MaxPlayers = 2;
    public bool NeedsComputer;
    public string SourceUrl = "";
    public string Notes = "";
    public string FileName = "";
    public long FileSize;
    /// <summary>
    /// Hash of the uploaded archive, alongside FileName and FileSize.
    /// </summary>
    public string FileSha256 = "";
    /// <summary>
    /// Paths listed inside the archive.
    /// </summary>
    public List<string> Entries = new List<string>();
    /// <summary>
    /// New requests start as "pending".
    /// </summary>
    public string Status = "pending";
    public string AdminNote = "";
    public string ReviewedByName = "";
    public long ReviewedAtMs;
}

/// <summary>One patch a map request can target.</summary>
public class CustomMapPatchChoice
{
    public string Key = "";
    public string Label = "";
    public string Game = "";
}

/// <summary>Fixed rules and choice lists for custom maps.</summary>
public static class CustomMapRules
{
    /// <summary>
    /// The army-pick window, in seconds.
    /// </summary>
    public const int ArmyPickSeconds = 40;
    /// <summary>
    /// 25 MiB, i.e. 25 × 1024 × 1024 = 26,214,400 bytes.
    /// </summary>
    public const int MaxArchiveBytes = 25 * 1024 * 1024;
    /// <summary>
    /// Per-player limits on open and daily requests, as counts.
    /// </summary>
    public const int MaxPendingPerPlayer = 3;
    public const int MaxRequestsPerDay = 5;

    /// <summary>
    /// The game keys that ArmyName and ArmyIds compare against, with the same case.
    /// </summary>
    public static readonly string[] Games = new string[] { "BFME1", "BFME2", "RotWK" };
    /// <summary>
    /// The cutoff ShowNewTag compares against. It is in UTC, so callers must pass a UTC time.
    /// </summary>
    public static readonly DateTime NewTagUntilUtc = new DateTime(2027, 1, 31, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// These option arrays are shared static instances. Writing into an element changes it for
    /// every caller.
    /// </summary>
    public static readonly int[] MoneyOptions = new int[] { 500, 750, 1000, 1200, 1400, 1600, 1800, 2000, 2500, 3000, 4000 };
    public static readonly int[] CommandPointOptions = new int[] { 33, 50, 100, 200, 400, 800, 10000 };
    public static readonly string[] AllowedExtensions = new string[] { ".map", ".tga", ".ini", ".str", ".txt", ".bmp", ".png", ".jpg", ".jpeg", ".rtf", ".wak" };

    /// <summary>
    /// The comparison is strict: at exactly NewTagUntilUtc, and at any later time, this returns
    /// false.
    /// </summary>
    public static bool ShowNewTag(DateTime utcNow)
    {
        return utcNow < NewTagUntilUtc;
    }

    /// <summary>
    /// Lowercased with the invariant culture, so "BFME2" gives "custommaps-bfme2" on every machine.
    /// A null game gives "custommaps-".
    /// </summary>
    public static string ArenaIdFor(string game)
    {
        return "custommaps-" + (game ?? "").ToLowerInvariant();
    }

    /// <summary>
    /// Only an exact, case-sensitive "BFME1" uses the first table. Any other game, null included,
    /// uses the BFME2/RotWK table. An id missing from the table comes back as "#" plus the id, e.g.
    /// "#12".
    /// </summary>
    public static string ArmyName(string game, int id)
    {
        if (game == "BFME1")
        {
            return id switch
            {
                3 => "Rohan",
                4 => "Gondor",
                5 => "Isengard",
                6 => "Mordor",
                _ => "#" + id,
            };
        }

        // In this table, 10 (Angmar) is named for any game other than BFME1, even though ArmyIds
        // lists 10 only for RotWK.
        return id switch
        {
            3 => "Men",
            5 => "Elves",
            6 => "Dwarves",
            7 => "Isengard",
            8 => "Mordor",
            9 => "Goblins",
            10 => "Angmar",
            _ => "#" + id,
        };
    }

    /// <summary>The card's setup notes: how armies are chosen, then the
    /// starting money and command points when the map sets them.</summary>
    public static List<string> SetupLines(CustomMapCard m, Func<string, object, string> t)
    {
        // Each line is produced by the caller's translator t(key, args). Passing null args means
        // the text has no placeholders.
        var lines = new List<string>();
        // A null Armies list is treated like an empty one, so armies is "" and the "any" wording
        // is used.
        string armies = string.Join(", ", m.Armies ?? new List<string>());

        // A null or unknown FactionRule, and "free", all fall through to the default branch, which
        // shows the by-map wording.
        switch (m.FactionRule)
        {
            case "pick":
                lines.Add(armies != "" ? t("customMaps.armyPickFrom", new { armies }) : t("customMaps.armyPickAny", null));
                break;
            case "distinct":
                lines.Add(armies != "" ? t("customMaps.armyDistinct", new { armies }) : t("customMaps.armyDistinctAny", null));
                break;
            case "fixed":
                // "fixed" with no armies listed reads the same as a "pick" with no list, and the
                // OpenSeatsPick note is skipped.
                if (armies == "")
                {
                    lines.Add(t("customMaps.armyPickAny", null));
                    break;
                }
                lines.Add(t("customMaps.armyFixed", new { armies }));
                // The open-seats note only appears after a non-empty fixed list.
                if (m.OpenSeatsPick)
                    lines.Add(t("customMaps.armyOpenSeatsPick", null));
                break;
            case "random":
                lines.Add(t("customMaps.armyRandom", null));
                break;
            default:
                lines.Add(t("customMaps.armyByMap", null));
                break;
        }

        // The money/command-point line appears only when StartingMoney is positive. CommandPoints
        // is passed as is, even when it is 0.
        if (m.StartingMoney > 0)
            lines.Add(t(m.RingHeroes ? "customMaps.setupRulesRingOn" : "customMaps.setupRulesRingOff",
                new { money = m.StartingMoney, commandPoints = m.CommandPoints }));

        return lines;
    }

    /// <summary>
    /// Each call returns a new array, so callers may change it. The match is case-sensitive, and
    /// any game other than "BFME1" or "RotWK" (null included) gets the BFME2 set.
    /// </summary>
    public static int[] ArmyIds(string game)
    {
        if (game == "BFME1")
            return new int[] { 3, 4, 5, 6 };
        if (game == "RotWK")
            return new int[] { 3, 5, 6, 7, 8, 9, 10 };
        return new int[] { 3, 5, 6, 7, 8, 9 };
    }

    /// <summary>
    /// Takes a CustomMap, not a CustomMapCard. A null map gives 300. A positive per-map value wins.
    /// Otherwise "coop" maps need 300 s (5 min) and every other mode 180 s (3 min). A zero or
    /// negative MinClearSeconds counts as unset.
    /// </summary>
    public static int MinClearSeconds(CustomMap m)
    {
        if (m == null)
            return 300;
        if (m.MinClearSeconds > 0)
            return m.MinClearSeconds;
        return m.Mode == "coop" ? 300 : 180;
    }
}
