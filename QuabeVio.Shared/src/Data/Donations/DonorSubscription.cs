namespace QuabeVio.Shared.Data.Donations;

// Donor-subscription perks (profile colors, background, linked channel).
public struct DonorSubscription
{
    public string UserUuid;
    public int Tier;
    public long UntilMs;
    public int CumulativeAmountCents;
    public string ColorHex;  // "#RRGGBB"; "" = default
    public string AccentHex; // "#RRGGBB"; "" = default
    public string BackgroundHex;   // "#RRGGBB"; "" = none
    public string BackgroundId;    // catalog background id; "" = none
    public string YouTubeChannelId; // linked YouTube channel id; "" = none
    public bool YouTubeChannelVerified;
    public long UpdatedAtMs;

    /// <summary>
    /// UntilMs is exclusive: at nowMs == UntilMs the tier is no longer active.
    /// </summary>
    public bool IsActiveTier2(long nowMs) => Tier >= 2 && UntilMs > nowMs;

    // Whole days left on an active tier-2 subscription, rounded up so a window that still has
    // any time left shows as at least 1 day. 0 when not actively tier 2.
    public int DaysLeftTier2(long nowMs)
    {
        if (!IsActiveTier2(nowMs)) return 0;
        long leftMs = UntilMs - nowMs;
        const long dayMs = 86400000L;
        // Example: 1 ms left gives 1 day, exactly 86400000 ms gives 1, one ms more gives 2.
        return (int)((leftMs + dayMs - 1) / dayMs); // ceiling division
    }
}
