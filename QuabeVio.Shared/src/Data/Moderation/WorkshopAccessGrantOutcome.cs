/*
 * Outcome of granting workshop access; the JsonProperty attributes fix its camelCase names for
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Moderation;

public class WorkshopAccessGrantOutcome
{
    [JsonProperty("accountFound")]
    public bool AccountFound { get; set; }

    [JsonProperty("alreadyHad")]
    public bool AlreadyHad { get; set; }

    [JsonProperty("granted")]
    public bool Granted { get; set; }

    [JsonProperty("failureReason")]
    public string FailureReason { get; set; } = "";
}
