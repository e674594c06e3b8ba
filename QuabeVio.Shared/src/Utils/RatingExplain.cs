/*
 * Turns stored clan war and quickmatch results into translated explanation lines and an optional
 * formula. The series and replay entry points derive the side averages, the score and the stored
 * delta from server data, then call ClanWarPlayer or ClanWarClan, which share Expected, Step and
 * Formula. Quickmatch builds its lines from per-player fields alone. An undecided result or
 * missing data yields a bare RatingExplanation.
 */
namespace QuabeVio.Shared.Utils;

using System;
using System.Linq;
using QuabeVio.Shared.Data.Clans;
using QuabeVio.Shared.Data.Replays;

/// <summary>
/// Rebuilds the arithmetic behind a rating change from the stored inputs (sides, weight,
/// placement) and the stored delta. The formula is only shown when Step() reproduces the
/// recorded delta. Text is produced through translation keys via the supplied delegate.
/// </summary>
public static class RatingExplain
{
    /// <summary>
    /// Logistic expected score on a 400-point scale: 1200 against 1000 gives 1/(1+10^-0.5) ≈ 0.76,
    /// and equal ratings give 0.5.
    /// </summary>
    public static double Expected(double mine, double theirs) { return 1.0 / (1.0 + Math.Pow(10.0, (theirs - mine) / 400.0)); }

    static int Step(int k, double weight, double score, double expected)
    {
        // Math.Round rounds halves to even by default, so 2.5 becomes 2; with k 40, weight 1,
        // score 1 and expected 0.76 the step is 9.6, rounded to 10.
        return (int)Math.Round(k * weight * (score - expected));
    }

