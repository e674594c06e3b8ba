namespace QuabeVio.Shared.Data.Achievements;

/// <summary>
/// Canonical 1-5 achievement tier metadata: the tier names and the
/// five-step metallic colour ramps.
/// </summary>
public static class AchievementTiers
{
	/// <summary>The highest tier the ladder defines.</summary>
	public const int MaxTier = 5;

	/// <summary>A tier's display name (Bronze / Silver / Gold / Platinum / Mythic), clamping out-of-range tiers to Bronze.</summary>
	public static string Name(int tier)
	{
		switch (tier)
		{
			case 1: return "Bronze";
			case 2: return "Silver";
			case 3: return "Gold";
			case 4: return "Platinum";
			case 5: return "Mythic";
			// Tier 0, negative tiers and tiers above MaxTier all read as Bronze. This default is a
			// fallback and not a clamp to the nearest tier, so 6 gives Bronze and not Mythic.
			default: return "Bronze";
		}
	}

	/// <summary>
	/// The metallic colour ramp for a tier as #RRGGBB: Highlight is the lit rim,
	/// Mid the body, Deep the outer edge and shadow, Glow the corona light.
	/// Out-of-range tiers get Bronze.
	/// </summary>
	public static (string Highlight, string Mid, string Deep, string Glow) Ramp(int tier)
	{
		switch (tier)
		{
			case 2: return ("#FAFCFF", "#C4CCD8", "#7C8492", "#D8E2F0");
			case 3: return ("#FFEFB8", "#E8AE27", "#9C6612", "#FFC83C");
			case 4: return ("#EAFBFF", "#9FD8E8", "#3E7C90", "#B8ECFA");
			case 5: return ("#F3E4FF", "#A874E0", "#4E2A78", "#C79BFF");
			// Tier 1 and every out-of-range tier share this Bronze ramp, matching the default in
			// Name.
			default: return ("#F6C99A", "#C47735", "#7A4218", "#D88740");
		}
	}

	/// <summary>Clamps a tier into 1..MaxTier.</summary>
	public static int Clamp(int tier)
	{
		// Unlike Name and Ramp, this pulls a high tier down to MaxTier rather than Bronze: 7
		// becomes 5, while 0 and -3 become 1.
		return tier < 1 ? 1 : (tier > MaxTier ? MaxTier : tier);
	}
}
