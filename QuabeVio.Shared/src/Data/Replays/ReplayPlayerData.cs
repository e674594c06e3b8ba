using QuabeVio.Shared.Data.Accounts;

namespace QuabeVio.Shared.Data.Replays;

public struct ReplayPlayerData
{
	public string PlayerAccountUuid;
	public int FactionIndex;
	public string FactionName;
	public string FactionIconSource;
	public int Team;
	public bool IsWinner;
	public int OldRank;
	public int NewRank;
	public int EloDelta;
	public bool IsObserver;

	/// <summary>
	/// The name this player used in this game.
	///
	/// Empty on a player who never reported one; readers fall back to the
	/// account then.
	/// </summary>
	public string DisplayName;
	public int ArmyPick; // how they were given their faction: ReplayArmyPick

	/// <summary>The rating the player started the game with.</summary>
	public int RatingBefore;

	/// <summary>The rating of the player's side.</summary>
	public int TeamRating;

	/// <summary>The rating of the opposing side.</summary>
	public int OpponentRating;

	/// <summary>
	/// The player queued as part of a party. False on a game where that
	/// is not known.
	/// </summary>
	public bool InParty;

	/// <summary>
	/// The percentage this player's points were raised by on a win
	/// (RandomWinBonusPct) or cut by on a loss (RandomLossCutPct).
	/// Zero for an ordinary game.
	/// </summary>
	public int RandomWinBonusPct;
	public int RandomLossCutPct;

	/// <summary>True on a game with a random bonus or cut.</summary>
	public bool HasRandomBonus => RandomWinBonusPct > 0 || RandomLossCutPct > 0;

	/// <summary>
	/// Ranks default to -1 rather than zero, presumably so that a zero rank is not confused with no
	/// rank.
	/// </summary>
	public ReplayPlayerData(string playerAccountUuid, int faction, int team, bool isWinner, string factionName = "", string factionIconSource = "", int oldRank = -1, int newRank = -1, int eloDelta = 0, bool isObserver = false, string displayName = "")
	{
		PlayerAccountUuid = playerAccountUuid;
		FactionIndex = faction;
		Team = team;
		IsWinner = isWinner;
		FactionName = factionName;
		FactionIconSource = factionIconSource;
		OldRank = oldRank;
		NewRank = newRank;
		EloDelta = eloDelta;
		IsObserver = isObserver;
		DisplayName = displayName;
		// The extra fields are not constructor arguments; they are set through the With methods.
		ArmyPick = ReplayArmyPick.Unknown;
		RatingBefore = 0;
		TeamRating = 0;
		OpponentRating = 0;
		InParty = false;
		RandomWinBonusPct = 0;
		RandomLossCutPct = 0;
	}

	public ReplayPlayerData WithNewOldRank(int newOldRank)
	{
		var with = this;
		with.OldRank = newOldRank;
		return with;
	}

	public ReplayPlayerData WithNewNewRank(int newNewRank)
	{
		var with = this;
		with.NewRank = newNewRank;
		return with;
	}

	public ReplayPlayerData WithNewFactionData(string newFactionName, string newFactionIconSource)
	{
		var with = this;
		with.FactionName = newFactionName;
		with.FactionIconSource = newFactionIconSource;
		return with;
	}

	public ReplayPlayerData WithNewIsWinner(bool isWinner)
	{
		var with = this;
		with.IsWinner = isWinner;
		return with;
	}

	public ReplayPlayerData WithEloDelta(int newEloDelta)
	{
		var with = this;
		with.EloDelta = newEloDelta;
		return with;
	}

	public ReplayPlayerData WithRandomBonus(int winBonusPct, int lossCutPct)
	{
		var with = this;
		with.RandomWinBonusPct = winBonusPct;
		with.RandomLossCutPct = lossCutPct;
		return with;
	}

	public int DeltaWithRandomBonus(int baseDelta)
	{
		// A zero or negative base is taken by its size, signed by the result alone, with no
		// bonus or cut. A loser given -5 gets back -5.
		if (baseDelta <= 0)
		{
			return IsWinner ? -baseDelta : baseDelta;
		}

		if (!IsWinner)
		{
			if (RandomLossCutPct <= 0)
			{
				return -baseDelta;
			}

			// Both the cut and the result are at least 1, so a loser always loses something. Base
			// 10 with 30% cut: the cut is 3, giving -7. Base 1 with 90%: -1.
			var cut = (int)Math.Max(1, Math.Round(baseDelta * RandomLossCutPct / 100.0));
			return -Math.Max(1, baseDelta - cut);
		}

		if (RandomWinBonusPct <= 0)
		{
			return baseDelta;
		}

		// The bonus is at least 1 whenever any is set. Base 20 with 15%: 3 is rounded from 3.0,
		// giving 23. Math.Round rounds halves to even, so 2.5 becomes 2.
		var bonus = (int)Math.Max(1, Math.Round(baseDelta * RandomWinBonusPct / 100.0));
		return baseDelta + bonus;
	}

	public ReplayPlayerData WithArmyPick(int armyPick)
	{
		var with = this;
		with.ArmyPick = armyPick;
		return with;
	}

	public ReplayPlayerData WithRatingContext(int ratingBefore, int teamRating, int opponentRating)
	{
		var with = this;
		with.RatingBefore = ratingBefore;
		with.TeamRating = teamRating;
		with.OpponentRating = opponentRating;
		return with;
	}
}

/// <summary>
/// How a player got their faction in a quickmatch game.
/// </summary>
public static class ReplayArmyPick
{
    /// <summary>
    /// The default for older records; IsKnown rejects it.
    /// </summary>
    public const int Unknown = 0;

	/// <summary>They asked for this faction.</summary>
	public const int Picked = 1;

	/// <summary>Handed out at random.</summary>
	public const int Random = 2;

	/// <summary>
	/// Chosen from a shortlist.
	/// </summary>
	public const int Shortlist = 3;

	/// <summary>Assigned by the queue.</summary>
	public const int Assigned = 4;

	/// <summary>Given after a timeout.</summary>
	public const int TimedOut = 5;

	/// <summary>
	/// The faction was drawn at random, from a shortlist, or after a timeout.
	/// </summary>
	public static bool IsRandom(int armyPick) =>
		armyPick == Random || armyPick == Shortlist || armyPick == TimedOut;

	/// <summary>True when the value is one of the known kinds.</summary>
	public static bool IsKnown(int armyPick) => armyPick >= Picked && armyPick <= TimedOut;
}
