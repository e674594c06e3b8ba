namespace QuabeVio.Shared.Data.Donations;

public static class GiftRules
{
    public const int MinTransferDays = 5;   // tier-2 days a gift must transfer at minimum
    /// <summary>
    /// 3650 counts as 10 years of 365 days.
    /// </summary>
    public const int MaxTransferDays = 3650; // hard ceiling: 10 years of tier-2 days per gift
    public const long DayMs = 24L * 60 * 60 * 1000;

    // Whole days of the recipient's tier-2 window, floored. 0 when the recipient has no
    // active tier-2 window.
    public static int WholeDaysLeft(DonorSubscription sub, long nowMs)
    {
        if (!sub.IsActiveTier2(nowMs)) return 0;
        // Floored, unlike DaysLeftTier2: 1.9 days left gives 1 here but 2 there.
        return (int)((sub.UntilMs - nowMs) / DayMs);
    }

    // Days a Gift moves onto the recipient's window. Days beats Months x 30 when set.
    public static int DaysOf(Gift g) => g.Days > 0 ? g.Days : g.Months * 30;
}
