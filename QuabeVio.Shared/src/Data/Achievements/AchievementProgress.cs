namespace QuabeVio.Shared.Data.Achievements;

/// <summary>
/// A numeric achievement's threshold bar: the viewer's current count of the
/// achievement's gating unit against the target the achievement grants at.
/// The fields are raw inputs; each surface decides how much to show.
/// </summary>
public struct AchievementProgress
{
	/// <summary>The instance id of the rung the bar measures.</summary>
	public string AchievementId;

	/// <summary>The achievement family.</summary>
	public string Family;

	/// <summary>The rung's ladder tier.</summary>
	public int Tier;

	/// <summary>The rung's display name.</summary>
	public string Name;

	/// <summary>The rung's description.</summary>
	public string Description;

	/// <summary>The rung's icon key; empty resolves to the fallback icon.</summary>
	public string IconKey;

	/// <summary>The viewer's current count of the rung's gating unit.</summary>
	public long Current;

	/// <summary>The rung's threshold: the viewer reaches the rung when Current >= Target.</summary>
	public long Target;

	/// <summary>True when the bar can render at all: a positive target and a non-negative count.</summary>
	public bool HasBar => Target > 0 && Current >= 0;

	/// <summary>Current/Target clamped to 0..1.</summary>
	public double Fraction
	{
		get
		{
			// A zero or negative target has no meaningful ratio, so this guards the division and
			// yields an empty bar. HasBar reports false for the same case.
			if (Target <= 0)
			{
				return 0;
			}

			// The cast to double comes before the division so that long division does not
			// truncate. For example, 3 / 4 gives 0.75 rather than 0.
			var fraction = (double)Current / Target;
			if (fraction < 0)
			{
				return 0;
			}

			// Overshoot is capped at a full bar, so Current 12 against Target 10 gives 1, not 1.2.
			return fraction > 1 ? 1 : fraction;
		}
	}
}
