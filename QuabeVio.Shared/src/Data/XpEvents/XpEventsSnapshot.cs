using System.Collections.Generic;

namespace QuabeVio.Shared.Data.XpEvents;

// xpEvents.json: timed double-XP (or Nx) windows.
// serverNowMs is included so a client can compute a countdown/"ends in X" label without depending on
// its own clock being accurate.
public struct XpEventsSnapshot
{
    /// <summary>
    /// Compare event times against this value rather than the client's own clock.
    /// </summary>
    public long ServerNowMs;
    public List<XpEvent> Events;
}
