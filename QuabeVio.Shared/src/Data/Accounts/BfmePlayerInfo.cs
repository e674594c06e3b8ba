namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// The game-side details of a user: the public account info and the selected
/// team, faction, colour and spot.
/// </summary>
public struct BfmePlayerInfo
{
	/// <summary>The player's public account info.</summary>
	public PlayerAccountPublicInfo PublicAccount;

	/// <summary>The selected team; -1 when none.</summary>
	public int SelectedTeam;

	/// <summary>The selected faction; -1 when none.</summary>
	public int SelectedFaction;

	/// <summary>The selected colour; -1 when none.</summary>
	public int SelectedColor;

	/// <summary>The selected spot; -1 when none.</summary>
	public int SelectedSpot;

	/// <summary>
	/// Each field is given a default before taking the parameter. The -1 "none" values only stand
	/// when -1 is actually passed, because the arguments always overwrite them.
	/// </summary>
	public BfmePlayerInfo(PlayerAccountPublicInfo publicAccount, int selectedTeam, int selectedFaction, int selectedColor, int selectedSpot)
	{
		PublicAccount = default;
		SelectedTeam = -1;
		SelectedFaction = -1;
		SelectedColor = -1;
		SelectedSpot = -1;
		PublicAccount = publicAccount;
		SelectedTeam = selectedTeam;
		SelectedFaction = selectedFaction;
		SelectedColor = selectedColor;
		SelectedSpot = selectedSpot;
	}

	/// <summary>A copy with PublicAccount swapped for a randomly made one.</summary>
	public BfmePlayerInfo WithAlias()
	{
		// Only the account identity is replaced. Team, faction, colour and spot carry over
		// unchanged into the copy.
		return new BfmePlayerInfo(PlayerAccountPublicInfo.MakeRandom(), SelectedTeam, SelectedFaction, SelectedColor, SelectedSpot);
	}
}
