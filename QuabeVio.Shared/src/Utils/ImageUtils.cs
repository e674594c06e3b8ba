/*
 * Scales a bitmap to an exact size with System.Drawing, so it runs only on Windows.
 */
using System.Drawing;
using System.Runtime.Versioning;

namespace QuabeVio.Shared.Utils
{
    public static class ImageUtils
    {
        [SupportedOSPlatform("windows")]
        public static Bitmap ResizeImage(Bitmap original, Size newSize)
        {
            var destRect = new Rectangle(0, 0, newSize.Width, newSize.Height);
            var destImage = new Bitmap(newSize.Width, newSize.Height);

            destImage.SetResolution(1, 1);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Stretches the whole source into the target rectangle, ignoring aspect ratio;
                // graphics is disposed on return, and the caller owns the bitmap.
                graphics.DrawImage(original, destRect);
                return destImage;
            }
        }
    }
}
