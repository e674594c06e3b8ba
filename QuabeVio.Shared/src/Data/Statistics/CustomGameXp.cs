namespace QuabeVio.Shared.Data.Statistics
{
    // Custom-game XP constants.
    public static class CustomGameXp
    {
        // Won/Loss XP for the first DailyGames games per UTC day, for
        // games of at least MinSeconds.
        public const int Win = 40;
        /// <summary>
        /// The most a player can earn from custom games in one UTC day is 10 × 40 = 400 XP.
        /// </summary>
        public const int Loss = 10;
        public const int DailyGames = 10;
        /// <summary>
        /// 180 seconds is three minutes. A shorter game earns nothing and does not use up a daily
        /// slot.
        /// </summary>
        public const int MinSeconds = 180;
    }
}
