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
            Draw(control, bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }

        // Mono's DrawToBitmap draws the control alone, so its visible children are drawn over it,
        // the front one last.
        static void Draw(Control control, Bitmap bitmap, Rectangle bounds)
        {
            control.DrawToBitmap(bitmap, bounds);
            for (int i = control.Controls.Count - 1; i >= 0; i--)
            {
                Control child = control.Controls[i];
                if (child.Visible)
                    Draw(child, bitmap, new Rectangle(bounds.X + child.Left, bounds.Y + child.Top, child.Width, child.Height));
            }
        }
    }
}
