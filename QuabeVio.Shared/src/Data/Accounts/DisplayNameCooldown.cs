using System;

namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// The display name change cooldown: after a change, the account holder may
/// not change the display name again for 30 days, or 7 with an active tier 2.
/// </summary>
public static class DisplayNameCooldown
{
	/// <summary>The standard cooldown, days.</summary>
	public const int StandardDays = 30;

	/// <summary>The shortened tier 2 cooldown, days.</summary>
	public const int Tier2Days = 7;

	/// <summary>The wait a change request must clear: Tier2Days while
	/// isActiveTier2 holds, else StandardDays.</summary>
	public static int DaysFor(bool isActiveTier2)
	{
		return isActiveTier2 ? Tier2Days : StandardDays;
	}

	/// <summary>The wait in milliseconds.</summary>
	public static long WindowMs(bool isActiveTier2)
	{
		// Whole days convert exactly: 30 days is 2,592,000,000 ms and 7 days is 604,800,000 ms.
		return (long)TimeSpan.FromDays(DaysFor(isActiveTier2)).TotalMilliseconds;
	}

	/// <summary>
	/// The instant changes become allowed again: the stamped time plus the
	/// applicable wait.
	/// </summary>
	/// <param name="displayNameChangedMs">When the display name last changed, unix milliseconds.</param>
	/// <param name="isActiveTier2">True when a tier 2 grant is currently active.</param>
	public static long NextAllowedAtMs(long displayNameChangedMs, bool isActiveTier2)
	{
		// Whether tier 2 applies is judged at the moment of the call and not when the name
		// changed. Gaining or losing tier 2 therefore moves the reopen time in both directions.
		return displayNameChangedMs + WindowMs(isActiveTier2);
	}

	/// <summary>True while nowMs lies before NextAllowedAtMs.</summary>
	public static bool IsOnCooldown(long displayNameChangedMs, bool isActiveTier2, long nowMs)
	{
		// The comparison is strict, so at exactly NextAllowedAtMs the cooldown has already ended.
		// A stamp of 0 (never changed) yields a past instant for any current time.
		return NextAllowedAtMs(displayNameChangedMs, isActiveTier2) > nowMs;
	}
}
