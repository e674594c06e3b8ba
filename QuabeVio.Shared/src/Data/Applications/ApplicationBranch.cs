/*
 * Names one application branch with its MD5 hash text and version string. The parameterless
 * constructor gives a placeholder name, an empty hash and version 1.0.0.0.
 */
using System;



namespace QuabeVio.Shared.Data.Applications;

public struct ApplicationBranch
{
	public string Name;

	public string Md5Hash;

	public string Version;

	public ApplicationBranch(string name, string md5Hash, string version)
	{
		this.Name = name;
		this.Md5Hash = md5Hash;
		this.Version = version;
	}

	public ApplicationBranch()
	{
		this.Name = "New version";
		this.Md5Hash = "";
		this.Version = "1.0.0.0";
	}
}
