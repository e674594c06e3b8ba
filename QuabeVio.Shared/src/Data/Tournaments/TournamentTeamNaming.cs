using System.Collections.Generic;
using System.Linq;

namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>Team-name synthesis: a team's name, when not locked, is the members' display
/// names joined by " & " — with a budget-capped "+N" overflow ("A & B & C +3").
/// Precedence: name-locked stored name, else the synthesised roster form, else the
/// stored name, else "TBD". Compute-on-read — nothing is stored.</summary>
public static class TournamentTeamNaming
{
    public const string Separator = " & ";
    /// <summary>The tournament card's character budget.</summary>
    public const int BracketCardBudget = 26;
    /// <summary>The draw seat's character budget.</summary>
    public const int DrawSeatBudget = 30;
    /// <summary>No character budget: the full name is used.</summary>
    public const int Unlimited = 0;

    /// <summary>The full, uncompacted roster-derived name; blank names are skipped.</summary>
    public static string FromMembers(IEnumerable<string> memberNames)
    {
        if (memberNames == null) return "";
        // Blank names are dropped before joining, so a roster of only blank names yields "" and
        // Label falls back.
        return string.Join(Separator, memberNames.Where(x => !string.IsNullOrWhiteSpace(x)));
    }

    /// <summary>Compact the roster-derived name to a budget by shedding whole trailing
    /// members into a trailing " +N" ("A & B & C +3"). Order-preserving; never drops below
    /// the first member. budget ≤ 0 = no constraint.</summary>
    public static string Compact(IReadOnlyList<string> memberNames, int budget)
    {
        if (memberNames == null || memberNames.Count == 0) return "";
        string full = FromMembers(memberNames);
        // A single member is returned whole even over budget, since there is nothing to shed.
        if (budget <= 0 || full.Length <= budget || memberNames.Count == 1) return full;
        // Tries the longest head first, so the first fit keeps the most names; with 4 names at
        // budget 10 it tries "A & B & C +1", then "A & B +2", then "A +3".
        for (int head = memberNames.Count - 1; head >= 1; head--)
        {
            // Take(head) counts blank entries too, so the "+N" counts them even though FromMembers
            // skips them.
            string compact = FromMembers(memberNames.Take(head))
                + " +" + (memberNames.Count - head);
            // At head 1 the result is returned even when over budget, so the first member always
            // stays visible.
            if (compact.Length <= budget || head == 1) return compact;
        }
        // Reached only when the loop never runs, which the Count == 1 return above already covers.
        return full;
    }

    /// <summary>The display name under the canonical precedence: name-locked stored
    /// name; else the compacted roster name; else the stored name; else "TBD".</summary>
    public static string Label(string? storedName, bool nameLocked,
                               IReadOnlyList<string> memberNames, int budget)
    {
        // A locked but empty stored name falls through to the roster form rather than showing
        // blank.
        if (nameLocked && !string.IsNullOrEmpty(storedName)) return storedName!;
        string derived = Compact(memberNames, budget);
        if (!string.IsNullOrEmpty(derived)) return derived;
        if (!string.IsNullOrEmpty(storedName)) return storedName!;
        return "TBD";
    }
}
