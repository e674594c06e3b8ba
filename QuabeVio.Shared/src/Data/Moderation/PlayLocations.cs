/*
 * Describes the IPs and devices one player has played from, with day and account counts that
 * SharingLabel and DaysLabel turn into short English text. PlayLocations holds both lists along
 * with the window and retention settings they were counted under.
 */
namespace QuabeVio.Shared.Data.Moderation;

// The IPs and devices one player has played from.
public class PlayLocation
{
    public string Value { get; set; } = "";
    public int Days { get; set; }

    // The part of Days that came in the last thirty days.
    public int DaysLast30 { get; set; }

    public long FirstSeenMs { get; set; }
    public long LastSeenMs { get; set; }
    public int Accounts { get; set; }
    public int AccountsInWindow { get; set; }
    public int OtherAccountsInWindow { get; set; }
    public bool IsLatest { get; set; }

    public int SharePercent { get; set; }
    public string CountryIso { get; set; } = "";
    public string CountryName { get; set; } = "";

    public string SharingLabel(int linkWindowDays)
    {
        // Accounts includes this player, so one fewer gives the other accounts; an Accounts value
        // of 1 or 0 gives "only this account".
        var others = Accounts - 1;
        if (others <= 0)
        {
            return "only this account";
        }

        var label = "shared with " + others + (others == 1 ? " other account" : " other accounts");
        // Example: Accounts 4, OtherAccountsInWindow 1 and a 60-day window give "shared with 3
        // other accounts, 1 in the last 60 days"; a window of zero leaves the tail off.
        if (linkWindowDays > 0 && OtherAccountsInWindow < others)
        {
            label = label + ", " + OtherAccountsInWindow + " in the last " + linkWindowDays + " days";
        }

        return label;
    }

    public string DaysLabel()
    {
        var label = Days + (Days == 1 ? " day" : " days");
        // Example: Days 10 with DaysLast30 3 gives "10 days, 3 in the last 30"; with no recent
        // days it is just "10 days".
        if (DaysLast30 <= 0)
        {
            return label;
        }

        return label + ", " + DaysLast30 + " in the last 30";
    }
}

public class PlayLocations
{
    public long CountingSinceMs { get; set; }
    public int IpRetentionDays { get; set; }
    public int LinkWindowDays { get; set; }
    public List<PlayLocation> Devices { get; set; } = [];
    public List<PlayLocation> Ips { get; set; } = [];
}
