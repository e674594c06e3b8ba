namespace QuabeVio.Shared.Data.Donations
{
    public struct Donation
    {
        public string Id;
        public string Source;               // "kofi" | "stripe"
        public string SourceEventId;
        /// <summary>
        /// Empty means no account matched. Then MatchedAtMs has no meaning.
        /// </summary>
        public string UserUuid;             // matched account uuid, or "" if no match
        public long MatchedAtMs;
        /// <summary>
        /// In minor units: 500 means 5.00 in the given currency.
        /// </summary>
        public int AmountCents;             // in minor units (cents)
        public string Currency;
        public string DonorEmail;
        public string DonorName;
        public string DonorMessage;
        public bool IsRecurring;
        public bool IsAnonymous;
        public bool Refunded;
        /// <summary>
        /// The original payload is kept verbatim. It can include the donor email and name.
        /// </summary>
        public string RawPayloadJson;
        public long CreatedAtMs;
    }
}
