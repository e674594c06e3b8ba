/*
 * A gift record: sender, recipient or code, length in months and days, amount in cents, message,
 * status, linked donation, notified flag, and its creation, completion and expiry times.
 */
namespace QuabeVio.Shared.Data.Donations
{
    // A gift, to a known recipient or as a redeemable code.
    public struct Gift
    {
        public string Id;
        public string Type;
        public string Code;
        public string SenderUuid;
        public string RecipientUuid;
        public int Months;
        public int Days;
        public int AmountCents;
        public bool Anonymous;
        public string Message;
        public string Status;
        public string DonationId;
        public bool Notified;
        public long CreatedAtMs;
        public long CompletedAtMs;
        public long ExpiresAtMs;
    }
}
