/*
 * Holds a quickmatch arena's settings: competitive and smurf flags, a timeouts string, its
 * gamemodes, rotating tips and optional clan wars. LaddersWithoutRankedQueue checks the gamemodes
 * as a set, because several gamemodes can share one ladder key.
 */
using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Arenas.Quickmatch;

public struct QuickmatchArenaConfig
{
    public bool IsCompetetitive;
    
    public bool NoSmurfs;

    public string Timeouts;

    public List<QuickmatchGamemode> Gamemodes;

    public List<string> TipsAndRules;

    public int TipsAndRulesCycleInterval;

    public ClanWarsArenaConfig? ClanWars;

    // Ladder keys that no gamemode offers a ranked queue for.
    public HashSet<string> LaddersWithoutRankedQueue()
    {
        var stranded = new HashSet<string>();
        if (Gamemodes == null) { return stranded; }

        // The first pass collects every key that some gamemode ranks on, and the second reports
        // the rest. If two modes share key X and only one of them is ranked, X is not reported.
        var publishing = new HashSet<string>();
        foreach (var g in Gamemodes) { if (g.HasRankedQueue()) { publishing.Add(g.GetLadderKey()); } }
        foreach (var g in Gamemodes)
        {
            var key = g.GetLadderKey();
            if (!publishing.Contains(key)) { stranded.Add(key); }
        }
        return stranded;
    }

    /// <summary>
    /// NoSmurfs and ClanWars are not assigned here, so they keep false and null.
    /// </summary>
    public QuickmatchArenaConfig(bool isCompetetive, string timeouts, List<QuickmatchGamemode> gamemodes, List<string> tipsAndRules, int tipsAndRulesCycleInterval)
    {
        this.IsCompetetitive = isCompetetive;
        this.Timeouts = timeouts;
        this.Gamemodes = gamemodes;
        this.TipsAndRules = tipsAndRules;
        this.TipsAndRulesCycleInterval = tipsAndRulesCycleInterval;
    }

    public QuickmatchArenaConfig()
    {
        this.IsCompetetitive = true;
        this.Timeouts = "45,140,130,90";
        // A new arena starts with a single default gamemode and no tips.
        this.Gamemodes = new List<QuickmatchGamemode>
        {
            new QuickmatchGamemode()
        };
        this.TipsAndRules = new List<string>();
        this.TipsAndRulesCycleInterval = 10;
    }
}
