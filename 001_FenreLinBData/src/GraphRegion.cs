/*
 * A graph element that covers a rectangle on the drawing surface and can test whether a point
 * falls inside it.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace FenreLin.BData
{
    public class GraphRegion : GraphElement
    {
        protected Rectangle m_Rectangle = new Rectangle(0, 0, 0, 0);

        public Rectangle Rectangle
        {
            get { return m_Rectangle; }
            set {m_Rectangle = value; }
        }

        public Size Size
        {
            get { return m_Rectangle.Size; }
            // Rectangle is a struct, so these setters change the stored field in place, whereas
            // changing a value read from Rectangle would only alter a copy.
            set {m_Rectangle.Size = value; }
        }

        public Point Location
        {
            get { return m_Rectangle.Location; }
            set {m_Rectangle.Location = value; }
        }

        public GraphRegion(DataGraphHelper dataGraphHelper) : base(dataGraphHelper)
        {
        }

        public bool Contains(Point p)
        {
            return m_Rectangle.Contains(p);
        }
    }
}
