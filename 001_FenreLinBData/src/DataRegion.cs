using System;
using System.Drawing;
using System.Windows.Forms;
using FenreLin.BData;

namespace FenreLin.BData
{
	/// <summary>
	/// The DataRegion class draws data onto the given DataRegion pane.
	/// </summary>
	public class DataRegion : GraphRegion
	{
        public static double PixelsPerMm { get { return s_pixelsPerMm; } }
        /// <summary>
        /// Pixels per millimetre reduces to DpiY / 25.4, because the screen height cancels out. At
        /// 96 dpi that is about 3.78. It stays 0 until this has been called once with a screen
        /// Graphics.
        /// </summary>
        public static void SetupScreenSizes(Graphics g)
        {
            Size primSize = SystemInformation.PrimaryMonitorSize;
            s_screenWidth = primSize.Width;
            s_screenHeight = SystemInformation.PrimaryMonitorSize.Height;
            s_screenWidthMm = s_screenWidth / (g.DpiX / 25.4);
            s_screenHeightMm = s_screenHeight / (g.DpiY / 25.4);
            s_pixelsPerMm = s_screenHeight / s_screenHeightMm;
        }
		/// <summary>
		/// DataRegion constructor
		/// </summary>
		/// <param name="dataGraphHelper">The parent DataGraphHelper object</param>
		/// <param name="graphics">The graphics object that is used to draw this region.</param>
		/// <param name="rect">The rectangle that bounds this region</param>
		public DataRegion(DataGraphHelper dataGraphHelper, Graphics graphics, Rectangle rect)
			: base(dataGraphHelper)
		{
			// The clip set here stays on the supplied Graphics until DrawAllChannels replaces it.
			m_Graphics = graphics;
			m_Graphics.SetClip(rect);
			m_DataGraph = dataGraphHelper.DataGraph;
		}

		/// <summary>
		/// DataRegion constructor.  (Used by printing to create a template.)
		/// </summary>
		/// <param name="dataGraphHelper">The parent DataGraphHelper object</param>
		public DataRegion(DataGraphHelper dataGraphHelper)
			: base(dataGraphHelper)
		{
			m_DataGraph = dataGraphHelper.DataGraph;
		}

        /// <summary>
        /// Rounds half up to the nearest whole scan. This is only valid for non-negative results,
        /// because the cast truncates toward zero.
        /// </summary>
        public long PixelToBufferScan(int pixel)
        {
            double val = PixelToBufferScanInterpolated(pixel);
            return (long)(val + 0.5);
        }

		/// <summary>
		/// Converts pixel to scan, returns the interpolated scan that corresponds to the given pixel.
		/// </summary>
		/// <param name="pixel">The pixel value</param>
		/// <returns>Scan that corresponds to pixel</returns>
		public double PixelToBufferScanInterpolated(int pixel)
		{
			// Given x pixel
			pixel -= Rectangle.Left;

			//Adjust for boundaries
			return ((double)(pixel*(m_DataGraph.DataBufferView.SizeInScans-1))/(double)Rectangle.Width) + m_DataGraph.DataBufferView.FromScan;	
		}

		/// <summary>
		/// Given a pixel and a channel, returns the distance from the pixel to the channel in pixels
		/// </summary>
		/// <param name="pixel">X pixel value</param>
		/// <param name="graphChannel">Which channel to measure from</param>
		/// <returns></returns>
		public int DistanceFromChannel(Point pixel, DataGraphChannel graphChannel)
		{
            double scan = PixelToBufferScanInterpolated(pixel.X);
            Point pointFromScan = BufferScanInterpolatedToPixel(scan, graphChannel);
			return pixel.Y - pointFromScan.Y;
		}

		/// <summary>
		/// Returns true if the pixel is close to this channel, and false otherwise.
		/// </summary>
		/// <param name="pixel">The pixel</param>
		/// <param name="mouseChannel">The channel to check</param>
        /// <param name="epsX">The +/- range for the Xs</param>
        /// <param name="epsY">The +/- range for the Ys</param>
		/// <returns>True if the pixels are close to the channel, False otherwise</returns>
        public bool CloseToChannelPoint(Point pixel, DataGraphChannel mouseChannel, int epsX, int epsY)
		{
			long scan = PixelToBufferScan(pixel.X);
			Point pointInChannelFromScan = BufferScanToPixel(scan, mouseChannel);
            double scanInterp = PixelToBufferScanInterpolated(pixel.X);
            Point pointInChannelFromScanInterp = BufferScanInterpolatedToPixel(scanInterp, mouseChannel);
		    if (Math.Abs(pointInChannelFromScanInterp.X - pointInChannelFromScan.X) <= epsX &&
                Math.Abs(pixel.Y - pointInChannelFromScan.Y) <= epsY)
            {
                return true;
            }
			return false;
		}

