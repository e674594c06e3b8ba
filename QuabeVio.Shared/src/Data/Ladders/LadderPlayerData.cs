/*
 * One player's standing on a ladder plus denormalized public profile data, used as an immutable
 * value. AddWin, AddLoss and WithNewRank return new values built through the full constructor.
 * WithNewPlayerData fills the profile, donor and clan fields from account info, and PublicPlayer
 * converts the row back into that info. New or unknown players start at score 1000 and rank -1.
 */
using QuabeVio.Shared.Data.Accounts;
using PlayerUuid = string;

namespace QuabeVio.Shared.Data.Ladders;

public struct LadderPlayerData
{
    public PlayerUuid AccountUuid = "";
    public int Score = 0;
    
    public int Wins = 0;
    public int Losses = 0;
    public int WinStreak = 0;
    
    public int Rank = 0;
    public List<string> Badges = new List<string>();
    public List<string> PinnedBadges = new List<string>();
    
    public string DisplayName = "";
    public string LastDisplayName = "";
    public bool HasAvatar = false;
    public string Country = "";
    public string TwitchChannel = "";

    // Denormalized donor-subscription prefs (0 = none) and the clan, so every ladder row can
    // color the name by subscription and show the clan tag with no extra per-row lookup.
    public int DonorTier = 0;
    public string? DonorColorHex = null;
    public string? DonorAccentHex = null;
    public string? DonorBackgroundHex = null;
    public string? ClanTag = null;
    public string? ClanId = null;
    public string? ClanStyle = null;

    /// <summary>
    /// Derived on each read, so it cannot drift from Wins and Losses; the ladder's qualification
    /// check compares against it.
    /// </summary>
    public int TotalGamesPlayed => Wins + Losses;

    public LadderPlayerData(string accountUuid, int score, int wins, int losses, int winStreak, int rank, string displayName = "", string lastDisplayName = "", bool hasAvatar = false, string country = "", string twitchChannel = "")
    {
        this.AccountUuid = accountUuid;
        this.Score = score;
        this.Wins = wins;
        this.Losses = losses;
        this.WinStreak = winStreak;
        this.Rank = rank;
        this.DisplayName = displayName;
        this.LastDisplayName = lastDisplayName;
        this.HasAvatar = hasAvatar;
        this.Country = country;
        this.TwitchChannel = twitchChannel;
    }

    /// <summary>
    /// Starting values for a player with no games yet: score 1000 and rank -1, which the ladder
    /// uses for unranked players.
    /// </summary>
    public LadderPlayerData(string accountUuid)
    {
        this.AccountUuid = accountUuid;
        Score = 1000;
        Wins = 0;
        Losses = 0;
        WinStreak = 0;
        Rank = -1;
        DisplayName = "";
        LastDisplayName = "";
        HasAvatar = false;
        Country = "";
        TwitchChannel = "";
    }

    public LadderPlayerData()
    {
        AccountUuid = "";
        Score = 1000;
        Wins = 0;
        Losses = 0;
        WinStreak = 0;
        Rank = -1;
        DisplayName = "";
        LastDisplayName = "";
        HasAvatar = false;
        Country = "";
        TwitchChannel = "";
    }

    /// <summary>
    /// Adds the delta and extends the streak by one; for example, score 1000 with delta 25 gives
    /// 1025, Wins + 1 and streak + 1. Rank is kept until positions are reordered.
    /// </summary>
    public LadderPlayerData AddWin(int scoreDelta) =>
        new(AccountUuid, Score + scoreDelta, Wins + 1, Losses, WinStreak + 1, Rank);
    
    /// <summary>
    /// Subtracts scoreDelta and resets the streak to 0; for example, score 1000 with delta 20 gives
    /// 980 and Losses + 1.
    /// </summary>
    public LadderPlayerData AddLoss(int scoreDelta) =>
        new(AccountUuid, Score - scoreDelta, Wins, Losses + 1, 0, Rank);

    // Step the score down toward cap, clearing the active win streak (wins/losses untouched).
    public LadderPlayerData TakePoints(int pointsToTake, int cap = 1000) =>
        new(AccountUuid, Math.Max(Score - pointsToTake, Math.Min(Score, cap)), Wins, Losses, 0, Rank);
    
    /// <summary>
    /// Only the rank changes; LadderInfo.WithPlayerPositionsOrdered uses this to assign ranks,
    /// including -1.
    /// </summary>
    public LadderPlayerData WithNewRank(int newRank) =>
        new(AccountUuid, Score, Wins, Losses, WinStreak, newRank);

    /// <summary>
    /// Null lists become new empty lists and null donor and clan strings become "", so a row built
    /// here has no nulls in those members; score, record and rank come from this value.
    /// </summary>
    public LadderPlayerData WithNewPlayerData(PlayerAccountPublicInfo newPlayerData) =>
        new(AccountUuid, Score, Wins, Losses, WinStreak, Rank, newPlayerData.DisplayName, newPlayerData.LastDisplayName, newPlayerData.HasAvatar, newPlayerData.Country, newPlayerData.TwitchChannel)
        {
            DonorTier = newPlayerData.DonorTier,
            DonorColorHex = newPlayerData.DonorColorHex ?? "",
            DonorAccentHex = newPlayerData.DonorAccentHex ?? "",
            DonorBackgroundHex = newPlayerData.DonorBackgroundHex ?? "",
            Badges = newPlayerData.Badges ?? new List<string>(),
            PinnedBadges = newPlayerData.PinnedBadges ?? new List<string>(),
            ClanTag = newPlayerData.ClanTag ?? "",
            ClanId = newPlayerData.ClanId ?? "",
            ClanStyle = newPlayerData.ClanStyle ?? ""
        };
    
    /// <summary>
    /// Inverse of WithNewPlayerData: rebuilds public account info from this row, again mapping null
    /// lists to empty lists and null strings to "".
    /// </summary>
    public PlayerAccountPublicInfo PublicPlayer() =>
        new PlayerAccountPublicInfo(DisplayName, LastDisplayName, HasAvatar, AccountUuid, Country, TwitchChannel, Badges ?? new List<string>())
        {
            PinnedBadges = PinnedBadges ?? new List<string>(),
            DonorTier = DonorTier,
            DonorColorHex = DonorColorHex ?? "",
            DonorAccentHex = DonorAccentHex ?? "",
            DonorBackgroundHex = DonorBackgroundHex ?? "",
            ClanTag = ClanTag ?? "",
            ClanId = ClanId ?? "",
            ClanStyle = ClanStyle ?? ""
        };
}
