/*
 * Holds Swiss-stage settings as plain mutable fields; ClassicRounds and AlignedPlayoffRounds start
 * at zero and Partners empty, while the other fields get non-empty defaults.
 */
namespace QuabeVio.Shared.Data.Tournaments
{
    public class TournamentSwissSettings
    {
        public int ClassicRounds;
        public int AlignedPlayoffRounds;
        public string Style = "esports";
        public int WinsToAdvance = 3;
        public int LossesToEliminate = 3;
        public int DecisiveBoX = 3;
        /// <summary>Knockout format after the Swiss rounds; "single_elim" by default.</summary>
        public string Playoff = "single_elim";
        public string Partners = "";
    }
}
