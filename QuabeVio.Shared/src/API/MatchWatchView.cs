using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.API;

public class WatchPlayer
{
    public WatchPlayerState State;
    public bool   Done;
    public string Uuid  = "";
    public string Name  = "";
    public string Side  = "";
    public string Label = "";
}

public class MatchWatchView
{
    public string                Headline   = "";
    public WatchTone             Tone;
    public string                Detail     = "";
    public long                  DeadlineMs;
    public List<WatchPlayer>    Players    = new();

    /// The headline with its {time} form replaced by the clock for the given UTC ms.
    public string HeadlineAt(long nowMs) => Headline.Replace("{time}", MatchWatchStatus.Clock(DeadlineMs - nowMs));
}
