/*
 * Numbered kinds of action on a report: one by an admin, or a reporter's follow-up or retraction.
 */
namespace QuabeVio.Shared.Data.Reports
{
    public enum ReportActionKind
    {
        Admin = 0,
        ReporterFollowUp = 1,
        ReporterRetraction = 2
    }
}
