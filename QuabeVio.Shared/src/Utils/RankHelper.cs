namespace QuabeVio.Shared.Utils
{
    public static class RankHelper
    {
        /// <summary>
        /// Zero and negative ranks both mean unranked, so no ordinal is ever built for them.
        /// </summary>
        public static string Rankify(int rankNumber)
        {
            if (rankNumber <= 0)
                return "Unranked";
            return $"{rankNumber}{OrdinalSuffix(rankNumber)}";
        }

        /// <summary>
        /// Format an end-of-match rank change so the reader can tell at a glance
        /// whether the rank moved. Three shapes:
        ///   oldRank == newRank → just the rank, e.g. "3rd"          (no change)
        ///   oldRank ≤ 0        → "unranked ➔ 12th"                  (no prior rank)
        ///   otherwise          → "5th ➔ 3rd"                        (rank went up or down)
        /// newRank ≤ 0 returns an empty string.
        /// </summary>
        public static string RankChange(int oldRank, int newRank)
        {
            if (newRank <= 0)
                return "";
            // Reached only with newRank > 0, so an equal oldRank here is always a real rank.
            if (oldRank == newRank)
                return Rankify(newRank);
            if (oldRank <= 0) // no prior rank
                return $"unranked ➔ {Rankify(newRank)}";
            return $"{Rankify(oldRank)} ➔ {Rankify(newRank)}";
        }

        public static string OrdinalSuffix(int n)
        {
            // Negative input uses the absolute value, so -1 gives "st".
            int abs = n < 0 ? -n : n;
            int rem100 = abs % 100;
            // 11, 12, 13, 111 and 112 take "th", not "st", "nd" or "rd".
            if (rem100 >= 11 && rem100 <= 13)
                return "th";
            int rem10 = abs % 10;
            return rem10 switch
            {
                1 => "st",
                2 => "nd",
                3 => "rd",
                _ => "th",
            };
        }
    }
}
