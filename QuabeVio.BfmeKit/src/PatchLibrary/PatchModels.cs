using System.Collections.Generic;

namespace QuabeVio.BfmeKit.PatchLibrary;

// A unit, hero, building, upgrade or power of a patch snapshot, with its stat table.
public sealed class PatchObject
{
    public string               Id      { get; set; } = "";
    public string               Name    { get; set; } = "";
    public string               Kind    { get; set; } = "";    // hero, unit, building, upgrade, power
    public string               Faction { get; set; } = "";
    public string               Image   { get; set; } = "";
    public List<PatchStatGroup> Groups  { get; set; } = new();
}

// A faction and the ids of the objects it lists, by kind.
public sealed class PatchFaction
{
    public string       Id        { get; set; } = "";
    public List<string> Buildings { get; set; } = new();
    public List<string> Units     { get; set; } = new();
    public List<string> Heroes    { get; set; } = new();
    public List<string> Upgrades  { get; set; } = new();
    public List<string> Powers    { get; set; } = new();
}

public sealed class PatchDiff
{
    public string                EntryGuid   { get; set; } = "";
    public string                FromVersion { get; set; } = "";
    public string                ToVersion   { get; set; } = "";
    public List<PatchObjectDiff> Objects     { get; set; } = new();
}

// A row of the patch library index; the index is only ever listed whole.
public sealed class PatchLibraryEntry
{
}

public sealed class IniParseResult
{
    public List<IniBlock> Blocks   { get; set; } = new();
    public List<string>   Warnings { get; set; } = new();
}
