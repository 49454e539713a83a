/*
 * Draws a small text tooltip directly onto a panel's backing bitmap and later restores the pixels
 * it covered. DrawNew saves the patch under the new tooltip from the bitmap, then paints the
 * tooltip through the supplied Graphics, and EraseOld writes that patch back. Calling EraseOld
 * before each DrawNew moves the tooltip without redrawing the whole panel. Initialize forgets the
 * saved patch so the next EraseOld does nothing, and both drawing calls repaint only the affected
 * rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
	/// <summary>
	/// Class to handle some aspects of painting a tooltip in different
    /// parts of the application
	/// </summary>
	public class ToolTipPainter
	{
        private Panel m_PaintPanel;
        private Graphics m_PaintGraphics;
        private Bitmap m_PaintBitmap;

        private Image m_ToolTipImage;
        private Image m_UnderToolTipImage;

        private Point m_UnderToolTipPoint;
        private Rectangle m_UnderToolTipRect;

        public ToolTipPainter(Panel paintPanel, Graphics paintGraphics, Bitmap paintBitmap)
        {
            m_PaintPanel = paintPanel;
            m_PaintGraphics = paintGraphics;
            m_PaintBitmap = paintBitmap;
        }

        public void Initialize()
        {
            m_UnderToolTipImage = null;
        }

        public void EraseOld()
        {
            if (m_UnderToolTipImage != null)
            {
                m_PaintGraphics.DrawImageUnscaled(m_UnderToolTipImage, m_UnderToolTipPoint);
                m_PaintPanel.Invalidate(m_UnderToolTipRect);
                m_PaintPanel.Update();
            }
        }

        public void DrawNew(Point point, string toolTipText)
        {
            Font font = SystemFonts.StatusFont;
            SizeF strSize = m_PaintGraphics.MeasureString(toolTipText, font);

            int strW = (int)Math.Ceiling(strSize.Width);
            int strH = (int)Math.Ceiling(strSize.Height);

            // Placed 8 px right of the point with its bottom edge 5 px above it: at (100, 50) with
            // text 14 px high, the corner is (108, 31).
            Point p = new Point(point.X + 8, point.Y - strH - 5);
            Rectangle r = new Rectangle(p.X, p.Y, strW, strH);

            // Draw the new tool tip
            //
            if (m_ToolTipImage != null)
                m_ToolTipImage.Dispose();
            // This Bitmap constructor makes a scaled copy of the backing bitmap at tooltip size;
            // the fill below covers it completely.
            m_ToolTipImage = new Bitmap(m_PaintBitmap, strW, strH);
            Graphics toolTipGraphics = Graphics.FromImage(m_ToolTipImage);
            GraphicsUnit unit = GraphicsUnit.Pixel;
            toolTipGraphics.FillRectangle(SystemBrushes.Info, m_ToolTipImage.GetBounds(ref unit));
            toolTipGraphics.DrawString(toolTipText, font, Brushes.Black, 0, 0);
            // Width and height minus one keep the border's right and bottom lines inside the
            // image.
            toolTipGraphics.DrawRectangle(Pens.Black, new Rectangle(0, 0, strW - 1, strH - 1));
            toolTipGraphics.Dispose();

            // Save the image under the new tool tip
            //
            if (m_UnderToolTipImage != null)
                m_UnderToolTipImage.Dispose();
            m_UnderToolTipImage = new Bitmap(m_PaintBitmap, strW, strH);
            Graphics underToolTipGraphics = Graphics.FromImage(m_UnderToolTipImage);
            // Captured before the tooltip is painted, so it holds the bitmap's pixels under
            // rectangle r. EraseOld writes it back through m_PaintGraphics, which is expected to
            // draw into this same bitmap.
            underToolTipGraphics.DrawImage(m_PaintBitmap, 0, 0, r, GraphicsUnit.Pixel);
            underToolTipGraphics.Dispose();

            m_UnderToolTipPoint = p;
            m_UnderToolTipRect = r;

            // Paint the tool tip
            //
            m_PaintGraphics.DrawImageUnscaled(m_ToolTipImage, p);
            // Invalidate followed by Update repaints just this rectangle immediately instead of
            // waiting for the next paint cycle.
            m_PaintPanel.Invalidate(r);
            m_PaintPanel.Update();
        }
    }
}
