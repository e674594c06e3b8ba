namespace QuabeVio.Shared.Data.Donations;

// One row of the admin watcher health table.
public class AdminCryptoWatcher { public string Chain = "", State = "", Detail = ""; }
