using System.Collections.Generic;

namespace QuabeVio.Shared.Data.Api;

/// <summary>
/// Public projection of an OAuth client. No secret hash, no secret.
/// </summary>
public class AdminOAuthClient
{
    public string ClientId = "";

    public string Name = "";

    public List<string> RedirectUris = new();

    public bool IsPublic;

    public bool Revoked;

    public long CreatedAtMs;

    public int ActiveTokens;
}

/// <summary>
/// What comes back at creation of an OAuth client.
/// </summary>
public class AdminOAuthClientCreated
{
    public string ClientId = "";

    /// <summary>
    /// The raw secret is returned only here. AdminOAuthClient carries none.
    /// </summary>
    public string ClientSecret = "";

    public string Error = "";
}
