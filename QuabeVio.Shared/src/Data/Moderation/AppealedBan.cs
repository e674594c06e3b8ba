/*
 * A ban as seen on appeal: the sanction, who issued and lifted it, the banned account, and whether
 * a shared identity carried it. Also an enum with two scopes for identity links.
 */
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Moderation;

public struct AppealedBan
{
    public ModerationAction Sanction;
    public List<string> Subjects;
    public string IssuedByName;
    public bool StillActive;
    public string LiftedByName;
    public long LiftedAt;
    public string BannedAccountUuid;
    public string BannedAccountName;
    public bool ViaSharedIdentity;
    public int OtherActiveBans;
    public string ClanWarArenaId;
    public string ClanWarArenaName;
}

public enum IdentityLinkScope : int
{
    Recent = 0,
    All = 1
}
