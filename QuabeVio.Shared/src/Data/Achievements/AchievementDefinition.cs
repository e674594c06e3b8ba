/*
 * Describes one achievement as plain data: its family and tier, display text and icon, a rule kind
 * with string parameters, and visibility, active and sort settings.
 */
using System.Collections.Generic;



namespace QuabeVio.Shared.Data.Achievements;

public struct AchievementDefinition
{
    public string Id;
    public string Family;
    public int Tier;
    public string Name;
    public string Description;
    public string IconKey;
    public string RuleKind;
    public Dictionary<string, string> RuleParams;
    public bool IsHidden;
    public bool IsActive;
    public int SortOrder;

    // Hidden achievements are never browsable while locked.
    public bool IsBrowsableWhenLocked => !IsHidden;
}
