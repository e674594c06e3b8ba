using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Campaigns
{
    /// <summary>
    /// A campaign: a chain of maps, played in order.
    /// </summary>
    public class CampaignInfo
    {
        /// <summary>
        /// Each new instance gets a fresh id; a deserialised campaign overwrites it.
        /// </summary>
        public string Id = Guid.NewGuid().ToString();
        public string Name = "New campaign";
        public string Game = "BFME1";
        public string Side = "";
        public string Description = "";
        public string CoopArenaId = "";
        public List<CampaignMap> Maps = new List<CampaignMap>();
        public string PatchGuid = "";
        public string PatchVersion = "";
        public bool Enabled = true;
        /// <summary>Colour per player slot, across every map of the campaign.</summary>
        public List<string> FixedColorByPlayerIndex;
        public int SortIndex;

        public CampaignInfo()
        {
            FixedColorByPlayerIndex = new List<string>();
        }
    }

    /// <summary>One map of a campaign.</summary>
    public class CampaignMap
    {
        /// <summary>
        /// Position of the map in the campaign's play order.
        /// </summary>
        public int OrderIndex;
        public string MapId = "";
        public string DisplayName = "";
        public string ImageUrl = "";
        public string PicUrl = "";
        public string PatchGuid = "";
        public string PatchVersion = "";
        public int MinPlayers = 2;
        public int MaxPlayers = 2;
        /// <summary>"free", "fixed" or "side".</summary>
        public string FactionRule = "free";
        /// <summary>
        /// Indexed by player slot; read when FactionRule is "fixed".
        /// </summary>
        public List<int> FixedFactionByPlayerIndex = new List<int>();
        /// <summary>
        /// Faction ids offered when FactionRule is "side".
        /// </summary>
        public List<int> SideFactionIds = new List<int>();
        public List<int> FixedSpots = new List<int>();
        public List<CoopCompSlot> CompSlots = new List<CoopCompSlot>();
        /// <summary>"completion" or "score".</summary>
        public string WinMetric = "completion";
        /// <summary>When non-empty, the map cannot be played and this says why.</summary>
        public string UnavailableReason = "";

        /// <summary>
        /// Any non-empty reason makes the map unavailable; null counts as available.
        /// </summary>
        public bool IsAvailable() => string.IsNullOrEmpty(UnavailableReason);
    }

    public class CoopCompSlot
    {
        /// <summary>
        /// -1 in FactionId or Spot means no value set.
        /// </summary>
        public int FactionId = -1;
        public int Spot = -1;
        public int Team = 1;
    }

    /// <summary>
    /// One player's progress through a campaign.
    /// </summary>
    public class CampaignProgress
    {
        /// <summary>Result per map.</summary>
        public Dictionary<string, CampaignMapResult> PerMap = new Dictionary<string, CampaignMapResult>();
        /// <summary>
        /// How far along the map order the player has unlocked.
        /// </summary>
        public int UnlockedMapIndex;
        public string CampaignId = "";
    }

    public class CampaignMapResult
    {
        public bool Completed;
        /// <summary>
        /// Time in milliseconds; 0 on a fresh result.
        /// </summary>
        public long BestTimeMs;
        public long CompletedAtMs;
    }

    /// <summary>One ladder row: a pair, its placement, and its best time.</summary>
    public class CampaignLeaderboardEntry
    {
        /// <summary>
        /// Ranks pair runs; both players count as one row.
        /// </summary>
        public int Rank;
        public long BestTimeMs;
        public long AchievedAtMs;
        public string Player1Uuid = "";
        public string Player1Name = "";
        public string Player2Uuid = "";
        public string Player2Name = "";
    }

    /// <summary>One individual row: a player, their placement, and their total time.</summary>
    public class CampaignRecordEntry
    {
        public int Rank;
        public long TotalTimeMs;
        public long AchievedAtMs;
        public string PlayerUuid = "";
        public string DisplayName = "";
    }

    /// <summary>Players online and the count per queue.</summary>
    public class CampaignQueueStatus
    {
        public int Online;
        /// <summary>
        /// Player count per queue, keyed by queue name.
        /// </summary>
        public Dictionary<string, int> Queues = new Dictionary<string, int>();
    }

    /// <summary>A player found in a campaign-progress search.</summary>
    public class CampaignAdminPlayerHit
    {
        public string Uuid = "";
        public string DisplayName = "";
    }

    /// <summary>A player's progress across campaigns.</summary>
    public class CampaignAdminPlayerProgress
    {
        public string Uuid = "";
        public string DisplayName = "";
        public List<CampaignProgress> Progress = new List<CampaignProgress>();
    }
}
