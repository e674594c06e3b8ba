using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Statistics
{
    // Compact per-player summary for /statistics/player/{uuid}.
    // Aggregates computed by the server (total games, W/L, win rate,
    // most-played arena) so the client never paginates the
    // history just to render a headline.
    // ScopeArenaId: empty = app whole, else any arena id.
    public struct PlayerStatsSummary
    {
        public string Uuid;
        public string ScopeArenaId;
        public int TotalGames;
        public int Wins;
        public int Losses;
        /// <summary>
        /// An integer, so fractions are lost: 2 wins in 3 games is 66 or 67, never 66.7.
        /// </summary>
        public int WinRatePct;            // 0-100, integer
        public string FavoriteArenaId;    // "" if no games
        public string FavoriteArenaName;  // "" if no games
        public string FavoriteGamemodeName; // "" if no games
        public string MostPlayedFactionName; // "" if no games
        public string MostPlayedFactionIconSource;
        /// <summary>
        /// This is null in a default-constructed summary, so check before iterating.
        /// </summary>
        public List<PlayedArenaSummary> PlayedArenas; // full breakdown of arenas played

        // XP/level. All zero when there is nothing played yet.
        public int Level;               // current level
        public long Xp;                  // player's cumulative XP total
        /// <summary>
        /// The fraction of the current level done is (Xp - LevelXp) / (NextLevelXp - LevelXp): Xp
        /// 1500, LevelXp 1000 and NextLevelXp 2000 give 50%.
        /// </summary>
        public long LevelXp;             // XP required to reach the player's current level
        public long NextLevelXp;         // XP required to reach the next level

        // In-game XP by faction. Empty when nothing was played.
        public List<FactionLevelSummary> FactionLevels;
    }

    // One faction's own progression. Level/Xp/LevelXp/NextLevelXp mean exactly what the
    // profile's own four do.
    public struct FactionLevelSummary
    {
        public string Game;
        public string FactionName;
        public string FactionIconSource;
        public int Level;
        public long Xp;
        public long LevelXp;
        public long NextLevelXp;
    }

    // One played arena with game count.
    public struct PlayedArenaSummary
    {
        public string ArenaId;
        public string ArenaName;
        public int Games;
    }

    public struct StatsRecord
    {
        /// <summary>
        /// The record has no draw count, so Wins + Losses may be less than the games played.
        /// </summary>
        public int Wins;
        public int Losses;
    }
}