		/// <summary>
		/// Clears the DataRegion
		/// </summary>
		public void ClearDataRegion()
		{
			if (m_Graphics == null)
				return;

			using (SolidBrush brush = new SolidBrush(m_DataGraph.DataBackColor))
				m_Graphics.FillRectangle(brush, Rectangle);
		}

		/// <summary>
		/// Draws the datagraph in this region for all channels
		/// </summary>
		public void DrawAllChannels()
		{
			if (m_Graphics == null)
				return;

            // Sets the clipping to be within this region, so we don't draw outside
            m_Graphics.Clip = new Region(Rectangle);

			if (m_DataGraph.ViewMode == GraphViewMode.SeparateChannels)
			{
				for (int ch = 0; ch < m_DataGraph.Channels.Count; ch++)
				{
					DrawChannelDataSeparate(m_Graphics, ch);
				}
			}
			else
			{
				for (int ch = 0; ch < m_DataGraph.Channels.Count; ch++)
				{
					DrawChannelDataCombine(m_Graphics, ch);
				}
			}

            // Draws the thresholds on the graph
			m_DataGraph.Thresholds.DrawThresholds();

			// Clears up the clipping
			m_Graphics.Clip = new Region();
		}

		/// <summary>
		/// Converts the value to its corresponding value in pixels in this combined graph.
		/// This method does no bounds checking and it allows the pixel value returned to go out 
		/// of bounds.
		/// </summary>
		/// <param name="val">Double that represents the value in data coordinates</param>
		/// <returns>The pixel coordinate within this region</returns>
		public double ValueToPixelCombined(double val)
		{
            double topMax = m_DataGraph.CombineScale.MaxValue;
            double bottomMin = m_DataGraph.CombineScale.MinValue;

			//Invert the y direction and flip it so low numbers mean high values
			return Rectangle.Bottom - ((val - bottomMin) / (topMax - bottomMin)) * Rectangle.Height;
		}

		/// <summary>
		/// Converts the given y pixel to its corresponding value in this combined graph in bufferscan coordinates
		/// This method does no bounds checking and it allows the pixel to go beyond bounds of this datagraph.
		/// </summary>
		/// <param name="YPixel">The y pixel to convert</param>
		/// <returns>The value of the pixel in combined coordinates</returns>
		public double PixelToValueCombined(int YPixel)
		{
            double topMax = m_DataGraph.CombineScale.MaxValue;
            double bottomMin = m_DataGraph.CombineScale.MinValue;

			return (bottomMin + ((double)Rectangle.Bottom - (double)YPixel) / (double)Rectangle.Height 
				* (topMax - bottomMin));
			
		}

        /// <summary>
        /// Converts the buffer scan integer coordinate into an x pixel.
        /// </summary>
        /// <param name="bufferScan">The bufferscan to convert</param>
        /// <returns>The pixel on the x-axis that corresponds to that bufferscan</returns>
        public int BufferScanToPixelX(long bufferScan)
        {

            int XPixel = Rectangle.Left;

            // Rect.Left should be same as DataGraph.DataBufferView.FromScan (could differ by 1)
            XPixel += (int)(((bufferScan - m_DataGraph.DataBufferView.FromScan) / (double)(m_DataGraph.DataBufferView.SizeInScans - 1)) * Rectangle.Width);

            return XPixel;

        }

