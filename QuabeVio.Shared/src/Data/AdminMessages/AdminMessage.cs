/*
 * Carries one admin-to-player message with its send, acknowledgement and release timestamps, the
 * player's reply, a kind that separates plain messages from warnings, and an optional report id.
 * Messages the server sends itself use SystemSenderUuid as the sender, which FromSystem fills in
 * and IsFromSystem checks.
 */
using System;

namespace QuabeVio.Shared.Data.AdminMessages;

public struct AdminMessage
{
    public string Id;

    public long Date;

    public string FromAdminAccountUuid;

    public string ToPlayerAccountUuid;

    public string Subject;

    public string Body;

    public bool IsBlocking;

    public long AcknowledgedDate;

    public string PlayerReply;

    public bool AdminReleased;

    public long ReleasedDate;

    public string Kind;

    public string ReportId;

    public const string KindMessage = "message";

    public const string KindWarning = "warning";

    public const string SystemSenderUuid = "00000000-0000-0000-0000-000000000000";

    public static bool IsFromSystem(string fromAdminAccountUuid) => fromAdminAccountUuid == SystemSenderUuid;

    public static AdminMessage FromSystem(string id, string toPlayerAccountUuid, string subject,
        string body, bool isBlocking = false)
    {
        // Date is in Unix milliseconds, and converting local time through DateTimeOffset keeps
        // that epoch value independent of the machine's time zone.
        return new AdminMessage(
            id,
            new DateTimeOffset(DateTime.Now).ToUnixTimeMilliseconds(),
            SystemSenderUuid,
            toPlayerAccountUuid,
            subject,
            body,
            isBlocking
        );
    }

    public bool IsWarning => Kind == KindWarning;


    public AdminMessage(string id, long date, string fromAdminAccountUuid, string toPlayerAccountUuid,
        string subject, string body, bool isBlocking)
    {
        // A new message is always a plain message with an empty reply and report id, and the
        // acknowledgement and release fields keep their defaults.
        PlayerReply = "";
        Kind = KindMessage;
        ReportId = "";
        Id = id;
        Date = date;
        FromAdminAccountUuid = fromAdminAccountUuid;
        ToPlayerAccountUuid = toPlayerAccountUuid;
        Subject = subject;
        Body = body;
        IsBlocking = isBlocking;
    }
}
