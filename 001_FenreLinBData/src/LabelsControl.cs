/*
 * Hosts two channel-label renderers in a scrolling panel, one for the separate-channels view and
 * one for the combined view, and routes paint, mouse and scroll-button events to whichever matches
 * m_DataGraphHelper.ViewMode. Settings that must survive a mode switch, such as back color, font,
 * text color, size, width and time updates, go to both renderers. A context menu, configured each
 * time it opens from the channel under the mouse and the channels' enabled and selected flags,
 * forwards its commands to the active renderer through Labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace FenreLin.BData
{
	public partial class LabelsControl : ScrollingContainer
	{
		/// <summary>
		/// May be null after the parameterless constructor; the paint handler returns early in that
		/// case.
		/// </summary>
		private DataGraphHelper m_DataGraphHelper;
		private LabelsSeparate m_LabelsSeparate;
		private LabelsCombine m_LabelsCombine;

		//--------------------
		// Properties

		public LabelsSeparate LabelsSeparate
		{
			get { return m_LabelsSeparate; }
			set { m_LabelsSeparate = value; }
		}

		public LabelsCombine LabelsCombine
		{
			get { return m_LabelsCombine; }
			set { m_LabelsCombine = value; }
		}

		public LabelsBase Labels
		{
			get
			{
				// Any ViewMode other than SeparateChannels selects the combined renderer.
				return m_DataGraphHelper.ViewMode == GraphViewMode.SeparateChannels ? (LabelsBase)m_LabelsSeparate : m_LabelsCombine;
			}
		}

		//--------------------
		// BackColor


		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				// Both renderers get the color so the inactive one already matches when the view
				// mode changes.
				base.BackColor = value;
				m_LabelsSeparate.BackColor = value;
				m_LabelsCombine.BackColor = value;
			}
		}

		//--------------------
		// TextFont()

		public Font TextFont
		{
			get
			{
				// Reads from the active renderer but writes both, so the two stay equal.
				return Labels.TextFont;
			}
			set
			{
				m_LabelsSeparate.TextFont = value;
				m_LabelsCombine.TextFont = value;
			}
		}

		//--------------------
		// TextColor()

		public Color TextColor
		{
			get
			{
				return Labels.TextColor;
			}
			set
			{
				m_LabelsSeparate.TextColor = value;
				m_LabelsCombine.TextColor = value;
			}
		}

		//--------------------
		// Constructors, Destructor

		public LabelsControl() : base()
		{
			construct(null);
		}

		public LabelsControl(DataGraphHelper dataGraphHelper)
		{
			construct(dataGraphHelper);
		}

		private void construct(DataGraphHelper dataGraphHelper)
		{
			// InitializeComponent builds the context menu; the helper is stored before the
			// renderers are created because each receives it, together with the shared
			// PanelContainer.
			InitializeComponent();
			m_DataGraphHelper = dataGraphHelper;
			m_LabelsSeparate = new LabelsSeparate(m_DataGraphHelper, PanelContainer);
			m_LabelsCombine = new LabelsCombine(m_DataGraphHelper, PanelContainer);

			// These events come from the container's inner panel and buttons; the handlers below
			// dispatch them by view mode.
			OnPanelPaint += new PaintEventHandler(LabelsControl_OnPanelPaint);
			OnPanelResize += new EventHandler(LabelsControl_OnPanelResize);
			OnPanelMouseDown += new MouseEventHandler(LabelsControl_OnPanelMouseDown);
			OnPanelMouseMove += new MouseEventHandler(LabelsControl_OnPanelMouseMove);
			OnPanelMouseUp += new MouseEventHandler(LabelsControl_OnPanelMouseUp);
			OnPanelMouseLeave += new EventHandler(LabelsControl_OnPanelMouseLeave);

			OnButtonDown += new EventHandler(LabelsControl_OnButtonDown);
			OnButtonUp += new EventHandler(LabelsControl_OnButtonUp);
		}

		//--------------------
		// OnPanelPaint()


		private void LabelsControl_OnPanelPaint(object sender, PaintEventArgs e)
		{
			if (m_DataGraphHelper == null) return;

			// A ViewMode matching neither case draws no labels.
			switch (m_DataGraphHelper.ViewMode)
			{
				case GraphViewMode.SeparateChannels:
				{
					m_LabelsSeparate.InvokeDrawLabels();
					break;
				}

				case GraphViewMode.CombineChannels:
				{
					m_LabelsCombine.InvokeDrawLabels();
					break;
				}
			}
      }

		//--------------------
		// OnPanelResize()


		private void LabelsControl_OnPanelResize(object sender, EventArgs e)
		{
			// Resize goes to both renderers whatever the mode, so the hidden one has the right
			// size when it becomes active.
			m_LabelsSeparate.OnResize(sender, e);
			m_LabelsCombine.OnResize(sender, e);
		}

		//--------------------
		// OnPanelMouseDown()


		private void LabelsControl_OnPanelMouseDown(object sender, MouseEventArgs e)
		{
			switch (m_DataGraphHelper.ViewMode)
			{
				case GraphViewMode.SeparateChannels:
				{
					m_LabelsSeparate.OnMouseDown(sender, e);
					break;
				}

				case GraphViewMode.CombineChannels:
				{
					m_LabelsCombine.OnMouseDown(sender, e);
					break;
				}
			}
		}


		//--------------------
		// OnPanelMouseMove()


		private void LabelsControl_OnPanelMouseMove(object sender, MouseEventArgs e)
		{
			switch (m_DataGraphHelper.ViewMode)
			{
				case GraphViewMode.SeparateChannels:
				{
					m_LabelsSeparate.OnMouseMove(sender, e);
					break;
				}

				case GraphViewMode.CombineChannels:
				{
					m_LabelsCombine.OnMouseMove(sender, e);
					break;
				}
			}
		}

		//--------------------
		// OnPanelMouseUp()


		private void LabelsControl_OnPanelMouseUp(object sender, MouseEventArgs e)
		{
			switch (m_DataGraphHelper.ViewMode)
			{
				case GraphViewMode.SeparateChannels:
				{
					m_LabelsSeparate.OnMouseUp(sender, e);
					break;
				}

				case GraphViewMode.CombineChannels:
				{
					m_LabelsCombine.OnMouseUp(sender, e);
					break;
				}
			}
		}

		//--------------------
		// OnPanelMouseLeave()


		private void LabelsControl_OnPanelMouseLeave(object sender, EventArgs e)
		{
			switch (m_DataGraphHelper.ViewMode)
			{
				case GraphViewMode.SeparateChannels:
				{
					m_LabelsSeparate.OnMouseLeave(sender, e);
					break;
				}

				case GraphViewMode.CombineChannels:
				{
					m_LabelsCombine.OnMouseLeave(sender, e);
					break;
				}
			}
		}

		//--------------------
		// OnButtonDown()


		private void LabelsControl_OnButtonDown(object sender, EventArgs e)
		{
			switch (m_DataGraphHelper.ViewMode)
			{
				case GraphViewMode.SeparateChannels:
				{
					// The down button scrolls the active renderer down; the up button handler
					// below does the opposite.
					m_LabelsSeparate.ScrollDown();
					break;
				}

				case GraphViewMode.CombineChannels:
				{
					m_LabelsCombine.ScrollDown();
					break;
				}
			}
		}

		//--------------------
		// OnButtonUp()

		private void LabelsControl_OnButtonUp(object sender, EventArgs e)
		{
			switch (m_DataGraphHelper.ViewMode)
			{
				case GraphViewMode.SeparateChannels:
				{
					m_LabelsSeparate.ScrollUp();
					break;
				}

				case GraphViewMode.CombineChannels:
				{
					m_LabelsCombine.ScrollUp();
					break;
				}
			}
		}



		//====================
		// ContextMenuStrip
		//====================


		//--------------------


		private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			int chIndex;

			// test for click not on channel

			chIndex = Labels.ChannelIndex(Labels.MouseDownPoint);

			if (chIndex == -1)
			{
				return;
			}

			// configure 'hide/show channel'

			string strLabel = m_DataGraphHelper.ChannelLabelAtTimeLine(chIndex);
			DataGraphChannel ch = m_DataGraphHelper.Channels[chIndex];

			// For a label "C3", an enabled channel shows "Hide C3" and a disabled one "Show C3".
			if (ch.ChannelInfo.Enabled)
			{
				hideChannelToolStripMenuItem.Text = "Hide " + strLabel;
			}
			else
			{
				hideChannelToolStripMenuItem.Text = "Show " + strLabel;
			}

			// configure 'show only'

			showOnlyToolStripMenuItem.Text = "Show only " + strLabel;

			// configure 'show all hidden'

			showAllHiddenToolStripMenuItem.Enabled = false;

			// Show all is enabled when at least one channel is disabled.
			foreach (DataGraphChannel ch1 in m_DataGraphHelper.Channels)
			{
				if (!ch1.ChannelInfo.Enabled)
				{
					showAllHiddenToolStripMenuItem.Enabled = true;
					break;
				}
			}

			// configure hide/show selected...

			hideSelectedOnlyToolStripMenuItem.Enabled = false;
			hideSelectedToolStripMenuItem.Enabled = false;
			showSelectedOnlyToolStripMenuItem.Enabled = false;
			showSelectedToolStripMenuItem.Enabled = false;
			unselectAllToolStripMenuItem.Enabled = false;

			// Any selected channel enables all five selection commands; with none selected they
			// stay disabled.
			foreach (DataGraphChannel ch2 in m_DataGraphHelper.Channels)
			{
				if (ch2.Channel.ChannelInfo.Selected)
				{
					hideSelectedOnlyToolStripMenuItem.Enabled = true;
					hideSelectedToolStripMenuItem.Enabled = true;
					showSelectedOnlyToolStripMenuItem.Enabled = true;
					showSelectedToolStripMenuItem.Enabled = true;
					unselectAllToolStripMenuItem.Enabled = true;
					break;
				}
			}

			// configure select all

			selectAllToolStripMenuItem.Enabled = false;

			// Select all is enabled while some channel is still unselected.
			foreach (DataGraphChannel ch3 in m_DataGraphHelper.Channels)
			{
				if (!ch3.Channel.ChannelInfo.Selected)
				{
					selectAllToolStripMenuItem.Enabled = true;
					break;
				}
			}

			// configure labels width

			adjustWidthToolStripMenuItem.Enabled = m_DataGraphHelper.CurrentLabelsWidth != Labels.GetMaxWidthInPixels();
		}

		//--------------------


		private void hideChannelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Acts on the channel under the mouse in the active renderer.
			Labels.ToggleChannelUnderMouse();
		}

		private void showOnlyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Labels.ShowOnlyChannelUnderMouse();
		}

		private void showAllHiddenToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Re-enables every hidden channel through the active renderer.
			Labels.ShowAllChannels();
		}


		/// <summary>
		/// Applies the width to both renderers, unlike the menu command, which calls only the
		/// active one with 0.
		/// </summary>
		public void AdjustWidth(int width)
		{
			m_LabelsSeparate.AdjustWidth(width);
			m_LabelsCombine.AdjustWidth(width);
		}

		private void adjustWidthToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Labels.AdjustWidth(0);
		}


		private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// true selects every channel; the unselect handler below passes false to clear every
			// selection.
			Labels.SelectAllChannels(true);
		}


		private void unselectAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Labels.SelectAllChannels(false);
		}


		private void hideSelectedToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Labels.HideSelected();
		}


		private void showSelectedToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Labels.ShowSelected();
		}


		private void hideSelectedOnlyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Labels.HideSelectedOnly();
		}


		private void showSelectedOnlyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Labels.ShowSelectedOnly();
		}


		/// <summary>
		/// Both renderers update for the given time; the result is always true.
		/// </summary>
		internal bool UpdateLabelsIfNeeded(DateTime dateTime)
		{
			m_LabelsSeparate.UpdateLabelsIfNeeded(dateTime);
			m_LabelsCombine.UpdateLabelsIfNeeded(dateTime);
			return true;
		}
	}
}
