using System;
using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Api;

/// <summary>
/// An HTTP API token, without its secret.
/// </summary>
public class ApiTokenInfo
{
    public string Id { get; set; } = "";

    public string TokenPrefix { get; set; } = "";

    public string Name { get; set; } = "";

    public string OwnerUuid { get; set; } = "";

    public string OwnerDisplayName { get; set; } = "";

    /// <summary>Scope strings.</summary>
    public List<string> Scopes { get; set; } = new();

    public int RateLimitPerMin { get; set; }

    public long CreatedAtMs { get; set; }

    public string CreatedByUuid { get; set; } = "";

    public string CreatedByDisplayName { get; set; } = "";

    /// <summary>0 means the token never expires.</summary>
    public long ExpiresAtMs { get; set; }

    public long LastUsedAtMs { get; set; }

    public long CallCount { get; set; }

    /// <summary>0 when the token has not been revoked.</summary>
    public long RevokedAtMs { get; set; }

    public bool IsRevoked => RevokedAtMs > 0;

    /// <summary>
    /// Read against the current UTC clock on every access, so the result changes over time. A token
    /// expiring exactly now is not yet expired.
    /// </summary>
    public bool IsExpired => ExpiresAtMs > 0 && ExpiresAtMs < DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    /// <summary>
    /// Both checks must pass: a revoked token is inactive even if unexpired.
    /// </summary>
    public bool IsActive => !IsRevoked && !IsExpired;
}

/// <summary>
/// The creation response: one token, and its raw secret.
/// </summary>
public class ApiTokenCreated
{
    public ApiTokenInfo Token { get; set; } = new ApiTokenInfo();

    /// <summary>
    /// The raw secret appears only in this creation response. ApiTokenInfo never holds it.
    /// </summary>
    public string Secret { get; set; } = "";
}

/// <summary>
/// One API endpoint, for the token-engine UI's endpoint picker.
/// </summary>
public class ApiEndpointInfo
{
    public string Url { get; set; } = "";

    public string Verb { get; set; } = "";

    public string Tier { get; set; } = "";

    public string Permission { get; set; } = "";

    /// <summary>A <see cref="ApiTokenScopes"/> entry.</summary>
    public string Scope { get; set; } = "";

    public List<string> Parameters { get; set; } = new();

    public string Note { get; set; } = "";

    /// <summary>This endpoint's effective per-minute call rate.</summary>
    public int MaxPerMin { get; set; }
}

/// <summary>
/// The scopes an HTTP API token can carry.
/// </summary>
public static class ApiTokenScopes
{
    public const string ReplaysRead = "replays:read";

    public const string LaddersRead = "ladders:read";

    public const string TournamentsRead = "tournaments:read";

    public const string StatsRead = "stats:read";

    public const string WorkshopRead = "workshop:read";

    public const string UsersRead = "users:read";

    /// <summary>
    /// The full scope list. A new scope constant must be added here too, or anything listing All
    /// will miss it.
    /// </summary>
    public static readonly List<string> All = new()
    {
        ReplaysRead,
        LaddersRead,
        TournamentsRead,
        StatsRead,
        WorkshopRead,
        UsersRead,
    };
}
