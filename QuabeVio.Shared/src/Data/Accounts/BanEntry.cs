namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// One ban as the admin client lists and issues it.
/// </summary>
public struct BanEntry
{
	/// <summary>What is banned.</summary>
	public string Value;

	/// <summary>When the ban landed, Unix milliseconds.</summary>
	public long BannedAt;

	/// <summary>When the ban expires, Unix milliseconds.</summary>
	public long BannedUntil;

	/// <summary>Why it was banned.</summary>
	public string BannedFor;

	/// <summary>The banning admin's account uuid.</summary>
	public string BannedByUuid;

	/// <summary>
	/// Each field is given a default before taking the parameter. The parameters are stored as
	/// passed, so a null argument stays null.
	/// </summary>
	public BanEntry(string value, long bannedAt, long bannedUntil, string bannedFor, string bannedByUuid)
	{
		Value = "";
		BannedAt = 0L;
		BannedUntil = 0L;
		BannedFor = "";
		BannedByUuid = "";
		Value = value;
		BannedAt = bannedAt;
		BannedUntil = bannedUntil;
		BannedFor = bannedFor;
		BannedByUuid = bannedByUuid;
	}
}
