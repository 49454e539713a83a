/*
 * Base for a panel that shows one label per graph channel and lets the mouse select channels and
 * show or hide them. Subclasses supply the layout through ChannelIndex, DrawLabels and
 * DrawOneLabel, while this class wires the panel's events to them, tracks the mouse, and edits two
 * flags per channel: Selected on the underlying channel's info and Enabled on the graph's own
 * channel info. Changes to Enabled are followed by InvokeDrawData to redraw the graph, while
 * selection changes only redraw a label or invalidate the panel. All drawing uses a Graphics
 * created from the panel, which OnResize recreates.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace FenreLin.BData
{
	public abstract class LabelsBase
	{
		#region Constants

		/// <summary>
		/// Length in pixels of the colour line drawn in front of a label.
		/// </summary>
		protected const int	c_labelChannelLineLength	= 5;

		#endregion

		#region Variables

		protected Panel						m_Panel;
		protected DataGraphHelper			m_DataGraphHelper;
		/// <summary>
		/// Created from the panel rather than taken from paint events; it is replaced on each
		/// resize to a positive size.
		/// </summary>
		protected Graphics					m_Graphics;
		protected Brush						m_BackgroundBrush = null;
		protected Brush						m_TextBrush = null;
		/// <summary>
		/// Starts null and must be set before labels are measured or drawn, since MeasureString and
		/// DrawString need a font.
		/// </summary>
		protected Font						m_TextFont = null;
		protected Cursor					m_Cursor = Cursors.Default;
		/// <summary>
		/// Channel last hovered with no button pressed, or -1; moving within the same row does not
		/// reset the tooltip.
		/// </summary>
		protected int						m_ChannelIndexUnderMouse = -1;
		/// <summary>
		/// Row reached so far in a left-button drag.
		/// </summary>
		protected int						m_PrevChannelIndex = -1;
		/// <summary>
		/// Labels last seen by UpdateLabelsIfNeeded, one per channel.
		/// </summary>
		protected string[]					m_CurrentChannelLabels = null;
		/// <summary>
		/// Point of the last press; the show and hide commands below use it to pick their channel.
		/// </summary>
		private   Point						m_MouseDownPoint;
		/// <summary>
		/// Selection state the press produced, which a drag copies to every row it crosses.
		/// </summary>
		protected bool						m_MouseDownChannelSelection = false;

		#endregion

		#region Properties

		internal Point						MouseDownPoint
		{
			get	{ return m_MouseDownPoint; }
			set	{ m_MouseDownPoint = value; }
		}
		public Brush BackgroundBrush
		{
			get { return this.m_BackgroundBrush; }
			set { this.m_BackgroundBrush = value; }
		}
		public Color BackColor
		{
			// Both colour getters assume the brush is a SolidBrush; any other brush type makes the
			// cast throw.
			get { return ((SolidBrush)this.m_BackgroundBrush).Color; }
			set
			{
				// Setting a colour creates a brush only when none is held, otherwise it recolours
				// the existing one.
				if (this.m_BackgroundBrush == null)
					this.m_BackgroundBrush = new SolidBrush(value);
				else
					((SolidBrush)this.m_BackgroundBrush).Color = value;
			}
		}
		public Brush TextBrush
		{
			get { return this.m_TextBrush; }
			set { this.m_TextBrush = value; }
		}
		public Color TextColor
		{
			get { return ((SolidBrush)this.m_TextBrush).Color; }
			set
			{
				if (this.m_TextBrush == null)
					this.m_TextBrush = new SolidBrush(value);
				else
					((SolidBrush)this.m_TextBrush).Color = value;
			}
		}
		public Font TextFont
		{
			get { return this.m_TextFont; }
			set { this.m_TextFont = value; }
		}

		#endregion

		#region Enums

		protected enum LabelState
		{
			Enabled		= 0,
			Disabled	= 1,
			Selected	= 2,
			Highlighted	= 3,
		}

		#endregion

		#region Methods

		public LabelsBase(DataGraphHelper dataGraphHelper, Panel panel)
		{
			m_DataGraphHelper = dataGraphHelper;
			m_Panel = panel;
			m_Graphics = m_Panel.CreateGraphics();
			m_BackgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Control));
			m_TextBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Black));
		}

		public virtual void DrawLabels()
		{
		}

		public virtual int ChannelIndex(Point p)
		{
			return -1;
		}

		public virtual void ScrollUp()
		{
		}

		public virtual void ScrollDown()
		{
		}

		protected abstract void DrawOneLabel(int chIndex, LabelState labelState);

		public virtual void MouseDown(MouseEventArgs e)
		{
			m_MouseDownPoint = e.Location;
			if(e.Button == MouseButtons.Left)
			{
				Int32 ch = ChannelIndex(new Point(e.X, e.Y));
				// A press outside every row changes nothing more.
				if(ch<0 || ch>=m_DataGraphHelper.Channels.Count)
					return;

				// Toggle first, then record the resulting state so the drag applies that same
				// state.
				ToggleChannelSelection(ch);
				m_PrevChannelIndex = ch;
				m_MouseDownChannelSelection = m_DataGraphHelper.Channels[ch].Channel.ChannelInfo.Selected;
			}
		}

		public virtual void MouseMove(MouseEventArgs e)
		{
			Int32 ch = ChannelIndex(new Point(e.X, e.Y));
			// Positions outside every row return here, so hover state stays until MouseLeave.
			if(ch<0 || ch>=m_DataGraphHelper.Channels.Count)
				return;

			switch(e.Button)
			{
				case MouseButtons.None:
					if(ch != m_ChannelIndexUnderMouse)
					{
						m_ChannelIndexUnderMouse = ch;
						if(m_ChannelIndexUnderMouse != -1)
							this.LabelsToolTip = m_DataGraphHelper.ChannelLabelAtTimeLine(m_ChannelIndexUnderMouse);
					}
					break;

				// Every row between the previous and current index is set, so fast moves that skip
				// rows still reach them. Example: a press on row 2 selects it; moving to row 5
				// sets rows 3, 4 and 5 the same way; moving back to row 3 sets rows 4 and 3 again
				// and leaves row 5 as it is.
				case MouseButtons.Left:
					if(ch > m_PrevChannelIndex)
					{
						for(Int32 i=m_PrevChannelIndex+1; i<=ch; i++)
							MakeChannelSelection(i, m_MouseDownChannelSelection);
						m_PrevChannelIndex = ch;
					}
					else if(ch < m_PrevChannelIndex)
					{
						for(Int32 i=m_PrevChannelIndex-1; i>=ch; i--)
							MakeChannelSelection(i, m_MouseDownChannelSelection);
						m_PrevChannelIndex = ch;
					}
					break;
			}
		}

		public virtual void MouseUp(MouseEventArgs e)
		{
		}

		public virtual void MouseLeave(EventArgs e)
		{
			m_ChannelIndexUnderMouse = -1;
		}

		protected virtual float GetTextHeight()
		{
			return 0.0f;
		}

		protected virtual void UpdateScrollingButtons()
		{
		}

		protected string LabelsToolTip
		{
			set
			{
				// The tip is switched off while its text is replaced, then switched on again.
				m_DataGraphHelper.ToolTip.Active = false;
				m_DataGraphHelper.ToolTip.SetToolTip(m_Panel, value);
				m_DataGraphHelper.ToolTip.Active = true;
			}
		}

		protected void MakeChannelSelection(int chIndex, bool selection)
		{
			// if index is not valid
			if(chIndex<0 || chIndex>=m_DataGraphHelper.Channels.Count)
				return;

			DataChannelInfo channelInfo			= m_DataGraphHelper.Channels[chIndex].Channel.ChannelInfo;
			DataGraphChannelInfo graphInfo		= m_DataGraphHelper.Channels[chIndex].ChannelInfo;
			channelInfo.Selected				= selection;
			// The drawn state puts Selected ahead of Enabled or Disabled.
			this.DrawOneLabel(chIndex, channelInfo.Selected ? LabelState.Selected : (graphInfo.Enabled ? LabelState.Enabled : LabelState.Disabled));
		}

		protected void ToggleChannelSelection(int chIndex)
		{
			// if index is not valid
			if(chIndex<0 || chIndex>=m_DataGraphHelper.Channels.Count)
				return;

			DataChannelInfo channelInfo			= m_DataGraphHelper.Channels[chIndex].Channel.ChannelInfo;
			DataGraphChannelInfo graphInfo		= m_DataGraphHelper.Channels[chIndex].ChannelInfo;
			channelInfo.Selected				= !channelInfo.Selected;
			this.DrawOneLabel(chIndex, channelInfo.Selected ? LabelState.Selected : (graphInfo.Enabled ? LabelState.Enabled : LabelState.Disabled));
		}

		internal void ToggleChannelUnderMouse()
		{
			// Uses the point of the last press, not the current pointer; -1 means that press was
			// not on a row.
			Int32 ch = ChannelIndex(m_MouseDownPoint);
			if(ch == -1)
				return;

			DataGraphChannel graphChannel = m_DataGraphHelper.Channels[ch];
			graphChannel.ChannelInfo.Enabled			= !graphChannel.ChannelInfo.Enabled;
			m_DataGraphHelper.InvokeDrawData();
		}

		internal void ShowOnlyChannelUnderMouse()
		{
			Int32 ch = ChannelIndex(m_MouseDownPoint);
			if(ch == -1)
				return;

			// Disables every channel, then enables only the pressed one.
			foreach(DataGraphChannel c in m_DataGraphHelper.Channels)
				c.ChannelInfo.Enabled	= false;

			m_DataGraphHelper.Channels[ch].ChannelInfo.Enabled = true;
			m_DataGraphHelper.InvokeDrawData();
		}

		internal void ShowAllChannels()
		{
			foreach(DataGraphChannel c in m_DataGraphHelper.Channels)
				c.ChannelInfo.Enabled = true;

			m_DataGraphHelper.InvokeDrawData();
		}

		internal void SelectAllChannels(bool sel)
		{
			foreach(DataGraphChannel c in m_DataGraphHelper.Channels)
				c.Channel.ChannelInfo.Selected = sel;

			// Only selection changes here, so the labels are repainted and the graph is not
			// redrawn.
			m_Panel.Invalidate();
		}

		internal void HideSelected()
		{
			foreach(DataGraphChannel channel in m_DataGraphHelper.Channels)
			{
				if(channel.Channel.ChannelInfo.Selected)
				{
					// Selected channels are hidden and deselected; the others keep their state.
					channel.ChannelInfo.Enabled = false;
					channel.Channel.ChannelInfo.Selected = false;
				}
			}
			m_DataGraphHelper.InvokeDrawData();
		}

		internal void ShowSelected()
		{
			foreach(DataGraphChannel channel in m_DataGraphHelper.Channels)
			{
				if(channel.Channel.ChannelInfo.Selected)
				{
					// Selected channels are shown and deselected; the others keep their
					// visibility.
					channel.ChannelInfo.Enabled = true;
					channel.Channel.ChannelInfo.Selected = false;
				}
			}
			m_DataGraphHelper.InvokeDrawData();
		}

		internal void HideSelectedOnly()
		{
			foreach(DataGraphChannel channel in m_DataGraphHelper.Channels)
			{
				// Every channel's visibility is set to the opposite of its selection, then all
				// selections are cleared.
				channel.ChannelInfo.Enabled = !channel.Channel.ChannelInfo.Selected;
				channel.Channel.ChannelInfo.Selected = false;
			}
			m_DataGraphHelper.InvokeDrawData();
		}

		internal void ShowSelectedOnly()
		{
			foreach(DataGraphChannel channel in m_DataGraphHelper.Channels)
			{
				// Only selected channels stay visible; all selections are then cleared.
				channel.ChannelInfo.Enabled = channel.Channel.ChannelInfo.Selected;
				channel.Channel.ChannelInfo.Selected = false;
			}
			m_DataGraphHelper.InvokeDrawData();
		}

		// handlers

		public void OnResize(Object sender, EventArgs e)
		{
			Size size = m_Panel.Size;
			// Zero or negative sizes, as when minimised, keep the old Graphics.
			if(size.Width <= 0 || m_Panel.Size.Height <= 0)
				return;

			// The old Graphics is disposed before one is created for the new size.
			if(m_Graphics != null)
				m_Graphics.Dispose();
			m_Graphics = m_Panel.CreateGraphics();

			m_Panel.Invalidate();
		}

		public void OnPaint(Object sender, PaintEventArgs e)
		{
			DrawLabels();
		}

		public void OnMouseDown(Object sender, MouseEventArgs e)
		{
			MouseDown(e);
		}

		public void OnMouseMove(Object sender, MouseEventArgs e)
		{
			MouseMove(e);
		}

		public void OnMouseUp(Object sender, MouseEventArgs e)
		{	
			MouseUp(e);
		}

		public void OnMouseLeave(Object sender, EventArgs e)
		{
			MouseLeave(e);
		}

		public void OnScrollUp(Object sender, EventArgs e)
		{
			ScrollUp();
		}

		public void OnScrollDown(Object sender, EventArgs e)
		{
			ScrollDown();
		}


		// invokes
		public void InvokeDrawLabels()
		{
			// From another thread the draw is marshalled to the panel's thread with Invoke; an
			// exception there is shown in a message box instead of propagating.
			if(m_Panel.InvokeRequired)
			{
			    try
				{
					m_Panel.Invoke(new DrawDataDelegate(this.DrawLabels));
				}
			    catch(Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
			else
			{
				DrawLabels();
			}
		}

		public int GetMaxWidthInPixels()
		{
			int w = 0;
			for(int ch=0; ch<m_DataGraphHelper.Channels.Count; ch++)
			{
				// Widest current label, truncated to whole pixels, plus 9 pixels of padding; a
				// widest label of 62.7 gives 71.
				float cw = m_Graphics.MeasureString(m_DataGraphHelper.ChannelLabelAtTimeLine(ch), m_TextFont).Width;
				if(cw > w)
					w = (int)cw;
			}
			w += 9;

			return w;
		}

		public void AdjustWidth(int widthLimit)
		{
			int wm = GetMaxWidthInPixels();
			// A positive limit caps the width; zero or negative means no limit.
			if(widthLimit > 0 && wm > widthLimit)
				wm = widthLimit;

			// The helper is told only when the width would differ from the panel's.
			if(wm != m_Panel.Width)
				m_DataGraphHelper.CurrentLabelsWidth = wm;
		}

		internal bool UpdateLabelsIfNeeded(DateTime dateTime)
		{
			// Sized on the first call; all entries start null, so any non-null label counts as a
			// change then.
			if(this.m_CurrentChannelLabels == null)
				m_CurrentChannelLabels = new string[m_DataGraphHelper.Channels.Count];

			bool labelsChanged = false;
			for(int i=0; i<m_DataGraphHelper.Channels.Count; i++)
			{
				string str = m_DataGraphHelper.ChannelLabelAtTimeLine(i);
				// Every label is stored even after a change is found, so the cache matches all
				// current labels.
				if(m_CurrentChannelLabels[i] != str)
					labelsChanged = true;
				m_CurrentChannelLabels[i] = str;
			}

			if(labelsChanged)
			{
				m_Panel.Invalidate();
				// The panel is invalidated, and true returned, only when some label changed.
				return true;
			}

			return false;
		}

		#endregion
	}
}
