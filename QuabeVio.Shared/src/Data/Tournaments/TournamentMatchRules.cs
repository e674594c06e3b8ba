using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>
/// One drawn matchup: the armies of each side.
/// </summary>
public class DrawnMatchup
{
    public List<int> ArmiesA = [];
    public List<int> ArmiesB = [];
}

public static class TournamentPreDraw
{
    /// <summary>Pre-draw rule attached to the match's current stage, or an empty rule when none is set.</summary>
    public static PreDrawStageRule RuleForMatch(TournamentMatchSettings s, TournamentMatch m, int lastWinnersRound)
    {
        // Every early-out returns a fresh empty rule rather than null, so callers can read its
        // flags without a null check.
        if (s?.PreDraw is null || s.PreDraw.Count == 0 || m is null) return new PreDrawStageRule();
        foreach (string key in TournamentMatchups.RoundKeys(m, lastWinnersRound))
        {
            // Round keys are tried in order and the first configured rule with something set wins,
            // so key order decides precedence between stages.
            if (s.PreDraw.TryGetValue(key, out PreDrawStageRule rule) && rule is not null && rule.Any) return rule;
        }
        return new PreDrawStageRule();
    }

    /// <summary>
    /// The stage key the match's current draw belongs to — the first round key the configuration
    /// sets a rule for, falling back to "final" when present, else the first round key.
    /// </summary>
    public static string StageKeyOf(TournamentMatchSettings s, TournamentMatch m, int lastWinnersRound)
    {
        List<string> keys = TournamentMatchups.RoundKeys(m, lastWinnersRound);
        if (s?.PreDraw is not null)
        {
            foreach (string k in keys)
            {
                if (s.PreDraw.TryGetValue(k, out PreDrawStageRule rule) && rule is not null && rule.Any) return k;
            }
        }
        // When no key has a rule, "final" is preferred over the first key; with no keys at all the
        // result is the empty string.
        return keys.Contains("final") ? "final" : (keys.FirstOrDefault() ?? "");
    }

    /// <summary>The match's current draw, or null when none is drawn (or it no longer belongs to the match).</summary>
    public static TournamentMatchDraw Active(TournamentMatch m)
        => m?.Draw is { } d && d.IsFor(m) ? d : null;

    /// <summary>Whether the saved draw is missing anything the stage's rule requires.</summary>
    public static bool Missing(PreDrawStageRule rule, TournamentMatchDraw draw, TournamentMatch m)
        => rule is not null && (
            (rule.Matchups && (draw is null || !draw.HasMatchup || (draw.PerGame && draw.Games.Count != MapSlots(m)))) ||
            (rule.Maps && (draw is null || !draw.HasMaps || draw.Maps.Count != MapSlots(m))));

    /// <summary>
    /// Assigns a team's picked armies (DB ids) onto its members (account UUIDs): each member takes
    /// their own pick when it is in the lineup, every other member then takes the remaining picks in order.
    /// </summary>
    public static Dictionary<string, int> Split(
        List<int> lineup, List<string> members, Dictionary<string, int> picks)
    {
        Dictionary<string, int> split = [];
        if (lineup is null || members is null) return split;

        var remaining = new List<int>(lineup);
        foreach (string uuid in members)
        {
            // Removing the pick from the remaining list means a duplicate pick goes only to the
            // first member who claimed it; later claimants fall through to the fill pass.
            if (picks is not null && picks.TryGetValue(uuid, out int pick) && remaining.Remove(pick))
                split[uuid] = pick;
        }
        foreach (string uuid in members)
        {
            // Members left over once the lineup is used up get no entry, so the result can hold
            // fewer members than were passed in.
            if (split.ContainsKey(uuid) || remaining.Count == 0) continue;
            split[uuid] = remaining[0];
            remaining.RemoveAt(0);
        }
        return split;
    }

    /// <summary>
    /// Reproducibly splits a team's armies across its members with one shuffle. The seed makes the result the same for every client.
    /// </summary>
    public static Dictionary<string, int> RandomSplit(List<int> lineup, List<string> members, string seed)
    {
        Dictionary<string, int> split = [];
        if (lineup is null || members is null) return split;

        // Random is seeded from the first four bytes of a SHA-256 of the seed, so the same seed
        // string yields the same shuffle on every client.
        var rng = new Random(BitConverter.ToInt32(System.Security.Cryptography.SHA256.HashData(
            System.Text.Encoding.UTF8.GetBytes(seed ?? "")), 0));
        var deck = new List<int>(lineup);
        for (int i = deck.Count - 1; i > 0; i--) // Fisher-Yates, seeded
        {
            int j = rng.Next(0, i + 1);
            (deck[i], deck[j]) = (deck[j], deck[i]);
        }
        // Members are deduplicated and sorted ordinally so the assignment does not depend on the
        // order each client holds them in.
        List<string> ordered = members.Where(u => !string.IsNullOrEmpty(u)).Distinct().OrderBy(u => u, StringComparer.Ordinal).ToList();
        for (int i = 0; i < ordered.Count && i < deck.Count; i++)
            split[ordered[i]] = deck[i];
        return split;
    }

    /// <summary>Seed for a random army split: match + game + team + draw (time+drawer) — stable across clients.</summary>
    public static string RandomSplitSeed(string matchId, int game, string side, TournamentMatchDraw draw)
        => matchId + "|" + game + "|" + side + "|" + (draw?.DrawnAtMs ?? 0L) + "|" + (draw?.DrawnBy ?? "");

    /// <summary>
    /// Like <see cref="Split"/> but with one uuid fixed onto one army: the member who held that army takes
    /// the uuid's former one. Nothing changes when the uuid already has the army.
    /// </summary>
    public static Dictionary<string, int> Choose(
        List<int> lineup, List<string> members, Dictionary<string, int> picks, string uuid, int army)
    {
        Dictionary<string, int> split = Split(lineup, members, picks);
        // A uuid with no army in the split is left unassigned; nothing is forced onto it.
        if (!split.TryGetValue(uuid, out int heldArmy) || heldArmy == army) return split;

        // With no other holder, the uuid simply takes the army and its former one is freed, so no
        // two members end up sharing an army.
        string holder = split.FirstOrDefault(kv => kv.Key != uuid && kv.Value == army).Key;
        split[uuid] = army;
        if (holder is not null) split[holder] = heldArmy;
        return split;
    }

    /// <summary>Number of map slots the draw must hold — best-of, at least 1.</summary>
    public static int MapSlots(TournamentMatch m) => Math.Max(1, m?.BoX ?? 1);
}
