/*
 * Builds a warning for the ban dialog when the target's own devices or IPs are each shared by at
 * least SharedWarnAccounts accounts. It counts only accounts inside the link window when one is
 * set and all accounts otherwise. Null options, or no such identity, give an empty string.
 */
using System;
using System.Linq;

namespace QuabeVio.Shared.Data.Moderation;

public static class BanTargetOptionsText
{
    // How many accounts on one identity make it count as shared.
    public const int SharedWarnAccounts = 4;

    // Warns when the target's own devices or IPs are shared by many accounts.
    public static string SharedDirectWarning(BanTargetOptions? opts)
    {
        if (opts == null)
        {
            return "";
        }

        var windowKnown = opts.LinkWindowDays > 0;
        // A LinkWindowDays of zero or less means no window is known, so the lifetime account count
        // is used.
        int Shared(BanTargetIdentity i) => windowKnown ? i.AccountsInWindow : i.Accounts;

        var devices = opts.Devices.Count(d => d.BelongsToTarget && Shared(d) >= SharedWarnAccounts);
        var ips = opts.Ips.Count(i => i.BelongsToTarget && Shared(i) >= SharedWarnAccounts);

        if (devices == 0 && ips == 0)
        {
            return "";
        }

        // Example: 2 devices and 1 IP give "2 devices and 1 IP", then "are shared"; a single IP
        // alone gives "1 IP" and "is shared".
        var what = devices > 0 && ips > 0
            ? $"{devices} {(devices == 1 ? "device" : "devices")} and {ips} {(ips == 1 ? "IP" : "IPs")}"
            : devices > 0
                ? $"{devices} {(devices == 1 ? "device" : "devices")}"
                : $"{ips} {(ips == 1 ? "IP" : "IPs")}";

        return $"Careful: {what} this player used {(devices + ips == 1 ? "is" : "are")} shared by " +
               $"{SharedWarnAccounts} or more accounts, probably an internet cafe or a family machine. " +
               "Select all direct also ticks everyone else who used them. Untick those rows to ban only " +
               "this player.";
    }
}
