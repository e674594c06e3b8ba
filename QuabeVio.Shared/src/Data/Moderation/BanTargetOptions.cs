/*
 * Data for the ban dialog: counts about the target's direct links, plus lists of related accounts,
 * IPs and devices. Each IP or device entry can render its own short English labels from its
 * counts, choosing singular or plural wording.
 */
namespace QuabeVio.Shared.Data.Moderation;

// The accounts, IPs and devices the ban dialog offers around the target.
public class BanTargetOptions
{
    public bool RingTruncated { get; set; }
    public int DirectAccountCount { get; set; }
    public int DirectAllAccountCount { get; set; }
    public bool IncludesExpiredLinks { get; set; }
    public int DirectIpCount { get; set; }
    public int DirectDeviceCount { get; set; }
    public int LinkWindowDays { get; set; }
    public List<BanTargetAccount> Accounts { get; set; } = [];
    public List<BanTargetIdentity> Ips { get; set; } = [];
    public List<BanTargetIdentity> Devices { get; set; } = [];
}

public class BanTargetAccount
{
    public bool IsTarget { get; set; }
    public bool IsRingMember { get; set; }
    public long LastSeenMs { get; set; }
    public int Hops { get; set; }
    public bool IsDirect { get; set; }
    public string Uuid { get; set; } = "";
    public string DisplayName { get; set; } = "";
    /// <summary>
    /// Defaults to "indirect" until a caller sets another link type.
    /// </summary>
    public string LinkType { get; set; } = "indirect";
    public string LinkVia { get; set; } = "";
    /// <summary>
    /// Defaults to true, so an account counts as in the window unless a caller clears it.
    /// </summary>
    public bool IsInWindow { get; set; } = true;
    public string ActiveSanctionLabel { get; set; } = "";
}

public class BanTargetIdentity
{
    public int Records { get; set; }
    public int Accounts { get; set; }
    public int AccountsInWindow { get; set; }
    public long LastSeenMs { get; set; }
    public bool IsLatestForTarget { get; set; }
    public bool BelongsToTarget { get; set; }
    public int TargetDays { get; set; }
    public string Value { get; set; } = "";
    public string ActiveSanctionLabel { get; set; } = "";

    /// <summary>
    /// Reports days played only when the identity belongs to the target and TargetDays is positive,
    /// e.g. 1 gives "played here 1 day"; otherwise it falls back to records, e.g. 3 gives "3 login
    /// records".
    /// </summary>
    public string UsageLabel()
    {
        if (BelongsToTarget && TargetDays > 0)
        {
            return "played here " + TargetDays + (TargetDays == 1 ? " day" : " days");
        }

        return Records + (Records == 1 ? " login record" : " login records");
    }

    /// <summary>
    /// Adds the in-window count only when a window is known and fewer accounts are in it than
    /// overall: Accounts 5 and AccountsInWindow 2 give "shared by 5 accounts, 2 still linked"; with
    /// windowKnown false the text stops at "shared by 5 accounts".
    /// </summary>
    public string SharedByLabel(bool windowKnown)
    {
        var label = "shared by " + Accounts + (Accounts == 1 ? " account" : " accounts");
        if (!windowKnown || AccountsInWindow >= Accounts)
        {
            return label;
        }

        return label + ", " + AccountsInWindow + " still linked";
    }
}
