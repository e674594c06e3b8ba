namespace QuabeVio.Shared.Data.Accounts;

/// <summary>The email change lifecycle states; open states block a new request.</summary>
public static class EmailChangeStates
{
	/// <summary>Resting: no change in progress.</summary>
	public const string None = "none";
	/// <summary>Confirmations outstanding.</summary>
	public const string PendingConfirmation = "pending_confirmation";
	/// <summary>Confirmed; the grace period counts down.</summary>
	public const string GracePeriod = "grace_period";
	/// <summary>Awaiting a moderator's review.</summary>
	public const string AwaitingReview = "awaiting_review";
	/// <summary>Applied.</summary>
	public const string Approved = "approved";
	/// <summary>Rejected at review.</summary>
	public const string Denied = "denied";
	/// <summary>Withdrawn by the account holder.</summary>
	public const string Cancelled = "cancelled";
	/// <summary>The confirmation window closed without completion.</summary>
	public const string Expired = "expired";
	/// <summary>The change was disputed.</summary>
	public const string Disputed = "disputed";

	/// <summary>True for the states that block a fresh request (pending, grace, awaiting_review).</summary>
	public static bool IsOpen(string state)
	{
		// Only these three states are open. The terminal states (approved, denied, cancelled,
		// expired, disputed) and None all allow a fresh request, as does any unrecognised string.
		return state == PendingConfirmation || state == GracePeriod || state == AwaitingReview;
	}
}

/// <summary>
/// One account's email change snapshot. Timestamps are Unix milliseconds;
/// zero means the step never happened.
/// </summary>
public class EmailChangeStatus
{
	/// <summary>The account's current email.</summary>
	public string CurrentEmail = "";

	/// <summary>One of EmailChangeStates.</summary>
	public string State = EmailChangeStates.None;

	/// <summary>The requested new email.</summary>
	public string NewEmail = "";

	/// <summary>When the request opened.</summary>
	public long RequestedAtMs;

	/// <summary>When the confirmation window closes.</summary>
	public long ConfirmExpiresAtMs;

	/// <summary>When the change was decided.</summary>
	public long DecidedAtMs;

	/// <summary>The new address has been confirmed.</summary>
	public bool NewConfirmed;

	/// <summary>The old address has been confirmed.</summary>
	public bool OldConfirmed;

	/// <summary>When the grace period ends.</summary>
	public long GraceEndsAtMs;

	/// <summary>The decision's note.</summary>
	public string DecisionNote = "";

	/// <summary>The change's mode.</summary>
	public string Mode = "";

	/// <summary>The account can open a change.</summary>
	public bool CanRequest;

	/// <summary>The account can open a change without access to the old address.</summary>
	public bool CanRequestWithoutOldAddress;

	/// <summary>When the without-old-address path opens again; zero when not blocked.</summary>
	public long WithoutOldAddressBlockedUntilMs;

	/// <summary>The open request can be withdrawn.</summary>
	public bool CanCancel;

	/// <summary>The confirmation email can be sent again.</summary>
	public bool CanResend;
}

/// <summary>
/// One email change request row for the admin view. Timestamps are Unix
/// milliseconds.
/// </summary>
public class EmailChangeAdminRow
{
	/// <summary>The change request's id.</summary>
	public string Id = "";

	/// <summary>The account holder's uuid.</summary>
	public string UserUuid = "";

	/// <summary>The account's display name.</summary>
	public string DisplayName = "";

	/// <summary>Masked old address.</summary>
	public string OldEmailMasked = "";

	/// <summary>Masked new address.</summary>
	public string NewEmailMasked = "";

	/// <summary>One of EmailChangeStates.</summary>
	public string State = "";

	/// <summary>The change's mode.</summary>
	public string Mode = "";

	/// <summary>The deciding admin's name.</summary>
	public string DecidedByName = "";

	/// <summary>The decision's note.</summary>
	public string DecisionNote = "";

	/// <summary>The row's surface marker.</summary>
	public string Surface = "";

	/// <summary>The account's most played arena.</summary>
	public string MostPlayedArena = "";

	/// <summary>When the grace period ends.</summary>
	public long GraceEndsAtMs;

	/// <summary>When the request opened.</summary>
	public long RequestedAtMs;

	/// <summary>When the change was confirmed; zero if never.</summary>
	public long ConfirmedAtMs;

	/// <summary>When the change was decided; zero while open.</summary>
	public long DecidedAtMs;

	/// <summary>The viewing admin may decide this request.</summary>
	public bool MayDecide;
}

/// <summary>
/// The admin list of email change requests.
/// </summary>
public class EmailChangeAdminList
{
	/// <summary>The change rows.</summary>
	public System.Collections.Generic.List<EmailChangeAdminRow> Rows = new();
}
