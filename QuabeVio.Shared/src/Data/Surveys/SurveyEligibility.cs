namespace QuabeVio.Shared.Data.Surveys;

/// <summary>Prompt eligibility, pure so rotation/floor rules are unit-testable without a
/// database.</summary>
public static class SurveyEligibility
{
    /// <summary>Base floor between asks, in days.</summary>
    public const int GlobalFloorDays = 3;
    private const long MsPerDay = 86400000L;

    /// <summary>The floor steps with consecutive dismissals: 0 → 3d, 1 → 6d, 2 → 12d,
    /// then 180d.</summary>
    public static int FloorDaysFor(int consecutiveDismissals) => consecutiveDismissals switch
    {
        <= 0 => GlobalFloorDays,
        1 => 6,
        2 => 12,
        _ => 180
    };

    /// <summary>Earliest wall-clock ms the player may next be asked any survey.
    /// Anchored at last-asked + floor.</summary>
    public static long NextAllowedAtMs(long lastAskedAtMs, int consecutiveDismissals)
    {
        // Any non-positive timestamp counts as never asked, so the floor allows asking at once.
        if (lastAskedAtMs <= 0) return 0; // never asked → floor imposes nothing
        // The cast to long before multiplying keeps 180 days (15,552,000,000 ms) from overflowing
        // int arithmetic.
        return lastAskedAtMs + (long)FloorDaysFor(consecutiveDismissals) * MsPerDay;
    }

    /// <summary>May we ask THIS player at all right now?</summary>
    public static bool MayAskAnything(bool optedOut, long lastAskedAtMs,
        int consecutiveDismissals, long nowMs)
        => !optedOut && nowMs >= NextAllowedAtMs(lastAskedAtMs, consecutiveDismissals);

    /// <summary>May we re-ask the SAME prompt to this player? lastAskedThisPromptMs 0 =
    /// never asked; a negative cooldown never re-asks.</summary>
    public static bool MayAskPrompt(long lastAskedThisPromptMs, int cooldownDays, long nowMs)
        => lastAskedThisPromptMs <= 0 || (cooldownDays >= 0 &&
           nowMs >= lastAskedThisPromptMs + (long)cooldownDays * MsPerDay);

    /// <summary>Prompt lifecycle: active flag, live window, total response cap.</summary>
    public static bool IsLive(bool isActive, long startsAtMs, long endsAtMs,
        int maxResponses, int responsesSoFar, long nowMs)
        => isActive
           && !(startsAtMs > 0 && nowMs < startsAtMs)
           && !(endsAtMs > 0 && nowMs > endsAtMs)
           && !(maxResponses >= 0 && responsesSoFar >= maxResponses);

    /// <summary>Partial rollout: roll01 is a per-player draw in [0, 1).</summary>
    public static bool SampleRollPasses(int samplePct, double roll01)
    {
        // The edge checks make 100% always pass and 0% never pass, whatever the roll.
        if (samplePct >= 100) return true;
        if (samplePct <= 0) return false;
        // With 30%, a roll of 0.29 passes (29 < 30) and 0.30 fails.
        return roll01 * 100.0 < samplePct;
    }
}
