namespace QuabeVio.Shared.Data.Moderation;

/// <summary>
/// How far back the moderation queries may connect two accounts by a shared
/// IP or device. Overridable with BFME_IDENTITY_LINK_DAYS.
/// </summary>
public static class IdentityLinkWindow
{
    /// <summary>
    /// Used when the environment variable is missing, not a number, zero or negative.
    /// </summary>
    public const int DefaultDays = 60;

    /// <summary>
    /// A since value of zero means there is no cutoff, so links of any age count.
    /// </summary>
    public const long NoWindow = 0;

    public static int Days
    {
        get
        {
            // The variable is read on every access, so a change takes effect without a restart.
            var value = Environment.GetEnvironmentVariable("BFME_IDENTITY_LINK_DAYS");
            return !string.IsNullOrWhiteSpace(value) && int.TryParse(value, out var days) && days > 0
                ? days
                : DefaultDays;
        }
    }

    /// Earliest moment a link still counts, relative to <paramref name="nowMs"/>.
    public static long CutoffMs(long nowMs)
    {
        var date = DateTimeOffset.FromUnixTimeMilliseconds(nowMs);

        // Days are counted in calendar time at the offset of nowMs, which is UTC here.
        date = date.AddDays(-Days);

        return date.ToUnixTimeMilliseconds();
    }

    public static long CutoffMs() => CutoffMs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

    /// <summary>
    /// Only the All scope drops the window.
    /// </summary>
    public static long SinceMs(Data.Moderation.IdentityLinkScope scope) =>
        scope == Data.Moderation.IdentityLinkScope.All ? NoWindow : CutoffMs();
}
