namespace QuabeVio.BfmeKit.Data;

public static class BfmeDefaults
{
    /// <summary>
    /// The Options.ini a fresh install starts from, in its "Key = Value" lines; BfmeSettingsManager
    /// writes an option into it when the user has no Options.ini yet.
    /// </summary>
    public const string DefaultOptions =
        "AudioLOD = High\n" +
        "Brightness = 50\n" +
        "IdealStaticGameLOD = High\n" +
        "MusicVolume = 70\n" +
        "Resolution = 1024 768\n" +
        "SFXVolume = 70\n" +
        "ScrollFactor = 50\n" +
        "StaticGameLOD = High\n" +
        "VoiceVolume = 70";
}
