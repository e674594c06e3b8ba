/*
 * Holds a colour as three whole-number hue, saturation and value components.
 */
using System;

namespace QuabeVio.SharedUi.Elements
{
    public class HSVColor
    {
        public int hue { get; set; }
        public int saturation { get; set; }
        public int value { get; set; }
        public HSVColor(double hue, double saturation, double value)
        {
            // Math.Round(x, 0) rounds midpoints to even, so 2.5 becomes 2 and 3.5 becomes 4; no
            // range is enforced.
            this.hue = (int)Math.Round(hue, 0);
            this.saturation = (int)Math.Round(saturation, 0);
            this.value = (int)Math.Round(value, 0);
        }
        public HSVColor() { }
    }
}
