using System.Collections.Generic;

namespace QuabeVio.BfmeKit.PatchLibrary;

/// <summary>Extraction result: the snapshot plus the image payloads keyed by path.</summary>
public sealed class PatchExtraction
{
    public PatchSnapshot Snapshot = new();
    /// <summary>
    /// Keys are image paths; values are the raw bytes.
    /// </summary>
    public Dictionary<string, byte[]> Images = new();
}
