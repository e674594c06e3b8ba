/*
 * Holds one arena's ladder: standings keyed by player uuid, the last wipe time, the qualification
 * threshold, decay history, per-player last activity and the season policy. Each With... method
 * and AsWiped returns a new LadderInfo through the full constructor instead of editing this one,
 * and most of them pass the same collection references along. Wipe dates are unix-millisecond
 * strings, compared numerically with replay and decay-event dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuabeVio.Shared.Data.Accounts;
using QuabeVio.Shared.Data.Replays;
using PlayerUuid = string;
using Timestamp = string;

namespace QuabeVio.Shared.Data.Ladders;

public struct LadderInfo
{
    public string ArenaId = ""; // uuid of arena
    public string Gamemode = "";
    public Dictionary<PlayerUuid, LadderPlayerData> PlayerPositions = new Dictionary<string, LadderPlayerData>();
    /// <summary>
    /// Unix ms as a decimal string; an empty value means never wiped and is read as 0.
    /// </summary>
    public string LastWipedDate = "";
    public int QualificationRounds = 0;

    // Activity-based score decay. All defaulted so existing constructor/call sites are unaffected.
    public List<DecayEvent> DecayHistory = new List<DecayEvent>();
    public Dictionary<PlayerUuid, long> LastActiveByPlayerMs = new Dictionary<PlayerUuid, long>();
    public LadderSeasonConfig SeasonConfig = LadderSeasonConfig.None;
    
    /// <summary>
    /// Null optional collections become fresh empty ones and a null season config becomes None, so
    /// those members are never null after this constructor.
    /// </summary>
    public LadderInfo(string arenaId, string gamemode, Dictionary<PlayerUuid, LadderPlayerData> playerPositions, string lastWipedDate, int qualificationRounds, List<DecayEvent>? decayHistory = null, Dictionary<PlayerUuid, long>? lastActiveByPlayerMs = null, LadderSeasonConfig? seasonConfig = null)
    {
        ArenaId = arenaId;
        Gamemode = gamemode;
        PlayerPositions = playerPositions;
        LastWipedDate = lastWipedDate;
        QualificationRounds = qualificationRounds;
        DecayHistory = decayHistory ?? new List<DecayEvent>();
        LastActiveByPlayerMs = lastActiveByPlayerMs ?? new Dictionary<PlayerUuid, long>();
        SeasonConfig = seasonConfig ?? LadderSeasonConfig.None;
    }
    
    /// <summary>
    /// Only a replay dated strictly after the wipe counts, so one stamped exactly at the wipe is
    /// excluded; both dates must parse as long, or this throws.
    /// </summary>
    public bool IsReplayAfterWipe(ReplayInfo replay) => (string.IsNullOrEmpty(LastWipedDate) ? 0 : long.Parse(LastWipedDate)) < long.Parse(replay.Date);
    public bool IsDecayEventAfterWipe(DecayEvent ev) => (string.IsNullOrEmpty(LastWipedDate) ? 0L : long.Parse(LastWipedDate)) < ev.Date;
    
    /// <summary>
    /// An unknown uuid yields a fresh default entry (score 1000, rank -1) that is not added to the
    /// dictionary.
    /// </summary>
    public LadderPlayerData GetPlayer(string playerUuid) => PlayerPositions.ContainsKey(playerUuid) ? PlayerPositions[playerUuid] : new LadderPlayerData(playerUuid);

    public LadderInfo WithPlayerPositionsOrdered()
    {
        var playerPositions = PlayerPositions.OrderByDescending(x => x.Value.Score).ToDictionary(x => x.Key, x => x.Value);
        
        // update all ranks
        var currentRank = 0;
        foreach (var uuid in playerPositions.Keys)
        {
            // Example with QualificationRounds 3: scores 1500 (5 games), 1400 (2 games) and 1300
            // (4 games) get ranks 1, -1 and 2, so unqualified players don't use up a rank number.
            if (playerPositions[uuid].TotalGamesPlayed < QualificationRounds)
            {
                playerPositions[uuid] = playerPositions[uuid].WithNewRank(-1);
            }
            else
            {
                currentRank++;
                playerPositions[uuid] = playerPositions[uuid].WithNewRank(currentRank);
            }
        }
        
        return new LadderInfo(ArenaId, Gamemode, playerPositions, LastWipedDate, QualificationRounds, DecayHistory, LastActiveByPlayerMs, SeasonConfig);
    }

    public LadderInfo WithUpdatedDisplayNames(Func<LadderPlayerData, PlayerAccountPublicInfo> playerDisplayNameUpdateFunc) =>
        new(ArenaId, Gamemode, PlayerPositions.ToDictionary(x => x.Key, x => x.Value.WithNewPlayerData(playerDisplayNameUpdateFunc(x.Value))), LastWipedDate, QualificationRounds, DecayHistory, LastActiveByPlayerMs, SeasonConfig);
    
    public LadderInfo WithEmptyPositions() =>
        new(ArenaId, Gamemode, new Dictionary<PlayerUuid, LadderPlayerData>(), LastWipedDate, QualificationRounds, DecayHistory, LastActiveByPlayerMs, SeasonConfig);

    // Deep-copies the mutable collections so an in-place mutation on the copy can't
    // bleed into the source instance.
    public LadderInfo WithFullyIndependentCollections() =>
        new(ArenaId, Gamemode, new Dictionary<PlayerUuid, LadderPlayerData>(PlayerPositions ?? new()), LastWipedDate, QualificationRounds,
            new List<DecayEvent>(DecayHistory ?? new()), new Dictionary<PlayerUuid, long>(LastActiveByPlayerMs ?? new()), SeasonConfig);
    
    public LadderInfo WithNewNumberOfQualificationRounds(int qualificationRounds) =>
        new(ArenaId, Gamemode, PlayerPositions, LastWipedDate, qualificationRounds, DecayHistory, LastActiveByPlayerMs, SeasonConfig);

    public LadderInfo WithNewSeasonConfig(LadderSeasonConfig seasonConfig) =>
        new(ArenaId, Gamemode, PlayerPositions, LastWipedDate, QualificationRounds, DecayHistory, LastActiveByPlayerMs, seasonConfig);
    
    /// <summary>
    /// Clears standings, decay history and activity, stamps the wipe with the current time in unix
    /// ms, and keeps the qualification rounds and season config.
    /// </summary>
    public LadderInfo AsWiped() =>
        new(ArenaId, Gamemode, new Dictionary<PlayerUuid, LadderPlayerData>(), DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString(), QualificationRounds, new List<DecayEvent>(), new Dictionary<PlayerUuid, long>(), SeasonConfig);

}
