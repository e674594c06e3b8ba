namespace QuabeVio.Shared.Data.Donations;

// One open gap, with its id for the resolve button.
public class AdminCryptoGap { public long Id; public string Text = ""; }
