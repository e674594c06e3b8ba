/*
 * Describes an application by id and name, with its branches and access tokens each held in a
 * dictionary keyed by string.
 */
using System.Collections.Generic;



namespace QuabeVio.Shared.Data.Applications;

public struct ApplicationInfo
{
	public string Id;

	public string Name;

	public Dictionary<string, ApplicationBranch> Branches;

	public Dictionary<string, ApplicationAccessToken> AccessTokens;

	public ApplicationInfo(string id, string name, Dictionary<string, ApplicationBranch> versions, Dictionary<string, ApplicationAccessToken> accessTokens)
	{
		this.Id = id;
		this.Name = name;
		this.Branches = versions;
		this.AccessTokens = accessTokens;
	}

	public ApplicationInfo()
	{
		this.Id = "application-id";
		this.Name = "New application";
		// A new application starts with one branch, keyed and named main, with an empty hash, and
		// with no access tokens.
		this.Branches = new Dictionary<string, ApplicationBranch>
		{
			{ "main", new ApplicationBranch("main", "", "1.0.0.0") }
		};
		this.AccessTokens = new Dictionary<string, ApplicationAccessToken>();
	}
}
