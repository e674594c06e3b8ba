// The achievement shelf. A shelf card is one Achievements row plus the tier it is standing on.

namespace QuabeVio.Shared.Data.Achievements;

// One rung of a chain, in ladder order.
public struct AchievementRung
{
    public string Id;
    public int Tier;
    public string Name;
    /// <summary>
    /// EarnedAtMs is in milliseconds. Zero presumably marks a rung not yet earned, so check it
    /// before showing a date.
    /// </summary>
    public long EarnedAtMs;
}

// One shelf card. HolderCount is the per-tier rarity, a different number from the whole chain's.
public struct PlayerAchievement
{
    public string AchievementId;
    public string Family;
    public int Tier;
    public string Name;
    public string Description;
    public string IconKey;
    public long EarnedAtMs;
    public string Source;
    /// <summary>
    /// For a chain-wide rarity, look elsewhere. This one counts holders of this exact tier.
    /// </summary>
    public int HolderCount;
}
