/*
 * Draws a graph's title bar: a filled region with its text centered horizontally, switching to the
 * system caption color, white text and a bold font when its graph is active. SetupHeightInPixels
 * sizes the region to one text line before drawing.
 */
using System.Drawing;

namespace FenreLin.BData
{
	public class GraphTitle : GraphRegion
	{
		//--------------------
		// Text

		public string Text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		private string m_Text;

		//--------------------
		// Constructors

		public GraphTitle(DataGraphHelper dataGraphHelper)
			: base(dataGraphHelper)
		{
		}

		public GraphTitle(DataGraphHelper dataGraphHelper, string text)
			: base(dataGraphHelper)
		{
			m_Text = text;
		}

		//--------------------
		// SetupHeihgtInPixels()

		public void SetupHeightInPixels()
		{
			// Height of one text line, truncated to int, plus 2 pixels: a 14.6-pixel line gives
			// 16; the width is kept.
			int height = (int)Graphics.MeasureString("0", m_TextFont).Height;

			//
			// add 2 pixels padding
			//
			height = height + 2;
			Size = new Size(Size.Width, height);
		}

		//--------------------
		// DrawTitle()

		public void DrawTitle(bool active)
		{
			if (m_DataGraphHelper == null)
			{
				return;
			}
			if (m_Graphics == null)
			{
				return;
			}
			// Nothing is drawn without a helper, a graphics surface or a non-empty rectangle.
			if ((m_Rectangle.Width == 0) || (m_Rectangle.Height == 0))
			{
				return;
			}

			Brush backgroundBrush = BackgroundBrush;
			Brush textBrush = TextBrush;
			Font font = TextFont;

			//
			// change visualization if active
			// (title corresponds to selected graph)
			//
			if (active)
			{
				backgroundBrush = SystemBrushes.ActiveCaption;
				textBrush = Brushes.White;
				// The bold font is created per call and disposed after drawing; the regular
				// TextFont is not disposed here.
				font = new Font(TextFont, FontStyle.Bold);
			}

			m_Graphics.FillRectangle(backgroundBrush, m_Rectangle);

			float tw = m_Graphics.MeasureString(m_Text, m_TextFont).Width;
			// E.g. a 200-pixel region and 80-pixel text give x = Location.X + 60.
			float x = Location.X + (Size.Width - tw) / 2.0f;
			float y = Location.Y;

			m_Graphics.DrawString(m_Text, font, textBrush, x, y);
			if (active)
				font.Dispose();
		}
	}
}
