using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Tournaments;

/// <summary>Server-computed tournament swiss-swap view: per side, the partners it may
/// swap with and the resulting/displaced match(es).</summary>
public class TournamentSwissSwapView
{
    /// <summary>
    /// Swiss round this view was computed for.
    /// </summary>
    public int Round;
    /// <summary>The swappable match's id ("" when none).</summary>
    public string MatchId = "";
    /// <summary>Why there is no eligible match ("" = editable).</summary>
    public string Blocked = "";
    /// <summary>
    /// One entry per team in the swappable match.
    /// </summary>
    public List<Side> Sides = new();

    public class Side
    {
        public string TeamId = "";
        public string Name = "";
        public string Record = "";
        /// <summary>Legal partners.</summary>
        public List<Option> Options = new();
        /// <summary>Partners excluded by the rules — shown with the reason.</summary>
        public List<Option> Unavailable = new();
    }

    public class Option
    {
        public string With = "";
        public string WithName = "";
        public string WithMatchId = "";
        /// <summary>This match after the swap.</summary>
        public string ThisMatchAfter = "";
        /// <summary>The other match after the swap.</summary>
        public string OtherMatchAfter = "";
        /// <summary>The other match right now ("" = unreported).</summary>
        public string OtherMatchNow = "";
        /// <summary>Why unavailable ("" for options).</summary>
        public string Reason = "";
    }
}
