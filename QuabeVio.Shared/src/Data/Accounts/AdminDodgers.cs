using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// Moderator-only dossier extras: linked accounts, dodge statistics and the
/// player's social lists.
/// </summary>
public class AdminPlayerExtras
{
	/// <summary>Google is linked to the account.</summary>
	public bool LinkedGoogle;

	/// <summary>Discord is linked to the account.</summary>
	public bool LinkedDiscord;

	/// <summary>Total dodge count.</summary>
	public int DodgeTotal;

	/// <summary>Dodges where the player accepted, then left.</summary>
	public int DodgeAcceptedThenLeft;

	/// <summary>Dodges in game.</summary>
	public int DodgeInGame;

	/// <summary>Dodges in clan wars.</summary>
	public int DodgeClanWar;

	/// <summary>When the most recent dodge happened, unix milliseconds; 0 when the
	/// player has never dodged.</summary>
	public long DodgeLastMs;

	/// <summary>The player's Discord handle, empty when none is known.</summary>
	public string DiscordHandle = "";

	/// <summary>Most recent dodge detail rows.</summary>
	public List<AdminPlayerDodge> RecentDodges = new();

	/// <summary>The player's friends.</summary>
	public List<AdminPlayerLink> Friends = new();

	/// <summary>Pending friend requests the player sent.</summary>
	public List<AdminPlayerLink> OutgoingFriendRequests = new();

	/// <summary>Pending friend requests the player received.</summary>
	public List<AdminPlayerLink> IncomingFriendRequests = new();

	/// <summary>The player's block list.</summary>
	public List<AdminPlayerLink> Blocking = new();
}

/// <summary>
/// One dodge detail row: which kind of offer the player backed out of, and when.
/// </summary>
public class AdminPlayerDodge
{
	/// <summary>When it happened, unix milliseconds.</summary>
	public long AtMs;

	/// <summary>The dodge kind.</summary>
	public string Kind = "";
}

/// <summary>
/// One social-list entry: the counterpart's uuid and display name.
/// </summary>
public class AdminPlayerLink
{
	/// <summary>The counterpart's uuid.</summary>
	public string Uuid = "";

	/// <summary>The counterpart's display name; may be blank.</summary>
	public string DisplayName = "";
}

/// <summary>
/// One dodger ranking row: a player's dodge count and most recent dodge.
/// </summary>
public class AdminDodgerRow
{
	/// <summary>How many dodges the player has.</summary>
	public int Count;

	/// <summary>Most recent dodge, unix milliseconds; 0 when none.</summary>
	public long LastMs;

	/// <summary>The player's uuid.</summary>
	public string Uuid = "";

	/// <summary>The player's display name; may be blank.</summary>
	public string DisplayName = "";
}
