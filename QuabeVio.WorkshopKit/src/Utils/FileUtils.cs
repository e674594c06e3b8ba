using System.Security.Cryptography;
using Newtonsoft.Json;

namespace QuabeVio.WorkshopKit.Utils;

public static class FileUtils
{
    /// <summary>The file read as JSON, or <paramref name="fallback"/> when it is missing or unreadable.</summary>
    public static T ReadJson<T>(string path, T fallback)
    {
        try
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) ?? fallback : fallback;
        }
        catch (Exception)
        {
            return fallback;
        }
    }

    /// <summary>The file's md5 as lower-case hex, "-1" when it cannot be read.</summary>
    public static async Task<string> Hash(string path)
    {
        try
        {
            await using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, true);
            return Convert.ToHexStringLower(await MD5.HashDataAsync(stream));
        }
        catch (Exception)
        {
            return "-1";
        }
    }
}
