/*
 * Defines the co-op campaign statistics responses as public-field data classes. They cover
 * arena-wide totals with mission, funnel, activity and duo lists, one funnel per campaign with its
 * steps, and a player's personal progress, missions and partners. Collections start empty.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Statistics;

/// <summary>
/// Co-op campaign statistics: general usage plus per-campaign drop-off funnels
/// and pair stats.
/// </summary>
public class StatsCoopResponse
{
    public int TotalSessions;
    public int TotalCompletions;
    public int TotalPlayers;
    /// <summary>
    /// CompletionRate is stored as its own double beside the integer totals and is not computed
    /// from them here.
    /// </summary>
    public double CompletionRate;
    public int AvgDurationSeconds;
    public int MedianDurationSeconds;
    public long TotalTimePlayedSeconds;
    public List<StatsCoopMissionRow> Missions = new();
    public List<StatsCoopMissionRow> HardestMissions = new();
    public List<StatsCoopCampaignFunnel> Funnels = new();
    public List<StatsActivityPoint> ActivityDaily = new();
    public Dictionary<string, int> SessionsByCampaign = new();
    public List<StatsCoopDuoRow> TopDuos = new();
}

public class StatsCoopCampaignFunnel
{
    /// <summary>
    /// These four strings have no initialiser, so they are null until set, unlike the empty-string
    /// defaults in the clan-war rows.
    /// </summary>
    public string CampaignId;
    public string CampaignName;
    public string Game;
    public string Side;
    public int PlayersStarted;
    public List<StatsCoopFunnelStep> Steps = new();
}

/// <summary>Personal campaign-play stats.</summary>
public class StatsCoopPersonalResponse
{
    public int SessionsPlayed;
    public int Completions;
    public double CompletionRate;
    public long TotalTimeSeconds;
    public int MissionsCleared;
    public int MissionsTotal;
    public bool PartnersLocked;
    public int PartnersTotal;
    public List<StatsCoopCampaignProgress> Campaigns = new();
    public List<StatsCoopPersonalMissionRow> Missions = new();
    public List<StatsCoopPartnerRow> Partners = new();
}
