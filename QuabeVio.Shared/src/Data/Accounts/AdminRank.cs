/*
 * Admin ranks with fixed values, from Player at 0 up to Owner at 5.
 */
namespace QuabeVio.Shared.Data.Accounts;

public enum AdminRank
{
    Player = 0,
    PatchOwner = 1,
    ArenaAdminPartial = 2,
    ArenaAdmin = 3,
    GeneralAdmin = 4,
    Owner = 5
}
