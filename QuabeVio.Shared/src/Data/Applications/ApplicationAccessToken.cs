/*
 * Pairs a display name with an access token string. The parameterless constructor fills in a
 * placeholder name and a fresh random GUID.
 */
using System;



namespace QuabeVio.Shared.Data.Applications;

public struct ApplicationAccessToken
{
	public string Name;

	public string AccessToken;

	public ApplicationAccessToken(string name, string accessToken)
	{
		this.Name = name;
		this.AccessToken = accessToken;
	}

	public ApplicationAccessToken()
	{
		this.Name = "New access token";
		this.AccessToken = Guid.NewGuid().ToString();
	}
}
