namespace QuabeVio.Shared.Data.Donations;

// A player panel personal action: Message is the success line or the
// specific refusal, ready to render in the modal.
public struct CryptoActionResult
{
    /// <summary>
    /// Message renders on both success and refusal, so it should always be set.
    /// </summary>
    public bool Ok { get; set; }
    public string Message { get; set; }
}
