/*
 * Lifecycle states of a timed XP event, with explicit numeric values.
 */
namespace QuabeVio.Shared.Data.XpEvents;

public enum XpEventStatus
{
    Scheduled = 0,
    Announced = 1,
    Live = 2,
    Ended = 3,
    Cancelled = 4
}
