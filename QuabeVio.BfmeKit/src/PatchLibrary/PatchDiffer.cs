/*
 * Compares two snapshots of a patch entry and builds a diff of every object listed by some
 * faction. Each such object is marked added, removed or changed, and changed objects carry
 * per-stat changes found by matching their flattened group/row keys. Results are sorted by faction
 * position, then kind, then name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeVio.BfmeKit.PatchLibrary;

/// <summary>Diff between two asset versions of the same patch entry.</summary>
public static class PatchDiffer
{
    public static PatchDiff Compute(PatchSnapshot from, PatchSnapshot to)
    {
        PatchDiff diff = new()
        {
            EntryGuid = to.EntryGuid,
            FromVersion = from.Version,
            ToVersion = to.Version
        };

        HashSet<string> oldListed = Listed(from);
        HashSet<string> newListed = Listed(to);

        foreach (string id in newListed)
        {
            PatchObject o = to.Objects[id];
            // Both sets ignore case, so TryGetValue returns the id as spelled in the old snapshot;
            // that spelling is what indexes from.Objects.
            if (!oldListed.TryGetValue(id, out string? oldId))
            {
                diff.Objects.Add(Head(o, "added"));
                continue;
            }
            List<PatchStatChange> changes = CompareObject(from.Objects[oldId], o);
            if (changes.Count > 0)
            {
                PatchObjectDiff d = Head(o, "changed");
                d.Stats = changes;
                diff.Objects.Add(d);
            }
        }
        foreach (string id in oldListed)
            if (!newListed.Contains(id))
                diff.Objects.Add(Head(from.Objects[id], "removed"));

        // Factions still present in the new snapshot sort first. Factions found only in the old
        // one follow, and unknown factions come last.
        diff.Objects = diff.Objects
            .OrderBy(d => FactionOrder(to, from, d.Faction))
            .ThenBy(d => KindOrder(d.Kind))
            .ThenBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
            .ToList();

        return diff;
    }

    private static HashSet<string> Listed(PatchSnapshot s)
    {
        HashSet<string> set = new(StringComparer.OrdinalIgnoreCase);
        foreach (PatchFaction f in s.Factions)
        {
            // An id only counts if its object exists in the snapshot. An id listed by several
            // factions, or in several categories, is kept once.
            foreach (string id in f.Buildings.Concat(f.Units).Concat(f.Heroes)
                                               .Concat(f.Upgrades).Concat(f.Powers))
                if (s.Objects.ContainsKey(id)) set.Add(id);
        }
        return set;
    }

    private static PatchObjectDiff Head(PatchObject o, string change) => new()
    {
        Id = o.Id,
        Name = o.Name,
        Kind = o.Kind,
        Faction = o.Faction,
        Image = o.Image,
        Change = change
    };

    private static List<PatchStatChange> CompareObject(PatchObject o, PatchObject n)
    {
        List<PatchStatChange> result = new();
        Dictionary<string, (PatchStatGroup g, PatchStat r)> old = Flatten(o);
        Dictionary<string, (PatchStatGroup g, PatchStat r)> cur = Flatten(n);

        // A stat key found only in the new object is reported with an empty old value and
        // direction 0. Keys found only in the old object are handled by the second loop.
        foreach ((string key, (PatchStatGroup g, PatchStat r)) in cur)
        {
            if (old.TryGetValue(key, out (PatchStatGroup g, PatchStat r) prev))
            {
                // Values are compared as strings, so a row counts as changed even when Direction
                // finds no numeric difference and returns 0.
                if (prev.r.Value != r.Value)
                    result.Add(Change(g, r, prev.r, r, Direction(prev.r, r)));
            }
            else
            {
                result.Add(Change(g, r, null, r, 0));
            }
        }
        foreach ((string key, (PatchStatGroup g, PatchStat r)) in old)
            if (!cur.ContainsKey(key)) result.Add(Change(g, r, r, null, 0));

        return result;
    }

    private static PatchStatChange Change(PatchStatGroup g, PatchStat label,
                                          PatchStat? oldRow, PatchStat? newRow, int dir) => new()
    {
        Group = g.Title,
        GroupKey = g.TitleKey,
        GroupParts = g.TitleParts,
        Label = label.Label,
        LabelKey = label.LabelKey,
        LabelParts = label.LabelParts,
        Old = oldRow?.Value ?? "",
        OldKey = oldRow?.ValueKey ?? "",
        New = newRow?.Value ?? "",
        NewKey = newRow?.ValueKey ?? "",
        Direction = dir
    };

    private static Dictionary<string, (PatchStatGroup g, PatchStat r)> Flatten(PatchObject o)
    {
        Dictionary<string, (PatchStatGroup, PatchStat)> dict = new();
        foreach (PatchStatGroup g in o.Groups)
            foreach (PatchStat r in g.Rows)
                dict.TryAdd(g.Key + "/" + r.Key, (g, r));
        return dict;
    }

    private static int Direction(PatchStat o, PatchStat n)
    {
        // The result is 0 unless both rows carry numbers that differ. For example, a cost going
        // from 100 to 120 with LowerIsBetter set gives true XOR true, which is false, so the
        // result is -1.
        if (o.Number is not double a || n.Number is not double b || a == b) return 0;
        bool improved = b > a ^ n.LowerIsBetter;
        return improved ? 1 : -1;
    }

    private static int FactionOrder(PatchSnapshot to, PatchSnapshot from, string faction)
    {
        int i = to.Factions.FindIndex(f => f.Id == faction);
        if (i >= 0) return i;
        i = from.Factions.FindIndex(f => f.Id == faction);
        // A faction at index 2 that exists only in the old snapshot gets 102. This sorts it after
        // every faction in the new snapshot but before unknown ones at 1000.
        return i < 0 ? 1000 : 100 + i;
    }

    /// <summary>
    /// Any kind not listed here sorts last, at 5.
    /// </summary>
    public static int KindOrder(string kind) => kind switch
    {
        "hero" => 0,
        "unit" => 1,
        "building" => 2,
        "upgrade" => 3,
        "power" => 4,
        _ => 5
    };
}
