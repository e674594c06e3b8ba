namespace QuabeVio.Shared.Data.Streamers;

// A live Twitch stream shown in the streamer list.
public struct LiveStream
{
    /// <summary>
    /// TwitchChannel is the channel key; DisplayName is only for display.
    /// </summary>
    public string TwitchChannel;
    public string DisplayName;
    public string Game;
    public string Title;
    public int ViewerCount;
    /// <summary>
    /// Unix milliseconds, so uptime is the current time in milliseconds minus StartedAt.
    /// </summary>
    public long StartedAt;          // unix ms
    public bool IsFeatured;
    /// <summary>
    /// Test for empty rather than null before linking the stream to a player profile.
    /// </summary>
    public string PlayerUuid;       // empty when the Twitch account isn't linked to a player
}
