namespace QuabeVio.Shared.Data.Reports;

public class ReportAttachment
{
    public string Id = "";
    public string R2Path = "";
    public string ContentType = "";
    public long ByteSize;
    public long UploadedAtMs;
    public string UploadedByUuid = "";
}

public static class ReportAttachmentPaths
{
    public const string Prefix = "report-attachments/";

    // One image, and how many a report can carry at once.
    public const int MaxBytes = 4 * 1024 * 1024;
    public const int MaxPerReport = 4;

    // How many feedback entries with images a single account can file per day.
    public const int MaxFeedbackWithImagesPerDay = 5;

    // The attachment ids a report row stores, separated by ';'. Anything that
    // is not a 32 char hex id is dropped, as are repeats, and at most
    // MaxPerReport are kept.
    public static List<string> ParseIds(string? raw)
    {
        var ids = new List<string>();
        if (string.IsNullOrEmpty(raw)) return ids;
        foreach (var piece in raw.Split(';'))
        {
            var id = piece.Trim();
            // Length is checked first so the hex scan only runs on candidates of the right size.
            if (id.Length != 32) continue;
            bool hex = true;
            foreach (var ch in id) if (!Uri.IsHexDigit(ch)) { hex = false; break; }
            // Repeats are compared case-sensitively, so the same id in upper and lower case counts
            // twice.
            if (!hex || ids.Contains(id)) continue;
            ids.Add(id);
            // Later ids past the fourth valid one are ignored, not rejected.
            if (ids.Count >= MaxPerReport) break;
        }
        return ids;
    }

    // The URL that serves a stored image.
    public static string UrlFor(ReportAttachment? attachment)
        => attachment?.R2Path is { Length: > 0 } path
            ? "https://attachments.example/" + path
            : "";

    public static string ExtensionFor(string contentType) => contentType switch
    {
        "image/png" => "png",
        "image/jpeg" => "jpg",
        "image/webp" => "webp",
        _ => "",
    };
}
