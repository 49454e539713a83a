using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	/// <summary>
	/// Fonts, brushes, grid and background of an EegImageBuilder; the defaults are the ones
	/// EegImageBuilder's own fields start with.
	/// </summary>
	[ComVisible(false)]
	public class EegImageSettings
	{
		public Font EventsFont { get; set; } = new Font("Times New Roman", 10);
		public SolidBrush EventsBrush { get; set; } = new SolidBrush(Color.Blue);
		public Font LabelsFont { get; set; } = new Font("Arial", 8);
		public SolidBrush LabelsBrush { get; set; } = new SolidBrush(Color.Black);
		public bool GridSec { get; set; } = true;
		public bool Grid200msec { get; set; } = true;
		public Color GridColor { get; set; } = Color.LightGray;
		public Color BackgroundColor { get; set; } = Color.FromArgb(255, 255, 255, 255);
	}
}
