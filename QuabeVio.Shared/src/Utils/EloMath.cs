/*
 * Computes the rating points a match winner gains from both players' ratings, never below 1.
 */
using System;

namespace QuabeVio.Shared.Utils
{
    public static class EloMath
    {
        /// <summary>
        /// Returns the winner's rating delta ONLY (clamped to >= 1).
        /// </summary>
        public static int CalculateEloDelta(int winnerRating, int loserRating)
        {
            int higherRated = Math.Max(winnerRating, loserRating);
            int lowerRated  = Math.Min(winnerRating, loserRating);
            double scale1 = Math.Abs(higherRated - lowerRated) / 200.0;
            double scale2 = Math.Abs(higherRated - lowerRated) / 600.0;
            double k = higherRated / ((lowerRated + higherRated) / (1 + scale1));
            double l = lowerRated  / ((lowerRated + higherRated) * (1 + scale2));
            // The higherRated terms cancel, leaving 18·(1-k). Example: 1600 beats 1400, so
            // k=1600/1500 gives -1.2, which rounds to -1 and is clamped to 1. If 1400 wins
            // instead, l=0.35 gives 11.7, so 12 is returned.
            int newWinnerRating = (int)Math.Round(higherRated + 18 * (1 - k) - higherRated);
            int newLoserRating  = (int)Math.Round(lowerRated  + 18 * (1 - l) - lowerRated);
            newWinnerRating = Math.Max(1, newWinnerRating);
            newLoserRating  = Math.Max(1, newLoserRating);
            return winnerRating == higherRated ? newWinnerRating : newLoserRating;
        }
    }
}
