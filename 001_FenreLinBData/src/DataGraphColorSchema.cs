/*
 * Hands out colors from a list in rotation: each NextColor call moves to the next entry and wraps
 * to the first after the last, and Reset restarts the rotation.
 */
using System.Collections;
using System.Drawing;

namespace FenreLin.BData
{
    public class DataGraphColorSchema
    {
        private ArrayList m_Colors = new ArrayList();
        /// <summary>
        /// Starts at -1 so the first NextColor call lands on index 0.
        /// </summary>
        private int m_ColorIndex = -1;


        public DataGraphColorSchema(Color color)
        {
            m_Colors.Add(color);
        }

        public DataGraphColorSchema(Color[] colors)
        {
            foreach (Color color in colors)
            {
                m_Colors.Add(color);
            }
        }

        public void AddColor(Color color)
        {
            m_Colors.Add(color);
        }

        public void Reset()
        {
            m_ColorIndex = -1;
        }

        public Color NextColor()
        {
            m_ColorIndex++;
            // With three colors the index runs 0, 1, 2, 0, and so on.
            m_ColorIndex %= m_Colors.Count;
            return (Color) m_Colors[m_ColorIndex];
        }

    }
}
