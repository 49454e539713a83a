// Toolbar host control of FenreLin.EegControls, written from its callers in this library.
using System;
using System.Windows.Forms;

namespace FenreLin.EegControls
{
	/// <summary>
	/// Container for toolbar buttons. The graphs that host it give it width 0 on every layout,
	/// so its width always follows the right edge of its rightmost visible child.
	/// </summary>
	public class zToolbar : UserControl
	{
		private const int RightMargin = 2;

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// While hidden, children report Visible false, so the requested width is kept and
			// the fit is redone in OnVisibleChanged.
			if (Visible)
				width = ContentWidth();
			base.SetBoundsCore(x, y, width, height, specified);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			FitWidth();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			FitWidth();
		}

		private void FitWidth()
		{
			if (Visible && Width != ContentWidth())
				Width = ContentWidth();
		}

		private int ContentWidth()
		{
			int right = 0;
			foreach (Control c in Controls) {
				if (c.Visible && c.Right > right)
					right = c.Right;
			}
			return right + RightMargin;
		}
	}
}
