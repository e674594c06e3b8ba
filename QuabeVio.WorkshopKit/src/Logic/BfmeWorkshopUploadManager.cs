using Newtonsoft.Json;
using QuabeVio.HttpInstruments;
using QuabeVio.WorkshopKit.Data;

namespace QuabeVio.WorkshopKit.Logic;

public static class BfmeWorkshopUploadManager
{
    /// <summary>
    /// Publishes the entry as a new package or a new version of its package. The server answers
    /// the published preview; any other answer is its refusal and is thrown.
    /// </summary>
    public static async Task<BfmeWorkshopEntryPreview> Publish(BfmeWorkshopAuthInfo auth, BfmeWorkshopEntry entry)
    {
        string reply = await HttpMarshal.PostString(BfmeWorkshopQueryManager.Url("publish"),
            JsonConvert.SerializeObject(entry), BfmeWorkshopQueryManager.Headers(auth)) ?? "";
        if (!reply.StartsWith('{'))
            throw new InvalidOperationException(reply.Length == 0 ? "network" : reply);
        return JsonConvert.DeserializeObject<BfmeWorkshopEntryPreview>(reply);
    }
}
