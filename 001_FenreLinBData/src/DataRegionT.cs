/*
 * Draws the time-domain view of a DataGraphT inside a rectangle and converts between pixels,
 * scans, times and values. The visible window starts at buffer scan FromScan, which is exam scan
 * ExamScan - SizeInScans + FromScan, and spreads the view's SizeInScans across Rectangle.Width.
 * DrawStep clips to the rectangle and plots every enabled channel, either stacked in separate
 * bands or overlaid on one combined scale. It then draws events and thresholds. SetupScreenSizes
 * must run before PixelsPerMm gives a nonzero value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
	/// <summary>
	/// Summary description for DataRegionT.
	/// </summary>
	public class DataRegionT : GraphRegion
	{
		/// <summary>
		/// These static screen sizes are shared by all instances and stay zero until
		/// SetupScreenSizes runs.
		/// </summary>
		private static int s_screenWidth = 0;
		private static int s_screenHeight = 0;
		private static double s_screenWidthMm = 0;
		private static double s_screenHeightMm = 0;
		private static double s_pixelsPerMm = 0;
		private DataGraphT m_DataGraphT = null;

		/// <summary>
		/// Derives millimetre sizes from the monitor's pixel size and the graphics DPI. For
		/// example, 1080 pixels at 96 DPI is 1080/(96/25.4) ≈ 285.75 mm, so pixels per mm works out
		/// to DpiY/25.4, about 3.78.
		/// </summary>
		public static void SetupScreenSizes(Graphics g)
		{
			Size sz = SystemInformation.PrimaryMonitorSize;
			s_screenWidth = sz.Width;
			s_screenHeight = SystemInformation.PrimaryMonitorSize.Height;
			s_screenWidthMm =  s_screenWidth/(g.DpiX/25.4);
			s_screenHeightMm =  s_screenHeight/(g.DpiY/25.4);
			s_pixelsPerMm = s_screenHeight/s_screenHeightMm;
		}
		public static double PixelsPerMm
		{
			get
			{
				return s_pixelsPerMm;
			}
		}

		/// <summary>
		/// Restricts drawing on the given graphics to rect; the other constructor does not set
		/// m_Graphics, and the drawing methods return early while it is null.
		/// </summary>
		public DataRegionT(DataGraphHelper dataGraphHelper, Graphics graphics, Rectangle rect):base(dataGraphHelper)
		{
			m_Graphics = graphics;
			m_Graphics.SetClip(rect);
			m_DataGraphT = dataGraphHelper.DataGraphT;
		}
		public DataRegionT(DataGraphHelper dataGraphHelper):base(dataGraphHelper)
		{
			m_DataGraphT = dataGraphHelper.DataGraphT;
		}
        /// <summary>
        /// Inverse of ScanToPixelX, with rounding. With Left 10, Width 500, a 1000-scan view and a
        /// start exam scan of 4000, pixel 260 gives 250*1000/500 + 4000 + 0.5, which becomes 4500.
        /// </summary>
        public Int64 PixelToScan(int pixel)
        {
            DataBufferT dataBufferT = m_DataGraphT.DataBufferT;
            Double dataStartScan 
					= (Double)dataBufferT.ExamScan - dataBufferT.SizeInScans + m_DataGraphT.DataBufferView.FromScan;//开始扫描点
            double dataScanSize = m_DataGraphT.DataBufferView.SizeInScans;   //数据块扫描点大小
			pixel -= this.Rectangle.Left;
			return (Int64)(pixel * dataScanSize / this.Rectangle.Width + dataStartScan + 0.5);
        }
		//返回pixel距离通道图形的点数，whan return 0, 表示 pixel即在图形上
        public int DistanceFromChannel(Point pixel, DataGraphChannel graphChannel)
        {
            // Maps the pixel's X to a scan and finds the channel's plotted point at that scan. It
            // returns the signed vertical gap, which is positive when the pixel lies below the
            // trace, since Y grows downward.
            Int64 scan = this.PixelToScan(pixel.X);
            Point chPoint = this.ScanToPixel(scan, graphChannel);
            return pixel.Y - chPoint.Y;
        }	
		/// <summary>
		/// Lays out event labels in rows one text line high. Each row remembers the X up to which
		/// it is occupied, and a label goes in the first row whose occupied end is at or left of
		/// its start, so overlapping labels drop to lower rows. A label with no free row is not
		/// drawn, though its vertical marker line still is.
		/// </summary>
		private void DrawEvents()
		{
			DataEvents events = m_DataGraphT.DataBufferT.Events;
			if(events == null || events.Count == 0)
				return;
				
			float lineHight = m_Graphics.MeasureString("W", m_DataGraphT.EventsFont).Height;
			// 显示位置数量
			int showFixedPos = (int)(Rectangle.Height/lineHight);
			if(showFixedPos<=0)
				return;
			float[] showFixedPosOffsets = new float[showFixedPos];
			for (int i=0; i<showFixedPosOffsets.Length; i++)
			{
				// float.MinValue marks every row as free at the start.
				showFixedPosOffsets[i] = float.MinValue;
			}

			foreach (DataEvent ev in events.Events)
			{
				EventType evt = events.GetUserEventType(ev.type);
				// Skips events whose type is hidden, that have no type name, or whose type is
				// unchecked in the event type list.
				if(!evt.Visible || ev.TypeName == null || ! events.EventTypes.Checked(ev))
					continue;

				string text = ev.text != null ? ev.text : ev.type;
				GraphElement ge = events.GetUserEventType(ev.type).GraphElement;
				Font font = m_DataGraphT.EventsFont;
				// A per-event colour creates a new brush, which is disposed at the end of this
				// iteration; the type's shared brush is never disposed here.
				Brush textBrush = ev.textColorName == null ?
							ge.TextBrush : new SolidBrush(Color.FromName(ev.textColorName));
				float txtWidth = this.m_Graphics.MeasureString(text, font).Width;

				int startX = DateTimeToPixelX(ev.DateTime);
				int endX = (int)(startX+txtWidth);

				if(startX >= Rectangle.Left && startX<Rectangle.Right)
				{
					if(ge.Pen!=null)m_Graphics.DrawLine(ge.Pen, startX, Rectangle.Top, startX, Rectangle.Bottom);
				}

				// The label is drawn when any part of its text span overlaps the rectangle, even
				// if its start marker lies left of it.
				if(endX >= Rectangle.Left && startX<Rectangle.Right)
				{
					for (int i=0; i<showFixedPosOffsets.Length; i++)
					{
						if(startX >= showFixedPosOffsets[i])
						{
							// Reserves the text width plus 20 pixels; for example, a label at X
							// 100 that is 60 wide blocks this row until X 180.
							showFixedPosOffsets[i] = startX+txtWidth+20;//设置X范围
							int yTop = (int)(lineHight*i);
							m_Graphics.DrawString(text, font, textBrush, startX, yTop+Rectangle.Top);
							break;
						}
					}
					
				}
				if(ev.textColorName != null)
					textBrush.Dispose();
			}
		}
		public void ClearDataRegion()
		{
			if(this.m_Graphics == null)
				return;
			using(SolidBrush brush = new SolidBrush(m_DataGraphT.DataBackColor))
				m_Graphics.FillRectangle(brush, this.Rectangle);
		}
		public void DrawStep()
		{
			if(this.m_Graphics == null)
				return;
			m_Graphics.Clip=new Region(Rectangle);
			if(m_DataGraphT.ViewMode == GraphViewMode.SeparateChannels)
			{
				for(int i = 0; i<m_DataGraphT.Channels.Count; i++)
					this.DrawChannelDataSeparate(m_Graphics, i);
			}
			else
			{
				for(int i = 0; i<m_DataGraphT.Channels.Count; i++)
					DrawChannelDataCombine(m_Graphics, i);
			}
			// 绘制事件
			DrawEvents();
			m_DataGraphT.Thresholds.DrawThresholds();

			// An empty Region constructor is infinite, so this lifts the clip and lets later
			// painting on the same graphics reach outside the rectangle.
			this.m_Graphics.Clip = new Region();//取消剪切
		}
		private void DrawChannelDataSeparate(Graphics graphics, int chIndex)
		{
			DataChannel channel = m_DataGraphT.Channels[chIndex].Channel;
			int cnlCount = m_DataGraphT.Channels.Count;
			DataGraphChannelInfo channelInfo = m_DataGraphT.Channels[chIndex].ChannelInfo;
			if(!channelInfo.Enabled)
				return;
			// Splits the height into channel count + 1 bands, leaving half a band of margin above
			// the first channel and below the last. With height 400 and 3 channels each band is
			// 100, so channel 1 spans 150 to 250 below Top, with yMin at the band's bottom and
			// yMax at its top.
			float chHeight = (float)this.Rectangle.Height/(float)(cnlCount+1);
			float chUp = this.Rectangle.Top+ chHeight/2 + chIndex*chHeight;
			double yMax = channelInfo.Scale.MaxValue;//Y坐标的最大值
			double yMin = channelInfo.Scale.MinValue;//Y坐标的最小值
			Int64 viewScanCount = m_DataGraphT.DataBufferView.SizeInScans;//视图中的扫描点数

			// One point per visible scan, spread evenly from Left across Width; each scan index is
			// offset by FromScan into the buffer.
			PointF[] pointsArr = new PointF[viewScanCount];
			for(int i=0; i<viewScanCount; i++)
			{
				float yValue = Convert.ToSingle(channel.GetData(i+m_DataGraphT.DataBufferView.FromScan));//当前Y轴数值
				double yCur = chUp + chHeight -  (yValue - yMin)/(yMax - yMin) * chHeight;//当前Y坐标
				pointsArr[i].Y = (float)yCur;
				//X坐标轴的值
				pointsArr[i].X = this.Rectangle.Left+ (float)i*this.Rectangle.Width/viewScanCount;
				
			}
			
			Color clrChannel = channelInfo.Color;
			using(Pen pen = new Pen(clrChannel))
				graphics.DrawLines(pen, pointsArr);
		}
		private void DrawChannelDataCombine(Graphics graphics, int chIndex)
		{
			DataChannel channel = m_DataGraphT.Channels[chIndex].Channel;
			DataGraphChannelInfo channelInfo = m_DataGraphT.Channels[chIndex].ChannelInfo;
			if(!channelInfo.Enabled)
				return;
			// Unlike the separate plot, all channels share CombineScale over the full rectangle
			// height, with yMin at Bottom and yMax at Top.
			double yMax = m_DataGraphT.CombineScale.MaxValue;//Y坐标的最大值
			double yMin = m_DataGraphT.CombineScale.MinValue;//Y坐标的最小值
			Int64 viewScanCount = m_DataGraphT.DataBufferView.SizeInScans;//视图中的扫描点数

			PointF[] pointsArr = new PointF[viewScanCount];
			for(int i=0; i<viewScanCount; i++)
			{
				float yValue = Convert.ToSingle(channel.GetData(i+m_DataGraphT.DataBufferView.FromScan));//当前Y轴数值
				double yCur = Rectangle.Bottom - (yValue-yMin)/(yMax-yMin)* this.Rectangle.Height;//当前Y坐标
				pointsArr[i].Y = (float)yCur;
				//X坐标轴的值
				pointsArr[i].X = this.Rectangle.Left+ (float)i*this.Rectangle.Width/viewScanCount;
			}
			Color clrChannel = channelInfo.Color;
			using(Pen pen = new Pen(clrChannel))
				graphics.DrawLines(pen, pointsArr);

		}
		/// <summary>
		/// 由值转换成像素的函数
		/// </summary>
		/// <param name="val">传入的数值</param>
		/// <returns>转换后的像素值</returns>
		public double ValueToPixelCombined(double val)
		{
			double yMax = m_DataGraphT.CombineScale.MaxValue;
			double yMin = m_DataGraphT.CombineScale.MinValue;

			// With a scale of -1..1 and a rectangle from 100 to 300, value 0 maps to 300 - 0.5*200
			// = 200.
			return this.Rectangle.Bottom - (val-yMin)/(yMax-yMin)* this.Rectangle.Height;
		}
		/// <summary>
		/// 由像素值转换成数值
		/// </summary>
		/// <param name="YPixel">传入的像素值</param>
		/// <returns>转换后的数值</returns>
		public double PixelToValueCombined(int YPixel)
		{
			double yMax = m_DataGraphT.CombineScale.MaxValue;
			double yMin = m_DataGraphT.CombineScale.MinValue;
			// Casting to double before dividing keeps the fraction. In the same rectangle, pixel
			// 250 gives -1 + 50/200*2 = -0.5.
			return yMin + (Rectangle.Bottom - YPixel)/(double) Rectangle.Height* (yMax-yMin);
		}
        //===================
        //***************以下是像素与扫描点数间转换
        public int ScanToPixelX(Int64 scan)
        {
            DataBufferT dataBufferT = m_DataGraphT.DataBufferT;
            Double dataStartScan = (Double)dataBufferT.ExamScan - dataBufferT.SizeInScans + m_DataGraphT.DataBufferView.FromScan;//开始扫描点
            double dataScanSize = m_DataGraphT.DataBufferView.SizeInScans;   //数据块扫描点大小
            //点在X轴上的点数
            int x;
            x = this.Rectangle.Left;
            // Truncates toward zero. In the PixelToScan example, scan 4500 gives 10 + 0.5*500 =
            // 260; scans outside the window land outside the rectangle.
            x += (int)(((scan - dataStartScan) / dataScanSize) * this.Rectangle.Width);
            return x;
        }
		public int DateTimeToPixelX(DateTime dateTime)
		{
			// Going through the buffer clock puts event times on the same exam-scan axis as the
			// data.
			Int64 scan = m_DataGraphT.DataBufferT.Clock.DateTimeToScan(dateTime);
			return ScanToPixelX(scan);
		}
        
        //根据扫描值取得像素点
        public Point ScanToPixel(Int64 scan, DataGraphChannel graphChannel)
        {
            DataBufferT dataBufferT = m_DataGraphT.DataBufferT;
            Double dataStartScan = (Double)dataBufferT.ExamScan - dataBufferT.SizeInScans + m_DataGraphT.DataBufferView.FromScan;//开始扫描点
            double dataScanSize = m_DataGraphT.DataBufferView.SizeInScans;   //数据块扫描点大小
            //点在X轴上的点数
            int x;
            x = this.Rectangle.Left;
            x += (int)(((scan - dataStartScan) / dataScanSize) * this.Rectangle.Width);
            //转成double
            double value = Convert.ToDouble(graphChannel.Channel.GetData(dataBufferT.ExamScanToBuffer(scan)));
            int y;
            if(m_DataGraphT.ViewMode == GraphViewMode.CombineChannels)
            {
								double yMax = m_DataGraphT.CombineScale.MaxValue;//Y坐标的最大值
								double yMin = m_DataGraphT.CombineScale.MinValue;//Y坐标的最小值
								y = (int)(Rectangle.Bottom - (value-yMin)/(yMax-yMin)* this.Rectangle.Height);
            }
            else
            {
                float chHeight = (float)this.Rectangle.Height/(float)(m_DataGraphT.Channels.Count + 1);
                // The band position here comes from the channel's own Index.
                float chUp = this.Rectangle.Top + chHeight/2 + graphChannel.Channel.Index*chHeight;
                double yMax = graphChannel.ChannelInfo.Scale.MaxValue;//Y坐标的最大值
                double yMin = graphChannel.ChannelInfo.Scale.MinValue;//Y坐标的最小值
                y = (int)(chUp + chHeight -  (value - yMin)/(yMax - yMin) * chHeight);
            }
           
            return new Point(x, y);
        }
		/// <summary>
		/// 根据长度取得要显示的点数
		/// </summary>
		/// <param name="pixels">长度</param>
		/// <returns>点数</returns>
		public int PixelsToScans(int pixels)
		{
			// Rounds up so that a partial scan counts. For example, 3 pixels over a 500-pixel
			// width with 1000 visible scans gives 6, and 1 pixel with 300 scans gives ceil(0.6) =
			// 1.
			return (int)Math.Ceiling(pixels/(double)Rectangle.Width*m_DataGraphT.DataBufferView.SizeInScans);
		}
        //===================
		public DateTime PixelToDateTime(int pixelX)
		{
			// Pixel to scan to time through the buffer clock; this reverses DateTimeToPixelX up to
			// rounding.
			Int64 scan = PixelToScan(pixelX);
			return m_DataGraphT.DataBufferT.Clock.ScanToDateTime(scan);
		}
	}
}
