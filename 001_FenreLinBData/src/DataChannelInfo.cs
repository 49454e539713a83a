/*
 * Describes one channel in a form XmlSerializer can write and read: name, help text, sample rate,
 * units and scaling, element type and a selection flag. Both sample rates are stored as their
 * reciprocals, the step between samples. The element type travels through XML as its name string,
 * and the serializer ignores the Type property itself.
 */
using System;
using System.Xml.Serialization;

namespace FenreLin.BData
{
    /// <summary>
    /// Indicates static information for each channel.
    /// It is serializable into XML for data format saving
    /// </summary>
    public class DataChannelInfo
    {
        private string m_Name;
        private string m_HelpString;
        /// <summary>
        /// Seconds per sample, the reciprocal of SampleRate; a 0 in m_XStepOriginal makes
        /// SampleRateOriginal read as 0.
        /// </summary>
        private double m_XStep;
        private double m_XStepOriginal;
        private string m_Units;
        private double m_UnitsPerBit;
        private Type m_ElementType;
        private bool m_Selected = false;

        #region Properties

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string HelpString
        {
            get { return m_HelpString; }
            set { m_HelpString = value; }
        }

        public double SampleRate
        {
            get { return 1 / m_XStep; }
            // Stored inverted: setting 256 keeps 1/256. Setting 0 gives a step of positive
            // infinity in double arithmetic, and reading it back then returns 0.
            set { m_XStep = 1 / value; }
        }

        public double SampleRateOriginal
        {
            get 
            {
                if (m_XStepOriginal != 0)
                    return 1 / m_XStepOriginal;
                return 0;
            }
            // Zero maps to zero in both directions instead of going through 1/0.
            set { m_XStepOriginal = value == 0 ? 0 : 1 / value; }
        }

        public string Units
        {
            get { return m_Units; }
            set { m_Units = value; }
        }

        public double UnitsPerBit
        {
            get { return m_UnitsPerBit; }
            set { m_UnitsPerBit = value; }
        }

        // Serializing Type is not correctly done by the serializer
        //
        public string ElementTypeName
        {
            // Written as the full type name, for example System.Int16. On read, Type.GetType
            // resolves such names for core library types and returns null when it can't, leaving
            // ElementType null; the getter throws while ElementType is null.
            get { return m_ElementType.ToString(); }
            set { m_ElementType = Type.GetType(value); }
        }

        [XmlIgnore]
        public Type ElementType
        {
            get { return m_ElementType; }
            set { m_ElementType = value; }

        }

        public bool Selected
        {
            get { return m_Selected; }
            set { m_Selected = value; }
        }

        #endregion

        public DataChannelInfo()
        {
        }

        public DataChannelInfo(string name, double sampleRate, Type elementType)
        {
            Name = name;
            SampleRate = sampleRate;
            ElementType = elementType;
        }

        public DataChannelInfo(string name, double sampleRate, string units, double unitsPerBit, Type elementType)
        {
            Name = name;
            HelpString = null;
            SampleRate = sampleRate;
            Units = units;
            UnitsPerBit = unitsPerBit;
            ElementType = elementType;
        }

        /// <summary>
        /// Leaves ElementType null, so ElementTypeName can't be read until ElementType is set.
        /// </summary>
        public DataChannelInfo(string name, double sampleRate, string units, double unitsPerBit)
        {
            Name = name;
            HelpString = null;
            SampleRate = sampleRate;
            Units = units;
            UnitsPerBit = unitsPerBit;
        }

        public DataChannelInfo(string name, string helpString, double sampleRate, string units, double unitsPerBit, Type elementType)
        {
            Name = name;
            HelpString = helpString;
            SampleRate = sampleRate;
            Units = units;
            UnitsPerBit = unitsPerBit;
            ElementType = elementType;
        }

        public DataChannelInfo CreateCopy()
        {
            // Selected and SampleRateOriginal are not carried over, so the copy starts unselected
            // and with no original rate.
            return new DataChannelInfo(Name, HelpString, SampleRate, Units, UnitsPerBit, ElementType);
        }
    }
}
