/*
 * A toolbar that turns button clicks, track bar mouse moves and menu picks into calls on an
 * assigned Navigator, which must be set through the Navigator property before any click, mouse or
 * menu handler runs, since they all use it without a null check. SetPlayState, SetPauseState and
 * SetResetState swap the play button image and enable or disable the stepping buttons, and they
 * may be called from another thread. The track bar maps a mouse x position to a scan index of the
 * navigator's reader. Moving over the bar shows that scan's time, and releasing the mouse jumps
 * there. The play button's context menu sets the play delay and starts playback.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System;

using FenreLin.EegControls;


namespace FenreLin.BData
{
	//
	// NavToolbar is a Toolbar with navigation buttons.
	//
	public class NavToolbar : zToolbar
	{
		/// <summary>
		/// Buttons pick their images by index. Most indices are fixed in InitializeComponent, but
		/// the state methods swap the play button between 4 (play) and 6 (pause).
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.ToolTip toolTip1;
		private EegControls.CustomButton btHome;
		private EegControls.CustomButton btEnd;
		private EegControls.CustomButton btPageLeft;
		private EegControls.CustomButton btPageRight;
		private EegControls.CustomButton btPlayStop;
		private EegControls.CustomButton btLeft;
		private EegControls.CustomButton btRight;
		public EegControls.CustomButton btAnalysis;
		private EegControls.ColorTrackBar positionTrackBar;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip_PlayButton;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_NoDelay;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_05;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_07;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_10;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_01;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_02;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_03;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_15;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_20;
		private System.ComponentModel.IContainer components;

		// CONSTRUCTORS
		public NavToolbar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The image list, tooltip and context menu were created with this components container, so
		/// disposing it releases them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// 
		// routines to set GUI according to playing state
		//
		private delegate void SetToolbarStateCallback();

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavToolbar));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btHome = new EegControls.CustomButton();
			this.btEnd = new EegControls.CustomButton();
			this.btPageLeft = new EegControls.CustomButton();
			this.btPageRight = new EegControls.CustomButton();
			this.btPlayStop = new EegControls.CustomButton();
			this.contextMenuStrip_PlayButton = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem_NoDelay = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_01 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_02 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_03 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_05 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_07 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_10 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_15 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_20 = new System.Windows.Forms.ToolStripMenuItem();
			this.btLeft = new EegControls.CustomButton();
			this.btRight = new EegControls.CustomButton();
			this.btAnalysis = new EegControls.CustomButton();
			this.positionTrackBar = new EegControls.ColorTrackBar();
			this.contextMenuStrip_PlayButton.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			this.imageList1.Images.SetKeyName(6, "");
			this.imageList1.Images.SetKeyName(7, "");
			this.imageList1.Images.SetKeyName(8, "");
			this.imageList1.Images.SetKeyName(9, "");
			// 
			// btHome
			// 
			this.btHome.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btHome.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btHome.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btHome.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btHome.Dock = System.Windows.Forms.DockStyle.Left;
			this.btHome.ImageIndex = 0;
			this.btHome.ImageList = this.imageList1;
			this.btHome.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btHome.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btHome.Location = new System.Drawing.Point(0, 0);
			this.btHome.Name = "btHome";
			this.btHome.Size = new System.Drawing.Size(16, 15);
			this.btHome.TabIndex = 1;
			this.toolTip1.SetToolTip(this.btHome, "Home");
			this.btHome.Visible = false;
			this.btHome.Click += new System.EventHandler(this.Home_Click);
			// 
			// btEnd
			// 
			this.btEnd.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btEnd.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btEnd.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btEnd.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btEnd.Dock = System.Windows.Forms.DockStyle.Left;
			this.btEnd.ImageIndex = 1;
			this.btEnd.ImageList = this.imageList1;
			this.btEnd.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btEnd.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btEnd.Location = new System.Drawing.Point(16, 0);
			this.btEnd.Name = "btEnd";
			this.btEnd.Size = new System.Drawing.Size(16, 15);
			this.btEnd.TabIndex = 2;
			this.btEnd.Text = "customButton1";
			this.toolTip1.SetToolTip(this.btEnd, "Goto End");
			this.btEnd.Visible = false;
			this.btEnd.Click += new System.EventHandler(this.End_Click);
			// 
			// btPageLeft
			// 
			this.btPageLeft.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btPageLeft.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btPageLeft.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btPageLeft.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btPageLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.btPageLeft.ImageIndex = 2;
			this.btPageLeft.ImageList = this.imageList1;
			this.btPageLeft.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btPageLeft.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btPageLeft.Location = new System.Drawing.Point(32, 0);
			this.btPageLeft.Name = "btPageLeft";
			this.btPageLeft.Size = new System.Drawing.Size(16, 15);
			this.btPageLeft.TabIndex = 3;
			this.toolTip1.SetToolTip(this.btPageLeft, "Page left");
			this.btPageLeft.Click += new System.EventHandler(this.PageLeft_Click);
			// 
			// btPageRight
			// 
			this.btPageRight.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btPageRight.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btPageRight.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btPageRight.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btPageRight.Dock = System.Windows.Forms.DockStyle.Left;
			this.btPageRight.ImageIndex = 3;
			this.btPageRight.ImageList = this.imageList1;
			this.btPageRight.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btPageRight.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btPageRight.Location = new System.Drawing.Point(48, 0);
			this.btPageRight.Name = "btPageRight";
			this.btPageRight.Size = new System.Drawing.Size(16, 15);
			this.btPageRight.TabIndex = 4;
			this.toolTip1.SetToolTip(this.btPageRight, "Page right");
			this.btPageRight.Click += new System.EventHandler(this.PageRight_Click);
			// 
			// btPlayStop
			// 
			this.btPlayStop.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btPlayStop.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btPlayStop.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btPlayStop.ContextMenuStrip = this.contextMenuStrip_PlayButton;
			this.btPlayStop.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btPlayStop.Dock = System.Windows.Forms.DockStyle.Left;
			this.btPlayStop.ImageIndex = 4;
			this.btPlayStop.ImageList = this.imageList1;
			this.btPlayStop.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btPlayStop.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btPlayStop.Location = new System.Drawing.Point(96, 0);
			this.btPlayStop.Name = "btPlayStop";
			this.btPlayStop.Size = new System.Drawing.Size(16, 15);
			this.btPlayStop.TabIndex = 7;
			this.toolTip1.SetToolTip(this.btPlayStop, "Play");
			this.btPlayStop.Click += new System.EventHandler(this.btPlayStop_Click);
			this.btPlayStop.MouseEnter += new System.EventHandler(this.btPlayStop_MouseEnter);
			// 
			// contextMenuStrip_PlayButton
			// 
			this.contextMenuStrip_PlayButton.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_NoDelay,
            this.toolStripMenuItem_01,
            this.toolStripMenuItem_02,
            this.toolStripMenuItem_03,
            this.toolStripMenuItem_05,
            this.toolStripMenuItem_07,
            this.toolStripMenuItem_10,
            this.toolStripMenuItem_15,
            this.toolStripMenuItem_20});
			this.contextMenuStrip_PlayButton.Name = "contextMenuStrip_PlayButton";
			this.contextMenuStrip_PlayButton.ShowImageMargin = false;
			this.contextMenuStrip_PlayButton.Size = new System.Drawing.Size(114, 202);
			this.contextMenuStrip_PlayButton.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_PlayButton_ItemClicked);
			// 
			// toolStripMenuItem_NoDelay
			// 
			this.toolStripMenuItem_NoDelay.Name = "toolStripMenuItem_NoDelay";
			this.toolStripMenuItem_NoDelay.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_NoDelay.Text = "No delay";
			// 
			// toolStripMenuItem_01
			// 
			this.toolStripMenuItem_01.Name = "toolStripMenuItem_01";
			this.toolStripMenuItem_01.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_01.Text = "0.1 sec";
			// 
			// toolStripMenuItem_02
			// 
			this.toolStripMenuItem_02.Name = "toolStripMenuItem_02";
			this.toolStripMenuItem_02.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_02.Text = "0.2 sec";
			// 
			// toolStripMenuItem_03
			// 
			this.toolStripMenuItem_03.Name = "toolStripMenuItem_03";
			this.toolStripMenuItem_03.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_03.Text = "0.3 sec";
			// 
			// toolStripMenuItem_05
			// 
			this.toolStripMenuItem_05.Name = "toolStripMenuItem_05";
			this.toolStripMenuItem_05.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_05.Text = "0.5 sec";
			// 
			// toolStripMenuItem_07
			// 
			this.toolStripMenuItem_07.Name = "toolStripMenuItem_07";
			this.toolStripMenuItem_07.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_07.Text = "0.7 sec";
			// 
			// toolStripMenuItem_10
			// 
			this.toolStripMenuItem_10.Name = "toolStripMenuItem_10";
			this.toolStripMenuItem_10.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_10.Text = "1.0 sec";
			// 
			// toolStripMenuItem_15
			// 
			this.toolStripMenuItem_15.Name = "toolStripMenuItem_15";
			this.toolStripMenuItem_15.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_15.Text = "1.5 sec";
			// 
			// toolStripMenuItem_20
			// 
			this.toolStripMenuItem_20.Name = "toolStripMenuItem_20";
			this.toolStripMenuItem_20.Size = new System.Drawing.Size(113, 22);
			this.toolStripMenuItem_20.Text = "2.0 sec";
			// 
			// btLeft
			// 
			this.btLeft.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btLeft.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btLeft.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btLeft.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.btLeft.ImageIndex = 7;
			this.btLeft.ImageList = this.imageList1;
			this.btLeft.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btLeft.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btLeft.Location = new System.Drawing.Point(64, 0);
			this.btLeft.Name = "btLeft";
			this.btLeft.Size = new System.Drawing.Size(16, 15);
			this.btLeft.TabIndex = 5;
			this.toolTip1.SetToolTip(this.btLeft, "Left");
			this.btLeft.Click += new System.EventHandler(this.btLeft_Click);
			// 
			// btRight
			// 
			this.btRight.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btRight.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btRight.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btRight.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btRight.Dock = System.Windows.Forms.DockStyle.Left;
			this.btRight.ImageIndex = 8;
			this.btRight.ImageList = this.imageList1;
			this.btRight.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btRight.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btRight.Location = new System.Drawing.Point(80, 0);
			this.btRight.Name = "btRight";
			this.btRight.Size = new System.Drawing.Size(16, 15);
			this.btRight.TabIndex = 6;
			this.toolTip1.SetToolTip(this.btRight, "Right");
			this.btRight.Click += new System.EventHandler(this.btRight_Click);
			// 
			// btAnalysis
			// 
			this.btAnalysis.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btAnalysis.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btAnalysis.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btAnalysis.Cursor = System.Windows.Forms.Cursors.Arrow;
			this.btAnalysis.Dock = System.Windows.Forms.DockStyle.Left;
			this.btAnalysis.ImageIndex = 9;
			this.btAnalysis.ImageList = this.imageList1;
			this.btAnalysis.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btAnalysis.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btAnalysis.Location = new System.Drawing.Point(288, 0);
			this.btAnalysis.Name = "btAnalysis";
			this.btAnalysis.Size = new System.Drawing.Size(16, 15);
			this.btAnalysis.TabIndex = 9;
			this.toolTip1.SetToolTip(this.btAnalysis, "Switch to Analysis view");
			this.btAnalysis.Visible = false;
			this.btAnalysis.Click += new System.EventHandler(this.btAnalysis_Click);
			// 
			// positionTrackBar
			// 
			this.positionTrackBar.BarBorderColor = System.Drawing.Color.Black;
			this.positionTrackBar.BarColor = System.Drawing.Color.White;
			this.positionTrackBar.BarOrientation = EegControls.Orientations.Horizontal;
			this.positionTrackBar.ControlCornerStyle = EegControls.CornerStyles.Rectangle;
			this.positionTrackBar.Dock = System.Windows.Forms.DockStyle.Left;
			this.positionTrackBar.Location = new System.Drawing.Point(112, 0);
			this.positionTrackBar.Maximum = ((long)(100));
			this.positionTrackBar.MaximumValueSide = EegControls.Poles.RightOrDown;
			this.positionTrackBar.Minimum = ((long)(0));
			this.positionTrackBar.Name = "positionTrackBar";
			this.positionTrackBar.Size = new System.Drawing.Size(176, 15);
			this.positionTrackBar.TabIndex = 8;
			this.positionTrackBar.TrackerBorderColor = System.Drawing.Color.Black;
			this.positionTrackBar.TrackerColor = System.Drawing.Color.NavajoWhite;
			this.positionTrackBar.TrackerSize = 8;
			this.positionTrackBar.Value = ((long)(25));
			this.positionTrackBar.ValueChanged += new EegControls.ColorTrackBar.ValueChangedEventHandler(this.positionTrackBar_ValueChanged);
			this.positionTrackBar.Scroll += new EegControls.ColorTrackBar.ScrollEventHandler(this.positionTrackBar_Scroll);
			this.positionTrackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.positionTrackBar_MouseUp);
			this.positionTrackBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.positionTrackBar_MouseMove);
			// 
			// NavToolbar
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.FromArgb(255, 255, 225);
			this.Controls.Add(this.btAnalysis);
			this.Controls.Add(this.positionTrackBar);
			this.Controls.Add(this.btPlayStop);
			this.Controls.Add(this.btRight);
			this.Controls.Add(this.btLeft);
			this.Controls.Add(this.btPageRight);
			this.Controls.Add(this.btPageLeft);
			this.Controls.Add(this.btEnd);
			this.Controls.Add(this.btHome);
			this.Name = "NavToolbar";
			this.Size = new System.Drawing.Size(304, 15);
			this.contextMenuStrip_PlayButton.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When called off the UI thread, Invoke reruns this same method on the control's thread,
		/// where it takes the else branch. While playing, the six stepping buttons are disabled,
		/// but the play button and the track bar still respond.
		/// </summary>
		public void SetPlayState()
		{
			if (btPlayStop.InvokeRequired) {
				Invoke(new SetToolbarStateCallback(SetPlayState));
			} else {
				UpdatePlayButtonToolTip();
				btPlayStop.ImageIndex = 6;	// display "pause" button.
				btHome.Enabled = false;	// disable controls
				btPageLeft.Enabled = false;
				btPageRight.Enabled = false;
				btLeft.Enabled = false;
				btRight.Enabled = false;
				btEnd.Enabled = false;
			}
		}
		/// <summary>
		/// Undoes SetPlayState, marshalling to the UI thread the same way.
		/// </summary>
		public void SetPauseState()
		{
			if (btPlayStop.InvokeRequired) {
				Invoke(new SetToolbarStateCallback(SetPauseState));
			} else {
				UpdatePlayButtonToolTip();
				btPlayStop.ImageIndex = 4;	// display "play" button.
				btHome.Enabled = true;	// enable controls
				btPageLeft.Enabled = true;
				btPageRight.Enabled = true;
				btLeft.Enabled = true;
				btRight.Enabled = true;
				btEnd.Enabled = true;
			}
		}
		/// <summary>
		/// At present this has the same effect as SetPauseState.
		/// </summary>
		public void SetResetState()
		{
			if (btPlayStop.InvokeRequired) {
				Invoke(new SetToolbarStateCallback(SetResetState));
			} else {
				UpdatePlayButtonToolTip();
				// Reset and pause show image 4 (play); only play shows image 6 (pause).
				btPlayStop.ImageIndex = 4;
				btHome.Enabled = true;	// enable controls
				btPageLeft.Enabled = true;
				btPageRight.Enabled = true;
				btLeft.Enabled = true;
				btRight.Enabled = true;
				btEnd.Enabled = true;
			}
		}

		#region Local Variables

		private Navigator m_Navigator;

		public Navigator Navigator
		{
			get { return m_Navigator; }
			set { m_Navigator = value; }
		}

		public ColorTrackBar PositionTrackBar
		{
			get { return positionTrackBar; }
		}

		/// <summary>
		/// The tracker's half width is subtracted from the position so its centre lines up with the
		/// scan. For example, with width 176, TrackerSize 8 and 1000 scans, pos 92 gives (92-4)/168
		/// = 0.5238, which becomes scan 523. Positions past either end are clamped to 0 or to 999.
		/// </summary>
		private long TrackBarMousePositionToScan(int pos, ColorTrackBar ctb)
		{
			long scan;
			double fraction = (pos - ctb.TrackerSize / 2) / (double)(ctb.Width - ctb.TrackerSize);
			scan = (long)(fraction * m_Navigator.Reader.SizeInScans());
			if (scan < 0)
				scan = 0;
			if (scan >= m_Navigator.Reader.SizeInScans())
				scan = m_Navigator.Reader.SizeInScans() - 1;
			return scan;
		}
		#endregion

		#region Event Handlers

		private void Home_Click(object sender, System.EventArgs e)
		{
			m_Navigator.Home();
		}
		private void PageLeft_Click(object sender, System.EventArgs e)
		{
			m_Navigator.PageLeft();
		}
		private void btLeft_Click(object sender, System.EventArgs e)
		{
			m_Navigator.Left();
		}
		private void btRight_Click(object sender, System.EventArgs e)
		{
			m_Navigator.Right();
		}
		private void PageRight_Click(object sender, System.EventArgs e)
		{
			m_Navigator.PageRight();
		}
		private void End_Click(object sender, System.EventArgs e)
		{
			m_Navigator.End();
		}
		/// <summary>
		/// While running, this button stops playback rather than pausing it; Play_Click is the
		/// variant that pauses. States other than the three listed do nothing.
		/// </summary>
		private void btPlayStop_Click(object sender, System.EventArgs e)
		{
			switch (m_Navigator.PlayingState) {
				case DataProcessingState.Reset:
				case DataProcessingState.Paused:
					m_Navigator.Play();
					break;
				case DataProcessingState.Running:
					m_Navigator.Stop();
					break;
			}
		}
		private void Play_Click(object sender, System.EventArgs e)
		{
			switch (m_Navigator.PlayingState) {
				case DataProcessingState.Reset:
				case DataProcessingState.Paused:
					m_Navigator.Play();
					break;
				case DataProcessingState.Running:
					m_Navigator.Pause();
					break;
			}
		}
		private void Stop_Click(object sender, System.EventArgs e)
		{
			m_Navigator.Stop();
		}
		private void btAnalysis_Click(object sender, System.EventArgs e)
		{
			m_Navigator.ExamComponent.SwitchToAnalysis();
		}
		private void positionTrackBar_Scroll(object sender, System.EventArgs e)
		{
		}

		private void positionTrackBar_ValueChanged(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// The tooltip text is updated only when the graph's X axis is a TimeAxis; otherwise it
		/// keeps its previous text.
		/// </summary>
		private void positionTrackBar_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ColorTrackBar ctb = (ColorTrackBar)sender;
			long scan = TrackBarMousePositionToScan(e.X, ctb);
			DateTime t = m_Navigator.Reader.Clock.ScanToDateTime(scan);
			TimeAxis ta = this.Navigator.DataGraph.AxisX as TimeAxis;
			if (ta != null) {
				toolTip1.SetToolTip(ctb, ta.DateTimeToString(t));
			}
		}

		/// <summary>
		/// The jump goes through the reader's clock as a DateTime rather than passing the scan
		/// index to the navigator.
		/// </summary>
		private void positionTrackBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ColorTrackBar ctb = (ColorTrackBar)sender;
			long scan = TrackBarMousePositionToScan(e.X, ctb);
			DateTime t = m_Navigator.Reader.Clock.ScanToDateTime(scan);
			m_Navigator.GotoDateTime(t);
		}

		/// <summary>
		/// "No delay" maps to 10 ms, not 0. UpdatePlayButtonToolTip treats anything up to 0.01 s as
		/// plain "Play." An item name not listed here leaves msec at 0.
		/// </summary>
		private void contextMenuStrip_PlayButton_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			int msec = 0;
			switch (e.ClickedItem.Name) {
			case "toolStripMenuItem_NoDelay": msec = 10; break;
			case "toolStripMenuItem_01": msec = 100; break;
			case "toolStripMenuItem_02": msec = 200; break;
			case "toolStripMenuItem_03": msec = 300; break;
			case "toolStripMenuItem_05": msec = 500; break;
			case "toolStripMenuItem_07": msec = 700; break;
			case "toolStripMenuItem_10": msec = 1000; break;
			case "toolStripMenuItem_15": msec = 1500; break;
			case "toolStripMenuItem_20": msec = 2000; break;
			}

			m_Navigator.PlayDelayMilliseconds = msec;
			// The same delay is copied to every linked exam that has a navigator, so linked views
			// play at one rate.
			foreach (ExamComponent exam in m_Navigator.ExamComponent.LinkedComponents) {
				if (exam.Navigator != null) {
				   exam.Navigator.PlayDelayMilliseconds = msec;
				}
			}
			// Choosing a rate also starts playback. Play_Click is used because it calls Play for
			// the Reset and Paused states.
			if (m_Navigator.PlayingState != DataProcessingState.Running) {
				Play_Click(null, null);
			}
		}

		private void btPlayStop_MouseEnter(object sender, System.EventArgs e)
		{
			UpdatePlayButtonToolTip();
		}
		/// <summary>
		/// For example, 1500 ms becomes 1.5 s, so the tip reads "Play with 1.5 seconds delay." A
		/// delay of exactly 1000 ms gets its own singular wording.
		/// </summary>
		private void UpdatePlayButtonToolTip()
		{
			string tip;
			if (m_Navigator.PlayingState == DataProcessingState.Running) {
				tip = "Stop playing.";
				tip += "\nClick right button to change playing rate.";
			} else {
				double delaySec = m_Navigator.PlayDelayMilliseconds / 1000.0;
				if (delaySec <= 0.01) {
					tip = "Play.";
				} else if (delaySec == 1) {
					tip = "Play with 1 second delay.";
				} else {
					tip = "Play with " + delaySec.ToString() + " seconds delay.";
				}
				tip += "\nClick right button to select playing rate.";
			}
			toolTip1.SetToolTip(btPlayStop, tip);
		}

		#endregion
	}
}
