/*
 * Renders a buffer of multichannel EEG samples onto a drawing surface. The left strip holds the
 * channel names; the right area holds a background, a time grid, one trace per channel and event
 * captions. Either constructor takes a buffer and a surface, which is a given Graphics clipped to
 * a rectangle or an offscreen bitmap sized to a panel, and SetupRegions then splits that surface.
 * Resize replaces the bitmap and redoes the split, and DrawLabels and DrawStep paint into
 * whichever Graphics is current. Trace amplitude depends on screen figures kept in static fields,
 * which the first builder fills and every later builder shares.
 */
using System;
using System.Drawing;
using FenreLin.BData;

namespace EegAnalyzersB
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class EegImageBuilder : EegAnalyzersB.IStepImageBuilder
    {
        /// <summary>
        /// The panel constructor and Resize create this bitmap. It stays null with the
        /// Graphics-based constructor until Resize runs, and returns to null when Resize gets an
        /// empty size.
        /// </summary>
        private Bitmap m_bitmap;
        private RectangleF m_pictureRect;
        /// <summary>
        /// Reused for every trace, so DrawChannelEeg does not allocate an array for each channel.
        /// </summary>
        private PointF[] m_drawPoints;

        private Font m_eventsFont = new Font("Times New Roman", 10);
        private SolidBrush m_eventsBrush = new SolidBrush(Color.Blue);
        private Font m_labelsFont = new Font("Arial", 8);
        private SolidBrush m_labelsBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// When false, DrawGrid returns at once, so the 200 ms lines are not drawn either.
        /// </summary>
        private bool m_gridSec = true;
        private bool m_grid200msec = true;
        private Color m_gridColor = Color.LightGray;
        private Color m_backgroundColor = Color.FromArgb (255, 255, 255, 255);

        private DataBufferT m_eegBuffer;
        private Rectangle m_eegRect;
        private Rectangle m_labelsRect;
        /// <summary>
        /// Either the caller's Graphics or one this builder creates over m_bitmap. It is null after
        /// an empty Resize, and the draw methods then return without drawing.
        /// </summary>
        private Graphics m_graphics;

        public Bitmap EegBitmap
        {
            get { return m_bitmap; }
        }
        public Rectangle EegRectangle
        {
            get { return m_eegRect; }
        }
        public Rectangle LabelsRectangle
        {
            get { return m_labelsRect; }
        }
        //----------------
        // Initial setup
        //----------------
        public EegImageBuilder(DataBufferT eegBuffer, Graphics graphics, Rectangle rect)
        {
            m_bitmap = null;
            m_graphics = graphics;
            m_pictureRect = rect;
            // The clip keeps all later drawing inside rect, which also becomes the picture area
            // that SetupRegions splits.
            m_graphics.SetClip(rect);

            m_eegBuffer = eegBuffer;
            m_drawPoints = new PointF[m_eegBuffer.SizeInScans];
            SetupRegions();
            if (s_screenWidth == 0)
            {
                SetupScreenSizes(m_graphics);
            }
        }
        static private int s_screenWidth;
        static private int s_screenHeight;
        static private double s_screenWidthMm;
        static private double s_screenHeightMm;
        static private double s_pixelsPerMm;

        // Preferable to use the constructor below
        public EegImageBuilder(EegImageSettings eegImageSettings, DataBufferT eegBuffer, System.Windows.Forms.Panel panel)
        {
            // These settings replace the defaults set by the field initializers.
            m_eventsFont = eegImageSettings.EventsFont;
            m_eventsBrush = eegImageSettings.EventsBrush;
            m_labelsFont = eegImageSettings.LabelsFont;
            m_labelsBrush = eegImageSettings.LabelsBrush;
            m_gridSec = eegImageSettings.GridSec;
            m_grid200msec = eegImageSettings.Grid200msec;
            m_gridColor = eegImageSettings.GridColor;
            m_backgroundColor = eegImageSettings.BackgroundColor;

            // The temporary window Graphics gives the new bitmap the panel's resolution and is
            // disposed as soon as the bitmap exists.
            Graphics hwndGraphics = Graphics.FromHwnd(panel.Handle);
            m_bitmap = new Bitmap(panel.Size.Width, panel.Size.Height, hwndGraphics);
            hwndGraphics.Dispose();

            m_graphics = Graphics.FromImage(m_bitmap);
            // A Graphics over a new bitmap sees the whole bitmap, so the picture area starts at
            // 0,0 and has the panel's size.
            m_pictureRect = m_graphics.VisibleClipBounds;
            m_eegBuffer = eegBuffer;
            m_drawPoints = new PointF[m_eegBuffer.SizeInScans];
            SetupRegions();
            // The screen values are static and are filled once, by the first builder.
            if (s_screenWidth == 0)
            {
                SetupScreenSizes(m_graphics);
            }
        }
        //---------------------------------------
        static public void SetupScreenSizes(Graphics g)
        {
            s_screenWidth = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
            s_screenHeight = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
            // DpiX / 25.4 is pixels per millimetre. For example, 1920 px at 96 dpi gives about
            // 3.78 px/mm, or about 508 mm of screen width.
            s_screenWidthMm = s_screenWidth / (g.DpiX / 25.4);
            s_screenHeightMm = s_screenHeight / (g.DpiY / 25.4);
            // This works out to DpiY / 25.4, the vertical pixels per millimetre used to scale
            // traces.
            s_pixelsPerMm = s_screenHeight / s_screenHeightMm;
        }
        //----------------
        // Resize
        //----------------
        public void Resize(Size newSize, Graphics g)
        {
            // http://msdn.microsoft.com/en-us/library/scbyx790.aspx
            // The Bitmap constructor does not throw an exception if an invalid parameter is passed.
            // However, the resulting Bitmap cannot be used until the height and width are corrected.
            if (newSize.Width <= 0 || newSize.Height <= 0)
            {
                // Both objects are released and set to null, so later draw calls do nothing until
                // Resize gets a valid size.
                if (m_graphics != null)
                    m_graphics.Dispose();
                if (m_bitmap != null)
                    m_bitmap.Dispose();
                m_graphics = null;
                m_bitmap = null;
                return;
            }
            // The previous bitmap and the graphics drawn into it are released.
            if (m_bitmap != null)
            {
                // The test is on m_bitmap, so a Graphics passed to the first constructor is
                // replaced here but not disposed.
                m_graphics.Dispose();
                m_bitmap.Dispose();
            }
            // Passing g gives the new bitmap the resolution of g.
            m_bitmap = new System.Drawing.Bitmap(newSize.Width, newSize.Height, g);
            m_graphics = System.Drawing.Graphics.FromImage(m_bitmap);
            m_pictureRect = m_graphics.VisibleClipBounds;
            SetupRegions();
        }
        /// <summary>
        /// The labels strip is as wide as the widest channel name in the labels font, truncated to
        /// an int, and the EEG area takes the rest. With a width of 800 and a widest name of 42.7,
        /// the strip is 42 wide and the EEG area starts 42 in with width 758.
        /// </summary>
        private void SetupRegions()
        {
            // Determine the width of the labels panel
            int labelWidth = 0;
            for (int i = 0; i < m_eegBuffer.Nchan; i++)
            {
                float len = m_graphics.MeasureString(m_eegBuffer.DataChannels[i].ChannelInfo.Name, m_labelsFont).Width;
                if (len > labelWidth)
                    labelWidth = (int)len;
            }

            m_labelsRect = new Rectangle(
                (int)m_pictureRect.Left, (int)m_pictureRect.Top, labelWidth, (int)m_pictureRect.Height);

            m_eegRect = new Rectangle(
                (int)m_pictureRect.Left + labelWidth, (int)m_pictureRect.Top,
                (int)(m_pictureRect.Width - labelWidth), (int)m_pictureRect.Height);
        }
        //----------------
        // Draw labels
        //----------------
        public void DrawLabels()
        {
            if (m_graphics == null)
                return;
            // A zero-width strip means no channels or empty names, so there is nothing to place.
            if (m_labelsRect.Width == 0 || m_labelsRect.Height == 0)
                return;

            for (int i = 0; i < m_eegBuffer.Nchan; i++)
            {
                String label = m_eegBuffer.DataChannels[i].ChannelInfo.Name;
                // Channels are spaced at Height / (Nchan + 1), which leaves a gap above the first
                // and below the last. With 4 channels and a height of 500, the centres are 100,
                // 200, 300 and 400 below Top; subtracting half the font height centres the text on
                // them.
                float Yctr = m_labelsRect.Top + (float)m_labelsRect.Height / (m_eegBuffer.Nchan + 1) * (i + 1);
                Yctr -= m_labelsFont.GetHeight(m_graphics) / 2;
                m_graphics.DrawString(label, m_labelsFont, m_labelsBrush, m_labelsRect.Left, Yctr);
            }
        }
        //----------------
        // Draw step
        //----------------
        public void DrawStep()
        {
            if (m_graphics == null)
                return;

            // Clean background
            using (SolidBrush brush = new SolidBrush(m_backgroundColor))
                m_graphics.FillRectangle(brush, m_eegRect);

            DrawGrid();
            for (int i = 0; i < m_eegBuffer.Nchan; i++)
            {
                DrawChannelEeg(m_graphics, i);
            }
            DrawEvents();
        }
        // Convenience function
        public void DrawLabelsAndStep()
        {
            DrawLabels();
            DrawStep();
        }
        //-------------------
        // Internal methods
        //-------------------
        private void DrawGrid()
        {
            if (!m_gridSec)
                return;
            // SizeInSec is truncated, so the grid divides the width into whole seconds only.
            int nSec = (int)m_eegBuffer.SizeInSec;
            for (int sec = 0; sec <= nSec; sec++)
            {
                // Multiplying before dividing keeps the integer positions exact. With 10 seconds
                // and a width of 1000, solid lines fall at 0, 100 and so on up to 1000, counting
                // both edges.
                int x = m_eegRect.Left + m_eegRect.Width * sec / nSec;
                using (Pen secPen = new Pen(m_gridColor))
                    m_graphics.DrawLine(secPen, x, m_eegRect.Top, x, m_eegRect.Bottom);
                if (m_grid200msec && sec != nSec)
                {
                    for (int dashNum = 1; dashNum <= 4; dashNum++)
                    {
                        Pen pen = new Pen(m_gridColor);
                        float[] dashValues = { 5, 5 };
                        pen.DashPattern = dashValues;
                        // The width is split into fifths of a second, and the four dashed lines
                        // fall between solid ones. With the figures above they sit 20, 40, 60 and
                        // 80 px into each second; the last second line gets none because nothing
                        // lies to its right.
                        x = m_eegRect.Left + (m_eegRect.Width * (sec * 5 + dashNum)) / (nSec * 5);
                        m_graphics.DrawLine(pen, x, m_eegRect.Top, x, m_eegRect.Bottom);
                        pen.Dispose();
                    }
                }
            }
        }

        private void DrawChannelEeg(Graphics graphics, int chIndex)
        {
            DataChannel channel = m_eegBuffer.DataChannels[chIndex];
            // This is the same centre formula DrawLabels uses, so each trace lines up with its
            // name.
            float ZeroY = m_eegRect.Top + (float)m_eegRect.Height / (m_eegBuffer.Nchan + 1) * (chIndex + 1);
            // A physical unit (a bit times UnitsPerBit) is one mm of the screen, scaled by how tall
            // the area is compared with the whole primary screen.
            double screenCoef = (double)m_eegRect.Height / s_screenHeight;
            // The sample becomes physical units, then millimetres as pixels, then is scaled to the
            // area. For example, UnitsPerBit 0.1, 3.78 px/mm and an area 540 high on a 1080 screen
            // give about 0.189 px per sample unit.
            double multiplier = channel.ChannelInfo.UnitsPerBit * s_pixelsPerMm;
            multiplier *= screenCoef;

            int i;
            for (i = 0; i < channel.Size; i++)
            {
                // Screen Y grows downward, so positive samples are drawn below the channel's
                // centre line.
                m_drawPoints[i].Y = (float)((float)channel.GetData(i) * multiplier + ZeroY);
                // Integer division spreads the samples evenly from Left across the width.
                m_drawPoints[i].X = m_eegRect.Left + i * m_eegRect.Width / channel.Size;
            }
            Color color = Color.Magenta;
            using (Pen pen = new Pen(color))
                graphics.DrawLines(pen, m_drawPoints);
        }
        private int EegScanToPixel(long scan)
        {
            // This maps an exam scan to an x position by its place in the buffer (the oldest scan
            // at the left), scaled by channel 0's size. For example, with the clock at scan 1000,
            // Size 500, width 400 and scan 750, the result is Left + 200.
            return m_eegRect.Left + (int)(m_eegBuffer.ExamScanToBuffer(scan)
                                   / (double)(m_eegBuffer.DataChannels[0].Size) * m_eegRect.Width);
        }
        private void DrawEvents()
        {
            // Captions are stacked in rows one text height tall. nextXForLine holds, for each row,
            // the first x where a new caption may start, which is the end of the last caption plus
            // 20 px. Each event goes into the first free row, and it is not drawn if every row is
            // taken. With captions 50 wide at x 100 and 130, the first goes in row 0, which then
            // frees at 170, and the second goes in row 1, one text height lower.
            SizeF textSize = m_graphics.MeasureString("W", m_eventsFont);
            float textHeight = textSize.Height;
            int maxLines = (int)(m_eegRect.Height / textHeight);
            float[] nextXForLine = new float[maxLines];
            foreach (DataEvent dataEvent in m_eegBuffer.Events.Events)
            {
                int eventX = EegScanToPixel(m_eegBuffer.Clock.DateTimeToScan(dataEvent.DateTime));
                // Events whose scan maps outside the EEG area are skipped, including those earlier
                // than the buffer.
                if (eventX < m_eegRect.Left || eventX >= m_eegRect.Right)
                    continue;

                float textWidth = m_graphics.MeasureString(dataEvent.text, m_eventsFont).Width;

                for (int i = 0; i < nextXForLine.Length; i++)
                {
                    if (eventX < nextXForLine[i])
                        continue;
                    nextXForLine[i] = eventX + textWidth + 20;
                    int deltaY = (int)(textHeight * i);

                    m_graphics.DrawString(dataEvent.text, m_eventsFont, m_eventsBrush, eventX, deltaY + m_eegRect.Top);
                    break;
                }
            }
        }
    }
}
