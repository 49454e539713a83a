/*
 * Keeps horizontal threshold lines for a DataGraphT, draws them across the data region, and lets
 * the user drag an unlocked line to a new value. A drag runs in a fixed order. Contain hit-tests
 * the point and records the selected line. MouseDown and MouseMove draw an inverted line and a
 * value label at the pointer, and MouseUp erases them and commits the value. DrawValue reads the
 * recorded index, so the mouse methods work only after Contain has returned true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

namespace FenreLin.BData
{
    #region DataGraphThresholds

    /// <summary>
    /// Only Items is serialized. A deserialized instance has no graph until DataGraph is set, and
    /// until then Contain returns false and DrawThresholds draws nothing.
    /// </summary>
    public class DataGraphThresholds
    {
        #region Declarations
        
        /// <summary>
        /// Index of the line being dragged, or -1. DrawThresholds skips it, so during a drag that
        /// line appears only as the inverted line.
        /// </summary>
        int m_SelectedThresholdIndex = -1;
        
        /// <summary>
        /// Last drawn pointer position, kept so the next move or release can erase the line and
        /// label at that same spot.
        /// </summary>
        Point m_MousePoint;
        /// <summary>
        /// Copy of the graph bitmap under the value label, painted back into m_UnderTextRect to
        /// erase the label.
        /// </summary>
        Bitmap m_UnderTextBitmap;
        Rectangle m_UnderTextRect;

        DataGraphT m_DataGraph;
        List<DataGraphThreshold> m_Items = new List<DataGraphThreshold>();
        [XmlIgnore]
        public DataGraphT DataGraph
        {
            get { return m_DataGraph; }
            set { m_DataGraph = value; }
        }
        public List<DataGraphThreshold> Items
        {
            get { return m_Items; }
            set { m_Items = value; }
        }
        [XmlIgnore]
        public int Count
        {
            get { return m_Items.Count; }
        }
        [XmlIgnore]
        public DataGraphThreshold this[int index]
        {
            get { return m_Items[index]; }
        }

        #endregion
        #region Constructors

        public DataGraphThresholds()
        {            
        }
        public DataGraphThresholds(DataGraphT graph)
        {
            m_DataGraph = graph;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Each AddItem overload creates an unnamed threshold. Unless given otherwise, precision is
        /// int.MaxValue, which means no rounding, and the line is locked and cannot be dragged. Pen
        /// and brush objects passed in are stored by reference.
        /// </summary>
        public void AddItem(double val, Color lineColor)
        {
            DataGraphThreshold threshold = new DataGraphThreshold(null, val, new Pen(new SolidBrush(lineColor)),
                new SolidBrush(lineColor), int.MaxValue, true);
            m_Items.Add(threshold);
        }
        public void AddItem(double val, Color lineColor, int precision)
        {
            DataGraphThreshold threshold = new DataGraphThreshold(null, val, new Pen(new SolidBrush(lineColor)),
                new SolidBrush(lineColor), precision, true);
            m_Items.Add(threshold);
        }
        public void AddItem(double val, Color lineColor, int precision, bool locked)
        {
            DataGraphThreshold threshold = new DataGraphThreshold(null, val, new Pen(new SolidBrush(lineColor)),
                new SolidBrush(lineColor), precision, locked);
            m_Items.Add(threshold);
        }
        public void AddItem(double val, Color lineColor, Color textColor)
        {
            DataGraphThreshold threshold = new DataGraphThreshold(null, val, new Pen(new SolidBrush(lineColor)),
                new SolidBrush(textColor), int.MaxValue, true);
            m_Items.Add(threshold);
        }
        public void AddItem(double val, Pen linePen, SolidBrush textBrush)
        {
            DataGraphThreshold threshold = new DataGraphThreshold(null, val, linePen,
                textBrush, int.MaxValue, true);
            m_Items.Add(threshold);
        }
        public void AddItem(DataGraphThreshold threshold)
        {
            m_Items.Add(threshold);
        }
        public void Clear()
        {
            m_Items.Clear();
        }

        /// <summary>
        /// Hits the first unlocked line whose pixel row lies strictly within 2 pixels of p: with
        /// p.Y = 100, a line at 101.5 hits and one at 102 does not. Points outside the data region
        /// never hit. Either way the selected index is set or cleared.
        /// </summary>
        public bool Contain(Point p)
        {
            if (DataGraph == null || m_DataGraph.DataRegion == null)
                return false;
            if (!m_DataGraph.DataRegion.Rectangle.Contains(p))
                return false;

            for (int i = 0; i < Count; i++)
            {
                if (this[i].Locked == false)
                {
                    double top = m_DataGraph.DataRegion.ValueToPixelCombined(this[i].Value);
                    if (p.Y - 2 < top && top < p.Y + 2)
                    {
                        m_SelectedThresholdIndex = i;
                        return true;
                    }
                }
            }
            m_SelectedThresholdIndex = -1;
            return false;
        }

        public void MouseDown(Point p)
        {
            m_MousePoint = p;
            DrawReversibleLine(m_MousePoint);
            DrawValue(m_MousePoint, true);
        }
        /// <summary>
        /// Drawing the inverted line again at the old point removes it, and DrawValue with show
        /// false pastes back the saved pixels; only then are both drawn at the new point.
        /// </summary>
        public void MouseMove(Point p)
        {
            DrawReversibleLine(m_MousePoint);
            DrawValue(m_MousePoint, false);
            m_MousePoint = p;
            DrawReversibleLine(m_MousePoint);
            DrawValue(m_MousePoint, true);
        }
        /// <summary>
        /// The committed value is the rounded value at the last drawn position, not at p; p only
        /// decides whether the drag counts. A release outside the data region leaves the old value.
        /// On success the graph is told which line changed and redraws its data.
        /// </summary>
        public void MouseUp(Point p)
        {
            DrawReversibleLine(m_MousePoint);
            double value = DrawValue(m_MousePoint, false);
            if (m_DataGraph.DataRegion.Rectangle.Contains(p))
            {
                this[m_SelectedThresholdIndex].Value = value;
                m_DataGraph.OnThresholdChanged(m_SelectedThresholdIndex, value);
                m_SelectedThresholdIndex = -1;
                m_DataGraph.InvokeDrawData();
            }
            m_SelectedThresholdIndex = -1;
        }

        /// <summary>
        /// Skipped in SeparateChannels view, since positions use the combined scale. With min 0,
        /// max 10, Bottom 200 and Height 100, a value of 2.5 maps to y = 175. The label, the value
        /// plus the first channel's units, sits one font height above the line.
        /// </summary>
        public void DrawThresholds()
        {
            if (m_DataGraph == null)
                return;
            if (m_DataGraph.ViewMode == GraphViewMode.SeparateChannels)
                return;

            double max = m_DataGraph.CombineScale.MaxValue;
            double min = m_DataGraph.CombineScale.MinValue;
            Rectangle rect = m_DataGraph.DataRegion.Rectangle;
            for (int i = 0; i < m_DataGraph.Thresholds.Count; i++)
            {
                if (i == m_SelectedThresholdIndex)
                    continue;
                DataGraphThreshold th = m_DataGraph.Thresholds[i];
                float y = (float)(rect.Bottom - (th.Value - min) / (max - min) * rect.Height);
                float x1 = rect.Left;
                float x2 = rect.Right;
                m_DataGraph.Graphics.DrawLine(th.Pen, x1, y, x2, y);
                string s = th.Value.ToString() + m_DataGraph.Channels[0].Channel.ChannelInfo.Units;
                float xs = x1 + 2;
                float ys = y - th.TextFont.GetHeight(m_DataGraph.Graphics);
                m_DataGraph.Graphics.DrawString(s, th.TextFont, th.TextBrush, xs, ys);
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// ControlPaint.DrawReversibleLine works in screen coordinates and inverts pixels, so the
        /// ends are converted from panel coordinates first, and drawing the same line twice
        /// restores the screen.
        /// </summary>
        private void DrawReversibleLine(Point p)
        {
            Point p1, p2, sp1, sp2;
            Rectangle rect = m_DataGraph.DataRegion.Rectangle;
            p1 = new Point(rect.Left, p.Y);
            p2 = new Point(m_DataGraph.DataRegion.Rectangle.Right, p.Y);
            sp1 = m_DataGraph.GraphPanel.PointToScreen(p1);
            sp2 = m_DataGraph.GraphPanel.PointToScreen(p2);
            ControlPaint.DrawReversibleLine(sp1, sp2, Color.Black);
        }
        /// <summary>
        /// Converts p's row with PixelToValueCombined and truncates toward zero by Precision. For
        /// example, 2 turns 3.14159 into 3.14, and -1 turns 47.8 into 40 (4.78 truncated to 4, then
        /// times 10). With show true it saves the bitmap under the label, clipped to the graph
        /// rectangle, and draws the label in black; with show false it pastes the saved copy back.
        /// The rounded value is returned in both cases.
        /// </summary>
        private double DrawValue(Point p, bool show)
        {
            DataGraphThreshold threshold = this[m_SelectedThresholdIndex];
            Graphics g = m_DataGraph.ScreenGraphics;
            Rectangle rect = m_DataGraph.DataRegion.Rectangle;
            Point p1, p2;
            p1 = new Point(rect.Left, p.Y);
            p2 = new Point(m_DataGraph.DataRegion.Rectangle.Right, p.Y);
            double val = m_DataGraph.DataRegion.PixelToValueCombined(p.Y);
            if (threshold.Precision != int.MaxValue)
            {
                if (threshold.Precision >= 0)
                {
                    double scl = 1.0;
                    for (int i = 0; i < threshold.Precision; i++)
                        scl *= 10.0;
                    int j = (int)(val * scl);
                    val = j / scl;
                }
                else
                {
                    double scl = 1.0;
                    for (int i = 0; i < -threshold.Precision; i++)
                        scl *= 10.0;
                    int j = (int)(val / scl);
                    val = j * scl;
                }
            }
            string s = val.ToString() + m_DataGraph.Channels[0].Channel.ChannelInfo.Units;
            SizeF ss = g.MeasureString(s, threshold.TextFont);
            PointF pt = new PointF(p1.X + 2, p1.Y - ss.Height);
            RectangleF rectS = new RectangleF(pt, ss);
            if (show)
            {
                m_UnderTextRect = Rectangle.Truncate(rectS);
                m_UnderTextRect.Intersect(Rectangle.Truncate(m_DataGraph.RectangleF));
                if (m_UnderTextBitmap != null)
                    m_UnderTextBitmap.Dispose();
                // Height 0 means the label lies wholly outside the graph rectangle, so nothing is
                // saved and the next erase leaves the screen unchanged.
                if (m_UnderTextRect.Height != 0)
                    m_UnderTextBitmap = m_DataGraph.Bitmap.Clone(m_UnderTextRect, m_DataGraph.Bitmap.PixelFormat);
                else
                    m_UnderTextBitmap = null;

                g.DrawString(s, threshold.TextFont, Brushes.Black, pt.X, pt.Y);
            }
            else
            {
                if (m_UnderTextBitmap != null)
                    g.DrawImageUnscaled(m_UnderTextBitmap, m_UnderTextRect);
            }
            g.Dispose();
            return val;
        }

        #endregion
    }
    #endregion
    #region DataGraphThreshold

    /// <summary>
    /// XmlSerializer writes only public read/write properties, so Pen, TextFont and TextBrush are
    /// skipped and stored through ColorXml, TextBrushXml and FontXml instead.
    /// </summary>
    public class DataGraphThreshold
    {
        #region Declarations

        private string m_Name;
        private double m_Value;
        private bool m_TextAboveLine = true;
        /// <summary>
        /// With the parameterless constructor, and until Precision is set, a dragged value is
        /// rounded to tens, and the line starts locked.
        /// </summary>
        private int m_Precision = -1;
        private bool m_Locked = true;
        private Pen m_Pen = new Pen(Color.Black);
        private Font m_TextFont = new Font("Times New Roman", 10);
        private SolidBrush m_TextBrush = new SolidBrush(Color.Black);

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public double Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
        /// <summary>
        /// Only the pen color is saved. Its setter recolors the existing pen and keeps its other
        /// settings, while the brush and font setters replace their objects outright.
        /// </summary>
        public XmlColor ColorXml
        {
            get { return new XmlColor(m_Pen.Color); }
            set { m_Pen.Color = value.ToColor(); }
        }
        public XmlSolidBrush TextBrushXml
        {
            get { return new XmlSolidBrush(m_TextBrush); }
            set { m_TextBrush = value.ToSolidBrush(); }
        }
        public XmlFont FontXml
        {
            get { return new XmlFont(m_TextFont); }
            set { m_TextFont = value.ToFont(); }
        }
        public bool TextAboveLine
        {
            get { return m_TextAboveLine; }
            set { m_TextAboveLine = value; }
        }
        public int Precision
        {
            get { return m_Precision; }
            set { m_Precision = value; }
        }
        public bool Locked
        {
            get { return m_Locked; }
            set { m_Locked = value; }
        }

        [XmlIgnore]
        public Pen Pen
        {
            get { return m_Pen; }
            set { m_Pen = value; }
        }
        [XmlIgnore]
        public Font TextFont
        {
            get { return m_TextFont; }
            set { m_TextFont = value; }
        }
        [XmlIgnore]
        public SolidBrush TextBrush
        {
            get { return m_TextBrush; }
            set { m_TextBrush = value; }
        }

        #endregion
        #region Constructors

        public DataGraphThreshold()
        { 
        }
        public DataGraphThreshold(string name, double val, Pen linePen, SolidBrush textBrush, int precision, bool locked)
        {
            m_Name = name;
            m_Value = val;
            m_Pen = linePen;
            m_TextBrush = textBrush;
            m_Precision = precision;
            m_Locked = locked;
        }

        #endregion
    }
    #endregion
}
