/*
 * Outcome of accepting a ban appeal; the JsonProperty attributes fix its camelCase names for
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace QuabeVio.Shared.Data.Moderation;

public class BanAppealAcceptOutcome
{
    [JsonProperty("accountFound")]
    public bool AccountFound { get; set; }

    [JsonProperty("rowsLifted")]
    public int RowsLifted { get; set; }

    [JsonProperty("legacyCleared")]
    public bool LegacyCleared { get; set; }

    [JsonProperty("residualBlock")]
    public string ResidualBlock { get; set; } = "";
}
