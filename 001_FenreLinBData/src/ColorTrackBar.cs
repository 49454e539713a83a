// Position track bar of FenreLin.EegControls, written from its callers in this library.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.EegControls
{
	/// <summary>
	/// Horizontal track bar with a long range. The tracker centre moves over Width - TrackerSize
	/// pixels, from Minimum at the left to Maximum at the right. Clicking or dragging moves it
	/// and raises Scroll and ValueChanged; the mouse events of Control are raised as usual.
	/// </summary>
	public class ColorTrackBar : Control
	{
		public delegate void ValueChangedEventHandler(object sender, EventArgs e);
		public delegate void ScrollEventHandler(object sender, EventArgs e);

		public event ValueChangedEventHandler ValueChanged;
		public event ScrollEventHandler Scroll;

		private long m_Minimum = 0;
		private long m_Maximum = 100;
		private long m_Value = 0;
		private int m_TrackerSize = 8;
		private Color m_BarColor = Color.White;
		private Color m_BarBorderColor = Color.Black;
		private Color m_TrackerColor = Color.NavajoWhite;
		private Color m_TrackerBorderColor = Color.Black;
		private Orientations m_BarOrientation = Orientations.Horizontal;
		private CornerStyles m_ControlCornerStyle = CornerStyles.Rectangle;
		private Poles m_MaximumValueSide = Poles.RightOrDown;
		private bool m_Dragging = false;

		public ColorTrackBar()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public long Minimum
		{
			get { return m_Minimum; }
			set { m_Minimum = value; Value = m_Value; Redraw(); }
		}
		public long Maximum
		{
			get { return m_Maximum; }
			set { m_Maximum = value; Value = m_Value; Redraw(); }
		}
		/// <summary>
		/// Clamped to Minimum..Maximum. A change raises ValueChanged; it may be set from any
		/// thread.
		/// </summary>
		public long Value
		{
			get { return m_Value; }
			set {
				long v = Math.Max(m_Minimum, Math.Min(m_Maximum, value));
				if (v == m_Value)
					return;
				m_Value = v;
				Redraw();
				if (ValueChanged != null)
					ValueChanged(this, EventArgs.Empty);
			}
		}
		public int TrackerSize
		{
			get { return m_TrackerSize; }
			set { m_TrackerSize = Math.Max(1, value); Redraw(); }
		}
		public Color BarColor
		{
			get { return m_BarColor; }
			set { m_BarColor = value; Redraw(); }
		}
		public Color BarBorderColor
		{
			get { return m_BarBorderColor; }
			set { m_BarBorderColor = value; Redraw(); }
		}
		public Color TrackerColor
		{
			get { return m_TrackerColor; }
			set { m_TrackerColor = value; Redraw(); }
		}
		public Color TrackerBorderColor
		{
			get { return m_TrackerBorderColor; }
			set { m_TrackerBorderColor = value; Redraw(); }
		}
		// Only horizontal bars with rectangular corners and the maximum at the right exist.
		public Orientations BarOrientation
		{
			get { return m_BarOrientation; }
			set { m_BarOrientation = value; }
		}
		public CornerStyles ControlCornerStyle
		{
			get { return m_ControlCornerStyle; }
			set { m_ControlCornerStyle = value; }
		}
		public Poles MaximumValueSide
		{
			get { return m_MaximumValueSide; }
			set { m_MaximumValueSide = value; }
		}

		private void Redraw()
		{
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(Invalidate));
			else
				Invalidate();
		}

		private long PixelToValue(int pos)
		{
			int span = Width - m_TrackerSize;
			if (span <= 0 || m_Maximum <= m_Minimum)
				return m_Minimum;
			double x = (pos - m_TrackerSize / 2) / (double)span;
			x = Math.Max(0.0, Math.Min(1.0, x));
			return m_Minimum + (long)Math.Round(x * (m_Maximum - m_Minimum));
		}

		private int ValueToPixel()
		{
			if (m_Maximum <= m_Minimum)
				return 0;
			double x = (m_Value - m_Minimum) / (double)(m_Maximum - m_Minimum);
			return (int)Math.Round(x * (Width - m_TrackerSize));
		}

		private void MoveTo(int pos)
		{
			long v = PixelToValue(pos);
			if (v == m_Value)
				return;
			Value = v;
			if (Scroll != null)
				Scroll(this, EventArgs.Empty);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left) {
				m_Dragging = true;
				MoveTo(e.X);
			}
			base.OnMouseDown(e);
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (m_Dragging)
				MoveTo(e.X);
			base.OnMouseMove(e);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_Dragging = false;
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			if (Width <= 0 || Height <= 0)
				return;

			// The bar spans the tracker's path and the middle half of the height.
			Rectangle bar = new Rectangle(m_TrackerSize / 2, Height / 4,
				Math.Max(1, Width - m_TrackerSize), Math.Max(1, Height / 2));
			using (Brush b = new SolidBrush(m_BarColor))
				g.FillRectangle(b, bar);
			using (Pen p = new Pen(m_BarBorderColor))
				g.DrawRectangle(p, bar);

			Rectangle tracker = new Rectangle(ValueToPixel(), 0, m_TrackerSize - 1, Height - 1);
			using (Brush b = new SolidBrush(m_TrackerColor))
				g.FillRectangle(b, tracker);
			using (Pen p = new Pen(m_TrackerBorderColor))
				g.DrawRectangle(p, tracker);
			base.OnPaint(e);
		}
	}
}
