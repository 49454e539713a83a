/*
 * Holds the lower and upper bounds of one graph channel's value range, with a span that is derived
 * from them and can also be set to centre the range on zero.
 */
using System.Xml.Serialization;

namespace FenreLin.BData
{
    public class DataGraphChannelScale
    {
        private double m_MinValue;
        private double m_MaxValue;

        public double MinValue
        {
            get { return m_MinValue; }
            set {m_MinValue = value; }
        }

        public double MaxValue
        {
            get { return m_MaxValue; }
            set {m_MaxValue = value; }
        }

        [XmlIgnore]
        public double ScaleValue
        {
            get { return m_MaxValue - m_MinValue; }
            // Setting the span centres the range on zero: a value of 4 gives -2 to 2, and reading
            // ScaleValue then returns 4 again.
            set
            {
                m_MaxValue = value/2;
                m_MinValue = -value/2;
            }
        }

        public DataGraphChannelScale(double minValue, double maxValue)
        {
            m_MinValue = minValue;
            m_MaxValue = maxValue;
        }

        public DataGraphChannelScale()
        {
            m_MinValue = -1;
            m_MaxValue = 1;
        }
    }
}
