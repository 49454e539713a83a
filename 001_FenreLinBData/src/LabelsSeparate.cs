/*
 * Spreads channel labels evenly down the panel with no scrolling: the centre of label i sits at
 * Height / (count + 1) × (i + 1). DrawLabels paints every label, DrawOneLabel repaints one in
 * place, and ChannelIndex uses the same spacing to find the row under a point.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenreLin.BData
{
	public class LabelsSeparate:LabelsBase
	{
		#region Methods
		public LabelsSeparate(DataGraphHelper dataGraphHelper, Panel panel):base(dataGraphHelper, panel)
		{
		}

		public override int ChannelIndex(Point p)
		{
			if(m_DataGraphHelper == null)
				return -1;

			int channelsCount	= m_DataGraphHelper.Channels.Count;
			float yPos;
			for(int ii=0; ii<channelsCount; ii++)
			{
				// The hit row's height is measured from the channel's name.
				string label	= m_DataGraphHelper.Channels[ii].Channel.ChannelInfo.Name;
				float textHeight= m_Graphics.MeasureString(label, this.TextFont).Height;

				// Example: panel 300 high with two channels gives centres at 100 and 200, each row
				// then moved up by half its text height.
				yPos  = (float)m_Panel.Height / (float)(channelsCount + 1) * ((float)ii + 1);
				yPos -= (textHeight / 2.0f);
				RectangleF rf	= new RectangleF(0.0f, yPos, m_Panel.Width, textHeight);
				Rectangle r		= new Rectangle(0, (int)yPos, m_Panel.Width, (int)textHeight);
				if(r.Contains(p))
					return ii;
			}

			return -1;
		}

		public override void DrawLabels()
		{
			if(m_DataGraphHelper == null || m_Panel.Width == 0 || m_Panel.Height == 0)
				return;

			UpdateScrollingButtons();

			m_Graphics.FillRectangle(m_BackgroundBrush, 0, 0, m_Panel.Width, m_Panel.Height);

			int channelsCount	= m_DataGraphHelper.Channels.Count;
			float textHeight	= (float)TextFont.GetHeight(m_Graphics);
			for(int iCh=0; iCh<m_DataGraphHelper.Channels.Count; iCh++)
			{
				LabelState labelState = m_DataGraphHelper.Channels[iCh].ChannelInfo.Enabled ? LabelState.Enabled : LabelState.Disabled;
				if(m_DataGraphHelper.Channels[iCh].Channel.ChannelInfo.Selected)
					labelState = LabelState.Selected;

				DrawChannel(iCh, labelState);
			}
		}

		protected override void DrawOneLabel(int chIndex, LabelState labelState)
		{
			DrawChannel(chIndex, labelState);
		}

		protected override void UpdateScrollingButtons()
		{
			// This layout has no scrolling, so both buttons are hidden on every draw.
			m_DataGraphHelper.LabelsControl.ButtonUp.Visible	= false;
			m_DataGraphHelper.LabelsControl.ButtonDown.Visible	= false;
		}

		private void DrawChannel(int chIndex, LabelState labelState)
		{
			System.Collections.Generic.List<DataGraphChannel> graphChannels	= m_DataGraphHelper.Channels;
			if(chIndex < 0 || chIndex >= graphChannels.Count)
				return;

			DataGraphChannel graphChannel	= graphChannels[chIndex];
			string label		= m_DataGraphHelper.ChannelLabelAtTimeLine(chIndex);
			float textHeight	= m_Graphics.MeasureString(label, this.TextFont).Height;
			// Same spacing as ChannelIndex, with the row centred on the computed y.
			float yPos			= (float)m_Panel.Height / (float)(graphChannels.Count + 1) * (chIndex + 1);
			yPos				-= (textHeight / 2.0f);
			RectangleF rf		= new RectangleF(0.0f, yPos, m_Panel.Width, textHeight);

			Brush bgBrush	= m_BackgroundBrush;
			Brush textBrush	= m_TextBrush;
			Font font		= TextFont;

			// Selected and Disabled replace both brushes; Highlighted replaces only the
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

			// Text starts 2.5 pixels in, and no colour line is drawn in this layout.
			float x = c_labelChannelLineLength / 2.0f;
			m_Graphics.DrawString(label, font, textBrush, x, yPos);
		}
		#endregion
	}
}
