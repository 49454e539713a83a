/*
 * Mirror types that XmlSerializer can write and read, for Font, Color, SolidBrush and Pen,
 * together with XmlHelper, a wrapper around one XmlSerializer built for a given type. Each mirror
 * copies the drawing object's properties into public fields in its constructor and builds a new
 * drawing object from them in its To method. XmlHelper converts objects to and from XML strings,
 * files and streams, and its file loader falls back to a new default instance when a file is
 * missing or unreadable.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenreLin.BData
{
    #region -- Support Classes --

    /// <summary>
    /// Stores the family by name only, so ToFont rebuilds the font from that name with the saved
    /// size, style and unit.
    /// </summary>
    public struct XmlFont
    {
        public string FontFamily;
        public GraphicsUnit GraphicsUnit;
        public float Size;
        public FontStyle Style;

        public XmlFont(Font f)
        {
            FontFamily = f.FontFamily.Name;
            GraphicsUnit = f.Unit;
            Size = f.Size;
            Style = f.Style;
        }

        public Font ToFont()
        {
            return new Font(FontFamily, Size, Style, GraphicsUnit);
        }
    }

    public struct XmlColor
    {
        [XmlAttribute("Name")]
        public string name;
        [XmlAttribute("ARGB")]
        public string ARGB;

        /// <summary>
        /// ARGB always holds the four components as decimal numbers joined by ':', so alpha 255,
        /// red 10, green 20 and blue 30 give "255:10:20:30". The name is kept only for named colors
        /// and is empty otherwise.
        /// </summary>
        public XmlColor(Color color)
        {
            name = color.IsNamedColor ? color.Name : "";
            ARGB = String.Format("{0}:{1}:{2}:{3}", color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Prefers the saved name and parses ARGB only when the name is null or empty, or when
        /// Color.FromName returns Color.Empty. In that case ARGB must hold four ':'-separated byte
        /// values, or Split, indexing or Parse throws.
        /// </summary>
        public Color ToColor()
        {
            Color ret = (name == null) ? Color.Empty : Color.FromName(name);

            if (name == null || name == "" || ret == Color.Empty)
            {
                string[] splits = ARGB.Split(new Char[] { ':' });
                byte A = byte.Parse(splits[0]);
                byte R = byte.Parse(splits[1]);
                byte G = byte.Parse(splits[2]);
                byte B = byte.Parse(splits[3]);
                ret = Color.FromArgb(A, R, G, B);
            }
            return ret;
        }

    };

    public struct XmlSolidBrush
    {
        public XmlColor ColorXml;

        public XmlSolidBrush(SolidBrush b)
        {
            ColorXml = new XmlColor(b.Color);
        }

        public SolidBrush ToSolidBrush()
        {
            return new SolidBrush(ColorXml.ToColor());
        }
    };

    public class XmlPen
    {
        public XmlColor ColorXml;
        public float Width;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the class when
        /// reading.
        /// </summary>
        public XmlPen() { }
        public XmlPen(Pen pen)
        {
            // A null pen leaves ColorXml and Width at their default values.
            if (pen == null) return;
            ColorXml = new XmlColor(pen.Color);
            Width = pen.Width;
        }

        public Pen ToPen()
        {
            return new Pen(ColorXml.ToColor(), Width);
        }
    };

    #endregion //   -- support classes --


    #region -- XmlHelper Class --

    public class XmlHelper
    {

        /// <summary>
        /// The serializer is built once per helper and reused by every call. objType is kept so
        /// that loading can create a default instance.
        /// </summary>
        public XmlHelper(Type type)
        {
            objType = type;
            xmlSerializer = new System.Xml.Serialization.XmlSerializer(type);
        }

        public XmlHelper(Type type, XmlAttributeOverrides attrOverrides)
        {
            objType = type;
            xmlSerializer = new System.Xml.Serialization.XmlSerializer(type, attrOverrides);
        }


        /// <summary>
        /// Writes through a StringWriter, so the XML declaration names UTF-16 no matter how the
        /// string is stored later.
        /// </summary>
        public string SerializeToString(object o)
        {
            StringBuilder xmlString = new StringBuilder();
            StringWriter writer = new StringWriter(xmlString);
            xmlSerializer.Serialize(writer, o);
            writer.Close();

            return writer.ToString();
        }

        /// <summary>
        /// Returns null instead of throwing when the text is not valid XML for the type.
        /// </summary>
        public object DeserializeFromString(string xml)
        {
            StringReader reader = new StringReader(xml);
            object result = null;
            try
            {
                result = xmlSerializer.Deserialize(reader);
            }
            catch { }
            reader.Close();

            return result;
        }


        /// <summary>
        /// A null object writes nothing. Otherwise the file is created or overwritten before
        /// serializing, and a serialization error is shown in a message box rather than thrown. The
        /// writer is closed in every case.
        /// </summary>
        public void SaveToFile(object o, string filename)
        {
            if (o == null)
                return;

            StreamWriter writer = new StreamWriter(filename);

            try
            {
                xmlSerializer.Serialize(writer, o);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                writer.Close();
            }
        }

        /// <summary>
        /// Unlike the file methods, SaveToWriter and LoadFromReader let exceptions propagate and
        /// leave the stream open for the caller.
        /// </summary>
        public void SaveToWriter(object o, StreamWriter writer)
        {
            xmlSerializer.Serialize(writer, o);
        }

        public object LoadFromReader(StreamReader reader)
        {
            return xmlSerializer.Deserialize(reader);
        }

        /// <summary>
        /// Returns a fresh instance from objType's parameterless constructor when the file does not
        /// exist, cannot be opened or does not deserialize, so callers get defaults instead of an
        /// exception. If the type has no such constructor, Activator throws in those cases.
        /// </summary>
        public object LoadFromFile(string filename)
        {
            object o = null;

            if (File.Exists(filename))
            {
                FileStream s = null;
                try
                {
                    s = File.Open(filename, FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    return Activator.CreateInstance(objType);
                }
                try
                {
                    o = xmlSerializer.Deserialize(s);
                }
                catch
                {
                    o = Activator.CreateInstance(objType);
                }
                finally
                {
                    s.Close();
                }
            }
            else
            {
                o = Activator.CreateInstance(objType);
            }
            return o;
        }
        #region vars
        XmlSerializer    xmlSerializer;
        Type objType;
        #endregion //vars
    }

    #endregion // XmlHelper Class
}
