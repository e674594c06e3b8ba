namespace QuabeVio.Shared.Data.Accounts;

/// <summary>
/// One admin audit row: when a mutation happened, who made it, what it was,
/// the subject it touched, and a formatted one-line detail.
/// </summary>
public class AdminAuditRow
{
	/// <summary>
	/// The explicit parameterless constructor keeps the type constructible by serializers and
	/// object initializers. Every string property defaults to "", never null.
	/// </summary>
	public AdminAuditRow() { }

	/// <summary>The mutation's unix-millisecond stamp.</summary>
	public long AtMs { get; set; }

	/// <summary>The authoring admin's display name.</summary>
	public string ActorName { get; set; } = "";

	/// <summary>The audited action.</summary>
	public string Action { get; set; } = "";

	/// <summary>The subject's identifier, else empty.</summary>
	public string SubjectValue { get; set; } = "";

	/// <summary>The subject's display name, else empty.</summary>
	public string SubjectName { get; set; } = "";

	/// <summary>The row's formatted one-liner.</summary>
	public string Detail { get; set; } = "";
}
