/*
 * A borderless form at 80% opacity that is not activated when shown and stays out of the taskbar,
 * used to show a floating image while dragging. Its background comes either from a screen capture
 * of a window outlined in red, or from a filled path whose surroundings become transparent. In
 * both cases the form is then sized to that image.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace FenreLin.BData
{
    public class DragControl : System.Windows.Forms.Form
    {
        protected override bool ShowWithoutActivation { get { return true; } }

        private bool m_Dragging = false;
        public bool Dragging { get {return m_Dragging;}  set {m_Dragging = value;} }

        public DragControl()
        {
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.None;
            Opacity = 0.80;
    		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ShowInTaskbar = false;


        }

        /// <summary>
        /// The red 3-pixel rectangle is inset by one pixel, so its outer edge stays inside the
        /// captured bitmap.
        /// </summary>
        internal void CreateImageFromWindow(int windowHandle)
        {
            // create the window image
            BackgroundImage = FenreLin.Utils.ScreenCapturing.GetWindowCaptureAsBitmap(windowHandle);

            // mark it somehow
            Graphics g = Graphics.FromImage(BackgroundImage);
            GraphicsUnit units = GraphicsUnit.Pixel;
            Rectangle rect = Rectangle.Truncate(BackgroundImage.GetBounds(ref units));

            rect.Inflate(-1, -1);
            using (Pen pen = new Pen(Color.Red, 3))
                g.DrawRectangle(pen, rect);
            g.Dispose();

            // finaly - adjust the size of this control
            //
            this.Size = BackgroundImage.Size;
        }

        /// <summary>
        /// Fills the whole bitmap with transparentColor and the path with pathColor. Setting
        /// TransparencyKey to transparentColor makes everything outside the path see-through, so
        /// only the path's shape shows.
        /// </summary>
        internal void CreateImageFromPath(int width, int height, Color transparentColor, Color pathColor, System.Drawing.Drawing2D.GraphicsPath path )
        {
            BackgroundImage = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(BackgroundImage);
            GraphicsUnit units = GraphicsUnit.Pixel;

            using (SolidBrush brush = new SolidBrush(transparentColor))
                g.FillRectangle(brush, BackgroundImage.GetBounds(ref units));
            using (SolidBrush brush = new SolidBrush(pathColor))
                g.FillPath(brush, path);
            using (Pen pen = new Pen(pathColor))
                g.DrawPath(pen, path);
            g.Dispose();

            this.TransparencyKey = transparentColor;
            this.Size = BackgroundImage.Size;
        }

    }
}