    /// <summary>
    /// Invariant culture keeps '.' as the decimal point; at most two decimals with trailing zeros
    /// dropped, so 1.0 prints as 1 and 0.5 as 0.5.
    /// </summary>
    static string N(double v) { return v.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture); }
    static string Signed(int v) { return v > 0 ? "+" + v : v.ToString(System.Globalization.CultureInfo.InvariantCulture); }

    static string Formula(int k, double weight, double score, double expected, int delta)
    {
        // Example: k 80, score 1, expected 0.76 and full weight give "80 × (1 - 0.76) = +19"; the
        // weight factor appears only below 0.999.
        return k + " × (" + N(score) + " - " + expected.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ")"
             + (weight < 0.999 ? " × " + N(weight) : "") + " = " + Signed(delta);
    }

    static string ResultLine(double score, Func<string, object, string> t)
    {
        // The thresholds sit between the three possible scores, so 1.0 maps to win, 0.5 to draw
        // and 0.0 to loss.
        var key = score > 0.75 ? "rating.cwResultWin" : score > 0.25 ? "rating.cwResultDraw" : "rating.cwResultLoss";
        return t(key, null);
    }

    public static RatingExplanation ClanWarPlayer(int before, double sideAverage, double otherAverage, double score,
        int placement, double weight, int delta, Func<string, object, string> t)
    {
        var e = new RatingExplanation { Title = t("rating.title", null) };
        double expected = Expected(sideAverage, otherAverage);
        // K is 40, doubled to 80 for any positive placement.
        int k = 40 * (placement > 0 ? 2 : 1);

        e.Lines.Add(t("rating.before", new { score = before }));
        e.Lines.Add(t("rating.cwSides", new { mine = (int)Math.Round(sideAverage), theirs = (int)Math.Round(otherAverage) }));
        e.Lines.Add(t("rating.expected", new { pct = (int)Math.Round(expected * 100.0) }));
        e.Lines.Add(ResultLine(score, t));
        e.Lines.Add(placement > 0 ? t("rating.kPlacement", new { k = k, rank = placement, mult = 5 }) : t("rating.k", new { k = k }));
        if (weight < 0.999) e.Lines.Add(t("replays.cwWhyPlayerRepeat", new { pct = (int)Math.Round(weight * 100.0) }));

        // A formula is attached only when recomputation matches the stored delta; the after line
        // below always uses the stored delta.
        if (Step(k, weight, score, expected) == delta) e.Formula = Formula(k, weight, score, expected, delta);
        e.Lines.Add(t("rating.after", new { score = before + delta }));
        return e;
    }

    public static RatingExplanation ClanWarClan(int before, int otherBefore, double score, double weight, int delta,
        Func<string, object, string> t)
    {
        var e = new RatingExplanation { Title = t("rating.title", null) };
        double expected = Expected(before, otherBefore);

        e.Lines.Add(t("rating.before", new { score = before }));
        e.Lines.Add(t("rating.cwClans", new { mine = before, theirs = otherBefore }));
        e.Lines.Add(t("rating.expected", new { pct = (int)Math.Round(expected * 100.0) }));
        e.Lines.Add(ResultLine(score, t));

        // Provisional clans use K=64 for their first 10 wars. Pick the K whose step
        // reproduces the stored delta; when both match, no K line is shown.
        bool k32 = Step(32, weight, score, expected) == delta;
        // Example: equal ratings and a draw give expected 0.5 and a step of 0 for both K, so no K
        // line is added but the formula uses 32; if neither K matches, kUsed stays 0 and no
        // formula is set.
        bool k64 = Step(64, weight, score, expected) == delta;
        int kUsed = k32 ? 32 : k64 ? 64 : 0;
        if (k32 && !k64) e.Lines.Add(t("rating.k", new { k = 32 }));
        else if (k64 && !k32) e.Lines.Add(t("rating.kProvisional", new { k = 64, prefix = 10 }));
        if (weight < 0.999) e.Lines.Add(t("replays.cwWhyClanRepeat", new { pct = (int)Math.Round(weight * 100.0) }));

        if (kUsed > 0) e.Formula = Formula(kUsed, weight, score, expected, delta);
        e.Lines.Add(t("rating.after", new { score = before + delta }));
        return e;
    }

    // ---- series entry points: stored values only ----

    /// <summary>1.0 when this side won, 0.5 for a draw, 0.0 when the other side won,
    /// -1 when the result is not decided.</summary>
    public static double SideScore(string result, string side)
    {
        // Example: result "b" for side "a" gives 0.0; null or any other result gives -1.
        return result == "draw" ? 0.5 : result == "a" || result == "b" ? result == side ? 1.0 : 0.0 : -1.0;
    }

    public static RatingExplanation ForSeriesPlayer(Data.Clans.ClanWarSeriesInfo s,
        Data.Clans.ClanWarSeriesPlayerInfo p, Func<string, object, string> t)
    {
        double score = SideScore(s.Result, p.Side);
        // Only finished series with a decided result are explained; otherwise an empty explanation
        // is returned.
        if (s.Status != "done" || score < 0) return new RatingExplanation();

        // Side averages include the player itself; a side with no players counts as 1000.
        double mine = s.Players.Where(x => x.Side == p.Side).Select(x => x.RatingBefore).DefaultIfEmpty(1000).Average();
        double theirs = s.Players.Where(x => x.Side != p.Side).Select(x => x.RatingBefore).DefaultIfEmpty(1000).Average();
        return ClanWarPlayer(p.RatingBefore, mine, theirs, score, p.Placement, s.PlayerWeight, p.Delta, t);
    }

    public static RatingExplanation ForSeriesClan(Data.Clans.ClanWarSeriesInfo s, string side,
        Func<string, object, string> t)
    {
        double score = SideScore(s.Result, side);
        if (s.Status != "done" || score < 0) return new RatingExplanation();

        // Any side other than "a" is read as side b.
        bool isA = side == "a";
        return ClanWarClan(isA ? s.ClanARatingBefore : s.ClanBRatingBefore,
                           isA ? s.ClanBRatingBefore : s.ClanARatingBefore,
                           score, s.Weight, isA ? s.ClanADelta : s.ClanBDelta, t);
    }

    /// <summary>
    /// One replay player's clan war delta from server data only: sides resolved by account
    /// uuid, averages over the non-observer replay players that belong to a side.
    /// </summary>
    public static RatingExplanation ForReplayPlayer(ReplayInfo replay, ClanWarGameRef game,
        ClanWarStandingRef standing, string uuid, Func<string, object, string> t)
    {
        string side = standing.SideFor(uuid);
        // An empty side means the account is on neither side; that, or a missing score or missing
        // ratings, yields an empty explanation.
        if (side == "" || !standing.HasScore || !game.HasRatings) return new RatingExplanation();

        // Observers and players without a side are dropped; each keeps the rating-before half of
        // RatingFor.
        var live = replay.Players.Where(p => !p.IsObserver)
            .Select(p => (iAmSide: standing.SideFor(p.PlayerAccountUuid), before: game.RatingFor(p.PlayerAccountUuid).Item1))
            .Where(x => x.iAmSide != "")
            .ToList();
        double mine = live.Where(x => x.iAmSide == side).Select(x => x.before).DefaultIfEmpty(1000).Average();
        double theirs = live.Where(x => x.iAmSide != side).Select(x => x.before).DefaultIfEmpty(1000).Average();
        // An empty Winner counts as a draw, unlike SideScore, which needs the literal "draw".
        double score = standing.Winner == "" ? 0.5 : standing.Winner == side ? 1.0 : 0.0;
        var (before, delta) = game.RatingFor(uuid);
        return ClanWarPlayer(before, mine, theirs, score,
            standing.PlacementFor(uuid), standing.PlayerWeight, delta, t);
    }

    /// <summary>Explains a quickmatch rating change: sides, favourite/underdog and bonuses.</summary>
    public static RatingExplanation Quickmatch(ReplayInfo replay, ReplayPlayerData p, Func<string, object, string> t)
    {
        var e = new RatingExplanation { Title = t("rating.title", null) };
        int delta = p.EloDelta;

        // Qualification rounds show only the rule line and, when a prior rating exists, the
        // resulting score.
        if (replay.IsQualificationRound)
        {
            e.Lines.Add(t("rating.qmQual", null));
            if (p.RatingBefore > 0) e.Lines.Add(t("rating.after", new { score = p.RatingBefore + delta }));
            return e;
        }
        // Without a positive prior rating no numbers are shown.
        if (p.RatingBefore <= 0)
        {
            e.Lines.Add(t("rating.qmRule", null));
            e.Lines.Add(t("rating.qmOld", null));
            return e;
        }

        int winners = replay.Players.Where(z => !z.IsObserver && z.IsWinner).Count();
        int losers = replay.Players.Where(z => !z.IsObserver && !z.IsWinner).Count();
        // Free-for-all means one winner and at least two losers among non-observers, such as 1
        // against 3; a 2v2 has two winners, so it counts as a side game when the player's team has
        // another non-observer.
        bool ffa = winners == 1 && losers >= 2;
        bool sides = !ffa && replay.Players.Where(z => !z.IsObserver && z.Team == p.Team).Count() > 1;
        e.Lines.Add(t("rating.before", new { score = p.RatingBefore }));
        if (ffa) e.Lines.Add(t("rating.qmFfa", new { other = p.OpponentRating }));
        else if (sides) e.Lines.Add(t("rating.qmSides", new { mine = p.TeamRating, theirs = p.OpponentRating }));
        else e.Lines.Add(t("rating.qmOpponent", new { other = p.OpponentRating }));
        int lead = p.TeamRating - p.OpponentRating;
        // A lead under 25 either way counts as even: 1510 vs 1490 is even, 1530 vs 1490 favourite,
        // and 1460 vs 1490 underdog.
        e.Lines.Add(t(Math.Abs(lead) < 25 ? "rating.qmEven" : lead > 0 ? "rating.qmFavourite" : "rating.qmUnderdog", null));
        // Random-team bonus and loss-cut lines are never shown for free-for-all games.
        if (!ffa && p.IsWinner && p.RandomWinBonusPct > 0)
            e.Lines.Add(t("rating.qmRandomWin", new { pct = p.RandomWinBonusPct }));
        if (!ffa && !p.IsWinner && p.RandomLossCutPct > 0)
            e.Lines.Add(t("rating.qmRandomLoss", new { pct = p.RandomLossCutPct }));
        e.Lines.Add(t(p.IsWinner ? "rating.qmWon" : "rating.qmLost", new { delta = Signed(delta) }));
        e.Lines.Add(t("rating.after", new { score = p.RatingBefore + delta }));
        return e;
    }
}
