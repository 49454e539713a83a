/*
 * Vertical axis that defaults ticks and text to right alignment and turns that pair of alignments
 * into x positions for the axis line, the tick ends and the text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
	public class AxisY : Axis
	{
		public AxisY(DataGraphHelper dataGraphHelper)
			: base(dataGraphHelper)
		{
			m_TicksAlignment = ElementsAlignment.Right;
			m_TextAlignment = ElementsAlignment.Right;
		}

		public virtual void SetupWidthInPixels()
		{
		}

		protected int m_textX;
		protected int m_bigTicksX;
		protected int m_smallTicksX;
		protected int m_axisX;

		/// <summary>
		/// Reads Rectangle, so the bounds must be set first; the last branch also takes any pair
		/// not matched above. E.g. right/right with Left 10 and Right 60 puts the line at 10, big
		/// ticks out to 14, small ticks to 12 and text at 60.
		/// </summary>
		protected void SetupAxisYElements()
		{
			if (m_TicksAlignment == ElementsAlignment.Left && m_TextAlignment == ElementsAlignment.Left)
			{
				m_axisX = Rectangle.Right;
				m_bigTicksX = m_axisX;
				m_smallTicksX = m_axisX;
				m_textX = m_axisX - m_BigTickSize;
			}
			else if (m_TicksAlignment == ElementsAlignment.Right && m_TextAlignment == ElementsAlignment.Left)
			{
				m_axisX = Rectangle.Right;
				m_bigTicksX = m_axisX + m_BigTickSize;
				m_smallTicksX = m_axisX + m_SmallTickSize;
				m_textX = m_axisX;
			}
			else if (m_TicksAlignment == ElementsAlignment.Left && m_TextAlignment == ElementsAlignment.Right)
			{
				m_axisX = Rectangle.Left;
				m_bigTicksX = m_axisX;
				m_smallTicksX = m_axisX;
				m_textX = Rectangle.Right;
			}
			else
			{
				m_axisX = Rectangle.Left;
				m_bigTicksX = m_axisX + m_BigTickSize;
				m_smallTicksX = m_axisX + m_SmallTickSize;
				m_textX = Rectangle.Right;
			}
		}
	}
}
