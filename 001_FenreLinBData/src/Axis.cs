/*
 * Holds the display settings that graph axes share: grid on/off, dashing and colour, tick lengths,
 * tick counts and step, and where ticks and text are aligned. It also works out a readable tick
 * spacing for a value range. SetupAxis and DrawAxis are empty here, for derived axes to override.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
	public class Axis : GraphRegion
	{
		protected bool m_ShowGrid = true;
		protected bool m_ShowGridDashed = true;

		protected Color m_GridColor;
		public Color GridColor
		{
			get { return m_GridColor; }
			set { m_GridColor = value; }
		}

		/// <summary>
		/// Pixel lengths that AxisY adds to the axis line's x to place the ends of big and small
		/// ticks.
		/// </summary>
		protected int m_BigTickSize = 4;
		protected int m_SmallTickSize = 2;

		protected int m_NumberOfSmallTicks;
		protected double m_BigTickStep;
		protected int m_NumberOfBigTicks;

		protected ElementsAlignment m_TicksAlignment;
		protected ElementsAlignment m_TextAlignment;

		protected int m_MaxAfterPointPos;

		public Axis(DataGraphHelper dataGraphHelper) : base(dataGraphHelper)
		{
		}

		public int LengthInPixels
		{
			get { return Size.Width; }
		}

		public bool ShowGrid
		{
			get { return m_ShowGrid; }
			set { m_ShowGrid = value; }
		}

		public bool ShowGridDashed
		{
			get { return m_ShowGridDashed; }
			set { m_ShowGridDashed = value; }
		}

		public ElementsAlignment TicksAlignment
		{
			get { return m_TicksAlignment; }
			set { m_TicksAlignment = value; }
		}			
		
		public ElementsAlignment TextAlignment
		{
			get { return m_TextAlignment; }
			set { m_TextAlignment = value; }
		}
		

		public virtual void SetupAxis()
		{ 
		}


		public virtual void DrawAxis(Rectangle dataRect)
		{ 
		}


		/// <summary>
		/// Scales the absolute range by powers of ten into [1.2, 12). It then picks a big step of
		/// 0.5, 1 or 2 times that power, with 4, 4 or 1 small ticks between. E.g. 37 becomes 3.7
		/// with factor 10, giving a step of 10 and 4 small ticks; 0.25 becomes 2.5 with factor 0.1,
		/// giving 0.05 and 4. A zero range gives step 0.01 and no small ticks.
		/// </summary>
		protected void GetNiceTicks(double range, ref double tickStep, ref int nSmallTicks)
		{
			double step;
			double tmpStep; /* We have to use tmpStep not to change tickStep
							 * if range == 0. */
			int nTicks = nSmallTicks;
			
			if (range == 0.0)
			{/* Axis contains just one point. Hhave to give tickStep some value. */
				tickStep = 0.01;
				nSmallTicks = 0;
				return;
			}
			
			if (range < 0.0) range = -range;

			tmpStep = 1.0;
			while (range < 1.2)
			{
				range *= 10.0;
				tmpStep /= 10.0;
			}
			while (range >= 12.0)
			{
				range /= 10.0;
				tmpStep *= 10.0;
			}
			if (range <= 3.0)
			{
				step = 0.5;
				nTicks = 4;
			}
			else if (range <= 6.0)
			{
				step = 1.0;
				nTicks = 4;
			}
			else
			{
				step = 2.0;
				nTicks = 1;
			}

			step *= tmpStep;
			tickStep = step;
			nSmallTicks = nTicks;
		}
	}
}
