/*
 * Stores a player color as a name, an id and separate integer R, G, B fields, which are the values
 * Newtonsoft.Json writes and reads back through the JSON constructor. PreviewColor converts those
 * fields to and from System.Drawing.Color.
 */
using System.Drawing;
using Newtonsoft.Json;

namespace QuabeVio.BfmeKit.Data;

/// <summary>
/// A player color: its name, id and RGB components.
/// </summary>
public struct BfmeColor
{
    public string Name { get; set; }
    public int Id { get; set; }
    public int R { get; set; }
    public int G { get; set; }
    public int B { get; set; }

    [JsonIgnore]
    public Color PreviewColor
    {
        // Out-of-range components are clamped only here. For example, R = 300 and G = -5 give
        // FromArgb(255, 0, B), while the fields themselves keep 300 and -5.
        get => Color.FromArgb(Clamp(R), Clamp(G), Clamp(B));
        set
        {
            R = value.R;
            G = value.G;
            B = value.B;
        }
    }

    private static int Clamp(int v) => v < 0 ? 0 : v > 255 ? 255 : v;

    public BfmeColor(string name, int id, Color previewColor)
    {
        Name = name;
        Id = id;
        R = previewColor.R;
        G = previewColor.G;
        B = previewColor.B;
    }

    [JsonConstructor]
    public BfmeColor(string name, int id, int r, int g, int b)
    {
        Name = name;
        Id = id;
        R = r;
        G = g;
        B = b;
    }
}
