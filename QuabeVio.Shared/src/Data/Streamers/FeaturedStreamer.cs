namespace QuabeVio.Shared.Data.Streamers;

/// <summary>One featured streamer: display name, channel, game and note.</summary>
public struct FeaturedStreamer
{
    public string Id;
    public string TwitchChannel;
    public string DisplayName;
    public string Game;
    public string Note;

    /// <summary>True when the streamer was added automatically from a donor.</summary>
    public bool IsAutoFromDonor;

    public FeaturedStreamer(string id, string twitchChannel, string displayName, string game, string note)
    {
        Id = id;
        TwitchChannel = twitchChannel;
        DisplayName = displayName;
        Game = game;
        Note = note;
        // The flag must be assigned here because a struct constructor has to set every field.
        IsAutoFromDonor = false;
    }
}
