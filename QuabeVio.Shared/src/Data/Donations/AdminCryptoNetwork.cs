/*
 * One crypto network in the admin console: an id and its display name.
 */
namespace QuabeVio.Shared.Data.Donations;

public class AdminCryptoNetwork { public string Id = "", Name = ""; }
