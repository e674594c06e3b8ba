/*
 * Scales a size uniformly so it fits inside a target size while keeping its aspect ratio.
 */
using System;
using System.Drawing;
using System.Linq;

namespace QuabeVio.BfmeKit.Logic
{
    internal static class RectUtils
    {
        public static SizeF ResizeToFit(SizeF sourceSize, SizeF targetSize)
        {
            double wratio = targetSize.Width / sourceSize.Width;
            double hratio = targetSize.Height / sourceSize.Height;
            // The smaller ratio wins: fitting 200x100 into 100x100 gives ratios 0.5 and 1, so the
            // result is 100x50.
            double ratio = Math.Min(wratio, hratio);
            double destWidth = sourceSize.Width * ratio;
            double destHeight = sourceSize.Height * ratio;
            return new SizeF((float)destWidth, (float)destHeight);
        }
    }
}
