namespace QuabeVio.Shared.Data.Achievements;

/// <summary>
/// One achievement ladder: a family's rungs collapsed for display. The top
/// rung's details describe the card; EarnedCount counts the earned rungs and
/// TotalCount the rungs the card shows in all.
/// </summary>
public struct AchievementLadder
{
	/// <summary>The achievement id this card groups under.</summary>
	public string Family;

	/// <summary>The instance id of the top rung the card follows.</summary>
	public string TopId;

	/// <summary>The top rung's ladder tier.</summary>
	public int TopTier;

	/// <summary>The top rung's display name.</summary>
	public string Name;

	/// <summary>The top rung's description.</summary>
	public string Description;

	/// <summary>The top rung's icon key; empty resolves to the fallback icon.</summary>
	public string IconKey;

	/// <summary>When the top rung was earned, milliseconds.</summary>
	public long EarnedAtMs;

	/// <summary>The top rung's holder count.</summary>
	public int HolderCount;

	/// <summary>How many rungs the player holds in the family.</summary>
	public int EarnedCount;

	/// <summary>The rung total the card counts against.</summary>
	public int TotalCount;

	/// <summary>The ladder's rungs in display order.</summary>
	public System.Collections.Generic.List<AchievementRung> Rungs;

	/// <summary>True when the family has more than one rung to show.</summary>
	public bool IsLadder => TotalCount > 1;
}
