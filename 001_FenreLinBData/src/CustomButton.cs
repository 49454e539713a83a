// Image button of FenreLin.EegControls, written from its callers in this library.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenreLin.EegControls
{
	/// <summary>
	/// Button painted as a gradient from InnerColor1 to InnerColor2 with its image centred and
	/// moved by AdjustImageLocation. The transparent style draws a border only under the mouse.
	/// </summary>
	public class CustomButton : Button
	{
		private enumType.BtnShape m_BtnShape = enumType.BtnShape.Rectangle;
		private enumType.BtnStyle m_BtnStyle = enumType.BtnStyle.Transparent;
		private Color m_InnerColor1 = SystemColors.ControlLightLight;
		private Color m_InnerColor2 = SystemColors.Control;
		private Point m_AdjustImageLocation = Point.Empty;
		private bool m_Hovered = false;
		private bool m_Pressed = false;

		public CustomButton()
		{
			DoubleBuffered = true;
		}

		public enumType.BtnShape BtnShape
		{
			get { return m_BtnShape; }
			set { m_BtnShape = value; Invalidate(); }
		}
		public enumType.BtnStyle BtnStyle
		{
			get { return m_BtnStyle; }
			set { m_BtnStyle = value; Invalidate(); }
		}
		public Color InnerColor1
		{
			get { return m_InnerColor1; }
			set { m_InnerColor1 = value; Invalidate(); }
		}
		public Color InnerColor2
		{
			get { return m_InnerColor2; }
			set { m_InnerColor2 = value; Invalidate(); }
		}
		public Point AdjustImageLocation
		{
			get { return m_AdjustImageLocation; }
			set { m_AdjustImageLocation = value; Invalidate(); }
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			m_Hovered = true;
			Invalidate();
			base.OnMouseEnter(e);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			m_Hovered = false;
			// Leaving while the left button is still held also drops the pressed look, so a drag
			// off the button repaints it unpressed.
			m_Pressed = false;
			Invalidate();
			base.OnMouseLeave(e);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button gives the pressed look; a right or middle press sets it false.
			m_Pressed = e.Button == MouseButtons.Left;
			Invalidate();
			base.OnMouseDown(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_Pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = ClientRectangle;
			// A zero-sized client area returns before painting, since LinearGradientBrush cannot
			// be built from an empty rectangle.
			if (r.Width <= 0 || r.Height <= 0)
				return;

			// Only the rectangle shape exists; a pressed button shows the gradient reversed.
			Color c1 = m_Pressed ? m_InnerColor2 : m_InnerColor1;
			Color c2 = m_Pressed ? m_InnerColor1 : m_InnerColor2;
			using (LinearGradientBrush brush = new LinearGradientBrush(r, c1, c2, LinearGradientMode.Vertical))
				g.FillRectangle(brush, r);

			Image img = CurrentImage();
			if (img != null) {
				// The image is centred, then moved by AdjustImageLocation, and shifted one pixel
				// right and down while pressed; for example, a 40-pixel-wide button with a
				// 16-pixel image and no adjustment gives x = (40 - 16) / 2 = 12, or 13 when
				// pressed.
				int x = (r.Width - img.Width) / 2 + m_AdjustImageLocation.X + (m_Pressed ? 1 : 0);
				int y = (r.Height - img.Height) / 2 + m_AdjustImageLocation.Y + (m_Pressed ? 1 : 0);
				if (Enabled)
					g.DrawImage(img, x, y, img.Width, img.Height);
				else
					ControlPaint.DrawImageDisabled(g, img, x, y, BackColor);
			} else if (!string.IsNullOrEmpty(Text)) {
				// Text is drawn only when there is no image, centred in the whole client area and
				// greyed when disabled.
				TextRenderer.DrawText(g, Text, Font, r, Enabled ? ForeColor : SystemColors.GrayText,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}

			// Any style other than Transparent always gets the border; Transparent gets it only
			// while hovered and enabled.
			if (m_BtnStyle != enumType.BtnStyle.Transparent || (m_Hovered && Enabled)) {
				// The border is one pixel smaller than the client area because DrawRectangle
				// paints one pixel past the given width and height.
				Rectangle border = new Rectangle(0, 0, r.Width - 1, r.Height - 1);
				g.DrawRectangle(SystemPens.ControlDark, border);
			}
		}

		// The image from ImageList/ImageIndex, or Image; an index outside the list gives none.
		private Image CurrentImage()
		{
			// Without an ImageList the Image property is used, and it may be null, which makes
			// OnPaint fall back to the text.
			if (ImageList == null)
				return Image;
			int i = ImageIndex;
			// An ImageIndex outside the list, such as -1, returns null, so the button shows its
			// text.
			if (i >= 0 && i < ImageList.Images.Count)
				return ImageList.Images[i];
			return null;
		}
	}
}
