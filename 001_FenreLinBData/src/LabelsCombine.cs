/*
 * Lays out channel labels as rows stacked from the top of the panel, each as tall as its measured
 * label, so a multi-line label takes more room. m_StartingYPos, zero or negative, shifts all rows
 * up to scroll; ScrollUp and ScrollDown move it by one text line, and UpdateScrollingButtons, run
 * at the start of every DrawLabels, clamps it and sets the scroll buttons. ChannelIndex,
 * DrawOneLabel and GetTextHeight each re-sum the measured heights in channel order, so they agree
 * with where DrawLabels placed the rows.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenreLin.BData
{
	public class LabelsCombine:LabelsBase
	{
		#region Variables
		/// <summary>
		/// Y of the first row; 0 at the top and negative when scrolled down.
		/// </summary>
		private float		m_StartingYPos;
		#endregion

		#region Properties
		/// <summary>
		/// Height of one line of text, used as the scroll step and to centre the colour line.
		/// </summary>
		private float OneTextLineHeight		{ get { return m_Graphics.MeasureString("W", TextFont).Height; } }
		#endregion

		#region Methods
		public LabelsCombine(DataGraphHelper dataGraphHelper, Panel panel):base(dataGraphHelper, panel)
		{
		}

		public override int ChannelIndex(Point p)
		{
			if(m_DataGraphHelper == null)
				return -1;
			if(m_Graphics == null)
				return -1;
			if(m_Panel.Width==0 || m_Panel.Height==0)
				return -1;

			float yPos		= this.m_StartingYPos;
			float height	= this.OneTextLineHeight;

			for(int ch=0; ch<m_DataGraphHelper.Channels.Count; ch++)
			{
				string chLabel	= m_DataGraphHelper.ChannelLabelAtTimeLine(ch) ?? m_DataGraphHelper.Channels[ch].Channel.ChannelInfo.Name;
				float textHeight= m_Graphics.MeasureString(chLabel, TextFont).Height;
				// Row bounds are truncated to whole pixels for the hit test.
				Rectangle r		= new Rectangle(0, (int)yPos, m_Panel.Width, (int)textHeight);
				if(r.Contains(p))
					return ch;

				yPos += textHeight;
			}

			return -1;
		}

		public override void ScrollUp()
		{
			// Already at the top; otherwise move one line up, clamped at 0.
			if(m_StartingYPos == 0.0f)
				return;

			m_StartingYPos += OneTextLineHeight;
			if(m_StartingYPos > 0.0f)
				m_StartingYPos = 0.0f;

			m_Panel.Invalidate();
		}

		public override void ScrollDown()
		{
			// The rows end at m_StartingYPos plus their total height; once that end is inside the
			// panel there is nothing more below.
			if(m_StartingYPos + this.GetTextHeight() < m_Panel.Height)
				return;		// no area enough to scroll down

			m_StartingYPos -= OneTextLineHeight;

			m_Panel.Invalidate();
		}

		public override void DrawLabels()
		{
			if(m_DataGraphHelper == null || m_Panel.Width == 0 || m_Panel.Height == 0)
				return;

			// Runs first so the offset is clamped before any row is placed.
			UpdateScrollingButtons();

			m_Graphics.FillRectangle(m_BackgroundBrush, 0, 0, m_Panel.Width, m_Panel.Height);

			int channelsCount	= m_DataGraphHelper.Channels.Count;
			float yPos			= this.m_StartingYPos;

			for(int ch=0; ch<channelsCount; ch++)
			{
				LabelState labelState = m_DataGraphHelper.Channels[ch].ChannelInfo.Enabled ? LabelState.Enabled : LabelState.Disabled;
				if(m_DataGraphHelper.Channels[ch].Channel.ChannelInfo.Selected)
					labelState = LabelState.Selected;

				DrawChannel(ch, labelState, yPos);
				string label	= m_DataGraphHelper.ChannelLabelAtTimeLine(ch);
				// A null label falls back to the channel name, here as in DrawChannel, ChannelIndex,
				// DrawOneLabel and GetTextHeight, so rows are placed alike.
				if(label == null)
					label = m_DataGraphHelper.Channels[ch].Channel.ChannelInfo.Name;
				float textHeight= m_Graphics.MeasureString(label, TextFont).Height;
				
				yPos += textHeight;
			}	
		}

		protected override void DrawOneLabel(int chIndex, LabelState labelState)
		{
			if(chIndex < 0)
				return;

			float height	= this.OneTextLineHeight;
			float yPos		= this.m_StartingYPos;
			// The row's y is the scroll offset plus the heights of all rows before it.
			for(int i=0; i<chIndex; i++)
			{
				string chLabel	= this.m_DataGraphHelper.ChannelLabelAtTimeLine(i) ?? this.m_DataGraphHelper.Channels[i].Channel.ChannelInfo.Name;
				float textHeight= m_Graphics.MeasureString(chLabel, TextFont).Height;
				yPos += textHeight;
			}

			DrawChannel(chIndex, labelState, yPos);
		}

		private void DrawChannel(int chIndex, LabelState labelState, float yPos)
		{
			if(chIndex < 0 || chIndex >= m_DataGraphHelper.Channels.Count)
				return;

			DataGraphChannel	graphChannel	= m_DataGraphHelper.Channels[chIndex];
			string label						= m_DataGraphHelper.ChannelLabelAtTimeLine(chIndex) ?? graphChannel.Channel.ChannelInfo.Name;
			float textHeight					= m_Graphics.MeasureString(label, TextFont).Height;
			float labelHeight					= this.OneTextLineHeight;
			RectangleF rf						= new RectangleF(0.0f, yPos, m_Panel.Width, textHeight);

			Brush bgBrush	= m_BackgroundBrush;
			Brush textBrush	= m_TextBrush;
			Font font		= TextFont;

			// Disabled and Selected replace both colours; Highlighted replaces only the
			// background.
			switch(labelState)
			{
				case LabelState.Highlighted:
					bgBrush	= Brushes.LightCyan;
					break;
				case LabelState.Disabled:
					bgBrush		= Brushes.LightGray;
					textBrush	= Brushes.Gray;
					break;
				case LabelState.Selected:
					bgBrush		= Brushes.DarkBlue;
					textBrush	= Brushes.White;
					break;
			}
			m_Graphics.FillRectangle(bgBrush, rf);

			Color color		= graphChannel.ChannelInfo.Color;
			float x1		= 2;
			float x2		= x1 + c_labelChannelLineLength;
			// The line is centred on the first text line, even when the label is taller.
			float y			= yPos + labelHeight / 2;
			using(Pen pen = new Pen(color, 2))
				m_Graphics.DrawLine(pen, x1, y, x2, y);

			// The colour line runs from x = 2 to x = 7, and the text starts 2 pixels after it.
			m_Graphics.DrawString(label, font, textBrush, x2+2, yPos);
		}

		public override void MouseUp(MouseEventArgs e)
		{
		}

		protected override float GetTextHeight()
		{
			// Total height of all rows; 0 when there is nothing to measure against.
			lock(this)
			{
				if(m_DataGraphHelper == null)
					return 0.0f;

				if(m_Graphics == null)
					return 0.0f;

				if(m_Panel.Width==0 || m_Panel.Height==0)
					return 0.0f;

				float textHeight		= 0.0f;
				for(int ch=0; ch<m_DataGraphHelper.Channels.Count; ch++)
				{
					string chLabel		= m_DataGraphHelper.ChannelLabelAtTimeLine(ch) ?? m_DataGraphHelper.Channels[ch].Channel.ChannelInfo.Name;
					textHeight			+= m_Graphics.MeasureString(chLabel, TextFont).Height;
				}

				return textHeight;
			}
		}

		protected override void UpdateScrollingButtons()
		{
			float textHeight					= this.GetTextHeight();

			if(textHeight > m_Panel.Height)
			{
				// Keeps the last row at the bottom edge. Example: panel 100 high, rows 160, offset
				// -80 becomes 100 - 160 = -60.
				if(textHeight + m_StartingYPos < m_Panel.Height) // do not leave empty area at the bottom
				{
					m_StartingYPos				= m_Panel.Height - textHeight;
					if(m_StartingYPos > 0.0f)
						m_StartingYPos			= 0.0f;
				}
				m_DataGraphHelper.LabelsControl.ButtonUp.Visible	= true;
				m_DataGraphHelper.LabelsControl.ButtonDown.Visible	= true;
				// Up is enabled while scrolled away from the top, Down while rows still extend
				// below the panel.
				m_DataGraphHelper.LabelsControl.ButtonUp.Enabled	= m_StartingYPos != 0.0f;
				m_DataGraphHelper.LabelsControl.ButtonDown.Enabled	= !(m_StartingYPos + this.GetTextHeight() < m_Panel.Height);
			}
			else
			{
				// When everything fits, the offset returns to the top and both buttons are hidden.
				m_StartingYPos						= 0.0f;
				m_DataGraphHelper.LabelsControl.ButtonUp.Visible	= false;
				m_DataGraphHelper.LabelsControl.ButtonDown.Visible	= false;
			}
		}
		#endregion
	}
}
