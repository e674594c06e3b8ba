namespace QuabeVio.Shared.Data.Ladders
{
    // One frozen season: the per-arena+gamemode standings at the time the season
    // closed.
    public struct LadderHistorySnapshot
    {
        public long Id;
        public string ArenaId;
        public string GamemodeName;
        public long SeasonStart;
        public long SeasonEnd;
        public int QualifiedPlayerCount;
        /// <summary>
        /// FinalState is frozen at SeasonEnd and is not updated afterwards.
        /// </summary>
        public LadderInfo FinalState;
    }

    // Flat, one-player-at-a-time row for the history and player-profile views.
    public struct LadderSnapshotPlayerRow
    {
        public string ArenaId;
        public string GamemodeName;
        public long SeasonEnd;
        public int FinalRank;
        public int FinalScore;
        public int TotalGames;
        public int Wins;
        public int Losses;
        /// <summary>
        /// SeasonNumber lets rows for the same arena and mode be ordered without comparing
        /// SeasonEnd.
        /// </summary>
        public int SeasonNumber;
    }
}