		/// <summary>
		/// Converts the buffer scan and the GraphChannel to a pixel in this DataRegion
		/// Not yet supported:: Converts from buffer scan to pixel and performs bounds checking to 
		/// ensure that the scan and data point are all valid.
		/// </summary>
		/// <param name="bufferScan">The buffer scan of the sample point to display</param>
		/// <param name="graphChannel">The graph channel corresponding to the data point</param>
		/// <returns>A pixel (2d point) that corresponds to the displayed data point.</returns>
		public Point BufferScanToPixel(long bufferScan, DataGraphChannel graphChannel)
		{
            int XPixel = Rectangle.Left;

            // Rect.Left should be same as DataGraph.DataBufferView.FromScan (could differ by 1)
            XPixel += (int)(((bufferScan - (double)m_DataGraph.DataBufferView.FromScan) / (double)(m_DataGraph.DataBufferView.SizeInScans - 1)) * Rectangle.Width);

			// Reads the stored sample at that exact scan and converts it to double. The value is
			// not range-checked, so the Y pixel can fall outside the region.
			double dataVal = System.Convert.ToDouble(graphChannel.Channel.GetData(bufferScan));
            int YPixel;

			// Find the corresponding y pixel
			if (m_DataGraph.ViewMode == GraphViewMode.CombineChannels)
			{
                //	Find the top and bottom of the datagraph.
                double topMax = m_DataGraph.CombineScale.MaxValue;
                double bottomMin = m_DataGraph.CombineScale.MinValue;

				//Invert the y direction and flip it so low numbers mean high values
				YPixel = (int)(Rectangle.Bottom - ((dataVal - bottomMin) / (topMax - bottomMin)) * Rectangle.Height);	
			}
			else  // SeparateChannels
			{
                //	Find the chunk of pixels for this graphChannel
				float YrangeStepSize = (float)Rectangle.Height / (float)(m_DataGraph.Channels.Count + 1);
                // Separate mode splits the height into Channels.Count + 1 steps and gives each
                // channel one step, offset by half a step. For example, a height of 400 with 3
                // channels gives a step of 100, so channel 0 spans Top+50..Top+150 and channel 2
                // spans Top+250..Top+350, leaving half a step empty above and below. The band is
                // chosen by Channel.Index, so that index has to match the channel's position in
                // Channels to agree with the drawn trace.
                float YrangeMinPixel = Rectangle.Top + (float)(YrangeStepSize / 2.0f) + ((float)(graphChannel.Channel.Index) * (float)YrangeStepSize);

                //	Find the top and bottom of the channel
                double topMax = graphChannel.ChannelInfo.Scale.MaxValue;
                double bottomMin = graphChannel.ChannelInfo.Scale.MinValue;

				//Invert the y direction and flip it so low numbers mean high values
				YPixel = (int)(YrangeMinPixel + (YrangeStepSize) - ((dataVal - bottomMin) / (topMax - bottomMin)) * YrangeStepSize);
			}

			return new Point(XPixel,YPixel);
		}


        /// <summary>
        /// Same mapping as BufferScanToPixel, but takes a fractional scan and reads an interpolated
        /// sample, so the point can fall between two recorded samples.
        /// </summary>
        public Point BufferScanInterpolatedToPixel(double bufferScan, DataGraphChannel graphChannel)
        {
            int XPixel = Rectangle.Left;

            // Rect.Left should be same as DataGraph.DataBufferView.FromScan (could differ by 1)
            XPixel += (int)(((bufferScan - (double)m_DataGraph.DataBufferView.FromScan) / (double)(m_DataGraph.DataBufferView.SizeInScans - 1)) * Rectangle.Width);

            double dataVal = graphChannel.Channel.GetDataInterpolated(bufferScan);
            int YPixel;

            // Find the corresponding y pixel
            if (m_DataGraph.ViewMode == GraphViewMode.CombineChannels)
            {
                //	Find the top and bottom of the datagraph.
                double topMax = m_DataGraph.CombineScale.MaxValue;
                double bottomMin = m_DataGraph.CombineScale.MinValue;

                //Invert the y direction and flip it so low numbers mean high values
                YPixel = (int)(Rectangle.Bottom - ((dataVal - bottomMin) / (topMax - bottomMin)) * Rectangle.Height);
            }
            else  // SeparateChannels
            {
                //	Find the chunk of pixels for this graphChannel
                float YrangeStepSize = (float)Rectangle.Height / (float)(m_DataGraph.Channels.Count + 1);
                float YrangeMinPixel = Rectangle.Top + (float)(YrangeStepSize / 2.0f) + ((float)(graphChannel.Channel.Index) * (float)YrangeStepSize);

                //	Find the top and bottom of the channel
                double topMax = graphChannel.ChannelInfo.Scale.MaxValue;
                double bottomMin = graphChannel.ChannelInfo.Scale.MinValue;

                //Invert the y direction and flip it so low numbers mean high values
                YPixel = (int)(YrangeMinPixel + (YrangeStepSize) - ((dataVal - bottomMin) / (topMax - bottomMin)) * YrangeStepSize);
            }

            return new Point(XPixel, YPixel);
        }

