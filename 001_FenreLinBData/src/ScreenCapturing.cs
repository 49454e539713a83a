using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.Utils
{
    /// <summary>
    /// Captures the image of a window of this program.
    /// </summary>
    public static class ScreenCapturing
    {
        /// <summary>
        /// Draws the control that owns the window handle into a new bitmap of its size.
        /// </summary>
        public static Bitmap GetWindowCaptureAsBitmap(int hwnd)
        {
            Control control = Control.FromHandle(new IntPtr(hwnd));
            Bitmap bitmap = new Bitmap(Math.Max(control.Width, 1), Math.Max(control.Height, 1));
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }
    }
}
