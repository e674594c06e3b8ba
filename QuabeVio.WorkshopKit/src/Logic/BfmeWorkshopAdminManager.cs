using Newtonsoft.Json;
using QuabeVio.HttpInstruments;
using QuabeVio.WorkshopKit.Data;

namespace QuabeVio.WorkshopKit.Logic;

public static class BfmeWorkshopAdminManager
{
    /// <summary>Takes a package off the listings (its owner or a workshop admin). Throws the server's refusal.</summary>
    public static async Task Unlist(BfmeWorkshopAuthInfo auth, string guid)
    {
        string reply = await HttpMarshal.PostString(BfmeWorkshopQueryManager.Url("unlist"),
            JsonConvert.SerializeObject(new Dictionary<string, string> { ["guid"] = guid }), BfmeWorkshopQueryManager.Headers(auth)) ?? "";
        if (reply.Trim() != "ok")
            throw new InvalidOperationException(reply.Length == 0 ? "network" : reply);
    }
}
