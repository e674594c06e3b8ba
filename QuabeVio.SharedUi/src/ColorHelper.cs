/*
 * Converts between RGB channels from 0 to 255 and HSV, where hue is in degrees and saturation and
 * value are percentages.
 */
using System;
using Color = System.Drawing.Color;

namespace QuabeVio.SharedUi.Elements;

public static class ColorHelper
{
    public static HSVColor RGBToHSV(int r, int g, int b)
    {
        double h = 0;
        double min = Math.Min(Math.Min(r, g), b);
        double v = Math.Max(Math.Max(r, g), b);
        double C = v - min;
        // Pure red (255,0,0) gives v=255, C=255 and s=1, and the red branch yields HSV(0,100,100).
        // Blue (0,0,255) gives 4 × 60 = 240.
        double s = (v == 0) ? 0 : C / v;
            
        if (s == 0)
        {
            h = 0;
        }
        else
        {
            if (r == v) h = (g - b) / C;
            else if (g == v) h = 2 + (b - r) / C;
            else if (b == v) h = 4 + (r - g) / C;
            h *= 60;
            // A negative hue comes from red being largest with blue above green. For (255,0,128),
            // -0.502 × 60 = -30.1 becomes 329.9.
            if (h < 0) h += 360;
        }

        return new HSVColor(h, s * 100, (v / 255) * 100);
    }

    public static Color HSVToRGB(int h, int s, int v)
    {
        int[] RGB = new int[3];
        // hi picks the dominant channel from hue thirds centred on 0, 120 and 240. C is the signed
        // offset from that centre, and i is the neighbouring channel the hue leans toward. For
        // h=30: hi=0, C=30 and i=1, giving (255,127,0). h must stay within 0 to 359.
        int hi = (h + 60) % 360 / 120;
        int C = ((h + 60) % 360 - (120 * hi + 60));
        int i = (hi + ((C >= 0) ? 1 : -1) + 3) % 3;
        RGB[hi] = 255;
        RGB[i] = (int)((double)Math.Abs(C) / 60 * 255);
        for (int j = 0; j < 3; ++j)
        {
            // Lifts each channel toward 255 by (100 - s)%; at s=100 nothing changes.
            RGB[j] += (int)((255 - RGB[j]) * ((100 - s) / 100f));
        }
        for (int j = 0; j < 3; ++j)
        {
            // Scales each channel down by (100 - v)%; at v=0 every channel becomes 0.
            RGB[j] -= (int)(RGB[j] * (100 - v) / 100f);
        }

        return Color.FromArgb(255, (byte)RGB[0], (byte)RGB[1], (byte)RGB[2]);
    }
}