		/// <summary>
		/// Converts a difference in pixels to a difference in scans.  Always rounded up
		/// </summary>
		/// <param name="pixels">The pixels to convert</param>
		/// <returns>the number of scans equal to the number of pixels</returns>
		public int PixelsToScans(int pixels)
		{
			return (int) Math.Ceiling(pixels / (double)Rectangle.Width * m_DataGraph.DataBufferView.SizeInScans);
		}

		#region Private

		private void DrawChannelDataSeparate(Graphics graphics, int chIndex)
		{
			DataChannel channel = m_DataGraph.Channels[chIndex].Channel;
			int numChToDraw = m_DataGraph.Channels.Count;
			DataGraphChannelInfo channelInfo = m_DataGraph.Channels[chIndex].ChannelInfo;

			// If We don't draw it don't draw it!
			if (!channelInfo.Enabled)
				return;

			//	Find the chunk of pixels
			float YrangeStepSize = (float)Rectangle.Height / (float)(numChToDraw+1);
			// The band is laid out the same way as in BufferScanToPixel, but here it is chosen by
			// the position in Channels.
			float YrangeMinPixel = Rectangle.Top + (float)(YrangeStepSize/2.0f) + ((float)(chIndex) * (float)YrangeStepSize);

			//	Find the top and bottom of the channel
			double topMax = channelInfo.Scale.MaxValue;
			double bottomMin = channelInfo.Scale.MinValue;

			//	Now create all the points
			long dataSize = m_DataGraph.DataBufferView.SizeInScans;
			// The array holds one point per scan in view. DrawLines needs at least two points.
			PointF[] ptArray = new PointF[dataSize];
			for (int i = 0; i < dataSize; i++)
			{
				float val = Convert.ToSingle(channel.GetData(i + m_DataGraph.DataBufferView.FromScan));
				double scaledVal = YrangeMinPixel + YrangeStepSize - ((val - bottomMin) / (topMax - bottomMin)) * YrangeStepSize;
				ptArray[i].Y = (float)scaledVal;
				// The X spacing here divides by dataSize, so the last point sits one spacing short
				// of the right edge.
				ptArray[i].X = Rectangle.Left + i * (float)Rectangle.Width / (float)dataSize;
			}

			//	Draw the polyline in the right color
			Color clr = channelInfo.Color;
			using (Pen pen = new Pen(clr))
				graphics.DrawLines(pen, ptArray);
		}

		private void DrawChannelDataCombine(Graphics graphics, int chIndex)
		{
			DataChannel channel = m_DataGraph.Channels[chIndex].Channel;
			DataGraphChannelInfo channelInfo = m_DataGraph.Channels[chIndex].ChannelInfo;

			// If We don't draw it don't draw it!
			if (!channelInfo.Enabled)
				return;

			double topMax = m_DataGraph.CombineScale.MaxValue;
			double bottomMin = m_DataGraph.CombineScale.MinValue;

			long dataSize = m_DataGraph.DataBufferView.SizeInScans;
			PointF[] ptArray = new PointF[dataSize];
			for (int i = 0; i < dataSize; i++)
			{
				float val = Convert.ToSingle(channel.GetData(i + m_DataGraph.DataBufferView.FromScan));
				// All enabled channels share CombineScale, so their traces overlay on one vertical
				// axis.
				double scaledVal = Rectangle.Bottom - ((val - bottomMin) / (topMax - bottomMin)) * Rectangle.Height; 
				ptArray[i].Y = (float)scaledVal;
				// The X spacing here divides by dataSize - 1, so the last point lands exactly on
				// the right edge, matching BufferScanToPixelX.
				ptArray[i].X = Rectangle.Left + i * (float)Rectangle.Width / (float)(dataSize-1);
			}

			//	Draw the polyline in the right color
			Color clr = channelInfo.Color;
			using (Pen pen = new Pen(clr))
				graphics.DrawLines(pen, ptArray);
		}


        private static int s_screenWidth = 0;
        private static int s_screenHeight = 0;

        private static double s_screenWidthMm;
        private static double s_screenHeightMm;

        private static double s_pixelsPerMm = 0;

		/// <summary>
		/// The parent datagraph
		/// </summary>
		private DataGraph m_DataGraph;
 
		#endregion
	}
}
