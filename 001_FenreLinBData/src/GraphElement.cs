/*
 * Base drawing state for graph parts: a font, text and background brushes, a pen, and the Graphics
 * surface to draw on, plus a helper that subclasses pass in. The colors are read and written
 * through the brushes as SolidBrush. Text color and pen are serialized through XmlColor and
 * XmlPen, because the GDI+ objects themselves are excluded from XML. CreateCopy builds a separate
 * element with its own drawing objects.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace FenreLin.BData
{
    public class GraphElement
    {
        protected DataGraphHelper m_DataGraphHelper;

        protected Font m_TextFont = new Font("Arial", 8);

        protected Brush m_TextBrush = new SolidBrush(Color.Black);
        protected Brush m_BackgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Info));

        protected Pen m_Pen = new Pen(Color.Black);

        protected Graphics m_Graphics;

        [XmlIgnore]
        public Font TextFont
        {
            get { return m_TextFont; }
            set {m_TextFont = value; }
        }

        [XmlIgnore]
        public Brush TextBrush
        {
            get { return m_TextBrush; }
            set {m_TextBrush = value; }
        }

        [XmlIgnore]
        public Brush BackgroundBrush
        {
            get { return m_BackgroundBrush; }
            set {m_BackgroundBrush = value; }
        }

        [XmlIgnore]
        public Pen Pen
        {
            get { return m_Pen; }
            set {m_Pen = value; }
        }

        [XmlIgnore]
        public Graphics Graphics
        {
            get { return m_Graphics; }
            set {m_Graphics = value; }
        }

        [XmlIgnore]
        public Color BackColor
        {
            // The getter casts the brush to SolidBrush, so a brush of another type assigned
            // through BackgroundBrush makes it throw InvalidCastException.
            get { return ((SolidBrush) m_BackgroundBrush).Color; }
            set 
            {
                // When the brush is null, a new SolidBrush is created instead of recoloring, so
                // the setter also works after BackgroundBrush was set to null.
                if (m_BackgroundBrush == null)
                    m_BackgroundBrush = new SolidBrush(value);
                else
                    ((SolidBrush) m_BackgroundBrush).Color = value;
            }
        }

        [XmlIgnore]
        public Color TextColor
        {
            get { return ((SolidBrush) m_TextBrush).Color; }
            set 
            {
                if (m_TextBrush == null)
                    m_TextBrush = new SolidBrush(value);
                else
                    ((SolidBrush) m_TextBrush).Color = value;
            }
        }

        /// <summary>
        /// Reads and writes the text color for XML; the setter goes through TextColor, so it
        /// recolors the text brush or creates one.
        /// </summary>
        public XmlColor TextColorXml
        {
            get { return new XmlColor(TextColor); }
            set { TextColor = value.ToColor(); }
        }

        public XmlPen PenXml
        {
            // When Pen is null, the XML value is null.
            get { return  (Pen == null) ? null : new XmlPen(Pen); }
            set { Pen = value.ToPen(); }
        }



        public GraphElement()
        {
        }

        public GraphElement(DataGraphHelper dataGraphHelper)
        {
            m_DataGraphHelper = dataGraphHelper;
        }

        public void Setup()
        {
            
        }

        public GraphElement CreateCopy()
        {
            // The copy is always a plain GraphElement, even when called on a subclass such as
            // GraphRegion, so subclass data like a rectangle is not carried over.
            GraphElement copy = new GraphElement();

            // Brushes, pen and font are cloned so that changes to the copy do not reach this
            // element, while the Graphics surface is shared and the helper is cleared.
            copy.TextBrush = (Brush) m_TextBrush.Clone();
            copy.Pen = (Pen) m_Pen.Clone();
            copy.TextFont = (Font) m_TextFont.Clone();
            copy.Graphics = m_Graphics;
            copy.BackgroundBrush = (Brush) m_BackgroundBrush.Clone();
            copy.m_DataGraphHelper = null;

            return copy;
        }

    }
}
