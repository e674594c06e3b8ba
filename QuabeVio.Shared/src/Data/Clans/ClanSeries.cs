namespace QuabeVio.Shared.Data.Clans
{
    // The season rules a clan ladder can run under.
    public static class ClanSeasonRules
    {
        /// <summary>
        /// A ladder's rule value must be one of these strings.
        /// </summary>
        public const string Classic = "classic";

        public const string Contrib = "contrib";
    }

    // How a series earned its place on a ladder.
    public static class ClanSeriesSources
    {
        // Won in the matchmaking queue.
        public const string Queue = "queue";

        public const string Quickmatch = "quickmatch";
    }

    // One entry of ClanSeries.ResultsJson.
    public static class ClanSeriesResults
    {
        /// <summary>
        /// The results store side letters, not clan ids. Draw and Void are separate outcomes, not
        /// wins for either side.
        /// </summary>
        public const string SideA = "a";
        public const string SideB = "b";

        // A drawn game.
        public const string Draw = "draw";

        // A game thrown out.
        public const string Void = "void";
    }
}
