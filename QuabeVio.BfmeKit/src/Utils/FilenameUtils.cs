namespace QuabeVio.BfmeKit.Utils;

public static class FilenameUtils
{
    /// <summary>
    /// The same archive names or paths, highest priority first: the game lets the archive whose
    /// file name sorts first win, so "!x.big" and "_x.big" outrank "ini.big". Names are compared
    /// lower-cased and ordinally, so the order is the same on every machine and in every culture.
    /// The rule is the same for every game.
    /// </summary>
    public static List<string> OrderFiles(string[] files, object game)
        => files.OrderBy(f => Path.GetFileName(f).ToLowerInvariant(), StringComparer.Ordinal).ToList();
}
