namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// Staff rank display metadata and the management-authority rule.
/// </summary>
public static class AdminRanks
{
	/// <summary>
	/// The lowercase word chip shown for a staff rank; an empty string means no
	/// chip. Arena Admin and the partial Arena Admin resolve to different words.
	/// </summary>
	/// <param name="rank">The admin tier.</param>
	public static string BadgeFor(AdminRank rank)
	{
		// Ranks not listed here, including an ordinary player, fall to the default and get no
		// chip.
		switch (rank)
		{
			case AdminRank.Owner:
				return "founder";
			case AdminRank.GeneralAdmin:
				return "manager";
			case AdminRank.ArenaAdmin:
				return "organizer";
			case AdminRank.ArenaAdminPartial:
				return "moderator";
			case AdminRank.PatchOwner:
				return "developer";
			default:
				return "";
		}
	}

	/// <summary>
	/// The chain-of-command rule: an actor of sufficient rank may manage only a
	/// player ranked strictly below their own.
	/// </summary>
	/// <param name="actor">The acting admin's tier.</param>
	/// <param name="target">The target player's tier.</param>
	public static bool OutranksForManagement(AdminRank actor, AdminRank target)
	{
		// This depends on the numeric order of the AdminRank members. Both tests must hold: a
		// GeneralAdmin can manage lower ranks but not another GeneralAdmin, and nobody below
		// GeneralAdmin can manage anyone, even a lower rank.
		return actor >= AdminRank.GeneralAdmin && actor > target;
	}
}
