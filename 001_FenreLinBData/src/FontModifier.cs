/*
 * Keeps a table of size names and point sizes, parsed from a '|'-separated list, and uses it both
 * to resize fonts and to give a name to a font's size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FenreLin.BData
{
    public class FontModifier
    {
        Dictionary<string, float> m_FontSizes = new Dictionary<string, float>();

        public FontModifier()
        {
            construct("Small|8.25|Smaller|10.25|Medium|12.25|Larger|16.25|Large|20.25|Colosal|24.25");
        }
        public FontModifier(string sizeNames)
        {
            construct(sizeNames);
        }
        /// <summary>
        /// sizeNames alternates names and sizes separated by '|', e.g. "Small|8.25|Medium|12.25".
        /// An odd token count throws IndexOutOfRangeException and a repeated name throws
        /// ArgumentException. Sizes parse in the invariant culture, with a '.' decimal point.
        /// </summary>
        void construct(string sizeNames)
        {
            string[] names = sizeNames.Split('|');

            for (int i = 0; i < names.Length; i += 2)
            {
                string sizeName = names[i];
                string fontSizeString = names[i + 1];
                float fontSize = Single.Parse(fontSizeString, System.Globalization.CultureInfo.InvariantCulture);
                m_FontSizes.Add(sizeName, fontSize);
            }
        }

        /// <summary>
        /// An unknown name returns the very same font object. A known name gives a new font with
        /// the table size, keeping the original family, style and unit.
        /// </summary>
        public Font ChangeFontSize(System.Drawing.Font font, string sizeName)
        {
            if (!m_FontSizes.ContainsKey(sizeName))
                return font;

            float newSize = m_FontSizes[sizeName];
            return new Font(font.FontFamily, newSize, font.Style, font.Unit);
        }

        /// <summary>
        /// Needs an exact float match: with the default table, a 12.25 font gives "Medium" and a
        /// 12.0 font gives "Unknown". If two names share a size, the first one met while
        /// enumerating the table wins.
        /// </summary>
        public string GetFontSizeName(Font font)
        {
            float size = font.Size;
            if (!m_FontSizes.ContainsValue(size))
                return "Unknown";

            foreach (KeyValuePair<string, float> pair in m_FontSizes)
            {
                if (pair.Value == size)
                    return pair.Key;
            }
 
            return "Unknown";
        }
    }
}
