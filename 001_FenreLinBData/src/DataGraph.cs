/*
 * Shows a set of data channels as a graph inside a WinForms user control: a title band on top, a Y
 * axis on the right, an X axis along the bottom, the data region in the middle and a labels pane
 * on the left. Setting DataBufferView builds one DataGraphChannel per buffer channel;
 * ResetDataGraph then sizes an off-screen bitmap to the panel and lays out the regions, and
 * DrawData renders everything into that bitmap, which the Paint handler copies to the screen. A
 * context menu switches between combined and separate channels, zooms, rescales the combined Y
 * range and copies the image. Mouse input runs through chains of handlers that either drag the
 * visible window through the buffer or, with Ctrl held, drive a value cursor along one channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
	/// <summary>
	/// User control that owns the bitmap, layout and mouse state for one data graph; ResetDataGraph
	/// must succeed before drawing, zooming or the value cursor can work.
	/// </summary>
	public class DataGraph : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer SplitContainer_ControlsAndLabelsGraph;
		private System.Windows.Forms.SplitContainer SplitContainer_LabelsAndGraph;
		private System.Windows.Forms.Panel PanelGraph;
		private ToolTip m_toolTip;
		private ContextMenuStrip m_contextMenuStrip;
		private ToolStripMenuItem m_combinedTracesToolStripMenuItem;
		private ToolStripSeparator m_toolStripSeparator1;
		private ToolStripMenuItem m_adjustYScaleToolStripMenuItem;
		private ToolStripMenuItem m_adjustYMaxToolStripMenuItem;
		private ToolStripMenuItem m_adjustYMinToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem m_zoomToolStripMenuItem;
		private ToolStripMenuItem m_inToolStripMenuItem;
		private ToolStripMenuItem m_outToolStripMenuItem;
		private ToolStripMenuItem m_2xToolStripMenuItem;
		private ToolStripMenuItem m_4xToolStripMenuItem;
		private ToolStripMenuItem m_1xToolStripMenuItem;
		private ToolStripMenuItem m_8xToolStripMenuItem;
		private ToolStripMenuItem m_16xToolStripMenuItem;
		private ToolStripMenuItem m_32xToolStripMenuItem;
		private ToolStripMenuItem m_64xToolStripMenuItem;
		private ToolStripMenuItem m_128xToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem m_copyToClipboardToolStripMenuItem;
		
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed disposal releases the designer container, which owns the context menu
			// strip and the tooltip created with it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Designer layout: the outer split holds the controls panel and the inner split, the inner
		/// split holds the labels pane and PanelGraph, and PanelGraph carries the context menu and
		/// every mouse and paint hook used below.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.SplitContainer_ControlsAndLabelsGraph = new System.Windows.Forms.SplitContainer();
			this.SplitContainer_LabelsAndGraph = new System.Windows.Forms.SplitContainer();
			this.PanelGraph = new System.Windows.Forms.Panel();
			this.m_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_combinedTracesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_zoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_inToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_outToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_1xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_2xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_4xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_8xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_16xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_32xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_64xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_128xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.m_adjustYScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_adjustYMaxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_adjustYMinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.m_copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SplitContainer_ControlsAndLabelsGraph.Panel2.SuspendLayout();
			this.SplitContainer_ControlsAndLabelsGraph.SuspendLayout();
			this.SplitContainer_LabelsAndGraph.Panel2.SuspendLayout();
			this.SplitContainer_LabelsAndGraph.SuspendLayout();
			this.m_contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// SplitContainer_ControlsAndLabelsGraph
			// 
			this.SplitContainer_ControlsAndLabelsGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SplitContainer_ControlsAndLabelsGraph.Location = new System.Drawing.Point(0, 0);
			this.SplitContainer_ControlsAndLabelsGraph.Name = "SplitContainer_ControlsAndLabelsGraph";
			// 
			// SplitContainer_ControlsAndLabelsGraph.Panel1
			// 
			this.SplitContainer_ControlsAndLabelsGraph.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			// 
			// SplitContainer_ControlsAndLabelsGraph.Panel2
			// 
			this.SplitContainer_ControlsAndLabelsGraph.Panel2.Controls.Add(this.SplitContainer_LabelsAndGraph);
			this.SplitContainer_ControlsAndLabelsGraph.Size = new System.Drawing.Size(462, 266);
			this.SplitContainer_ControlsAndLabelsGraph.SplitterDistance = 100;
			this.SplitContainer_ControlsAndLabelsGraph.TabIndex = 0;
			// 
			// SplitContainer_LabelsAndGraph
			// 
			this.SplitContainer_LabelsAndGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SplitContainer_LabelsAndGraph.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.SplitContainer_LabelsAndGraph.Location = new System.Drawing.Point(0, 0);
			this.SplitContainer_LabelsAndGraph.Name = "SplitContainer_LabelsAndGraph";
			this.SplitContainer_LabelsAndGraph.Panel1MinSize = 0;
			// 
			// SplitContainer_LabelsAndGraph.Panel2
			// 
			this.SplitContainer_LabelsAndGraph.Panel2.Controls.Add(this.PanelGraph);
			this.SplitContainer_LabelsAndGraph.Panel2MinSize = 0;
			this.SplitContainer_LabelsAndGraph.Size = new System.Drawing.Size(358, 266);
			this.SplitContainer_LabelsAndGraph.SplitterDistance = 100;
			this.SplitContainer_LabelsAndGraph.TabIndex = 0;
			// 
			// PanelGraph
			// 
			this.PanelGraph.BackColor = System.Drawing.SystemColors.Info;
			this.PanelGraph.ContextMenuStrip = this.m_contextMenuStrip;
			this.PanelGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PanelGraph.Location = new System.Drawing.Point(0, 0);
			this.PanelGraph.Name = "PanelGraph";
			this.PanelGraph.Size = new System.Drawing.Size(254, 266);
			this.PanelGraph.TabIndex = 0;
			this.PanelGraph.Click += new System.EventHandler(this.PanelGraph_Click);
			this.PanelGraph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelGraph_MouseDown);
			this.PanelGraph.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelGraph_MouseMove);
			this.PanelGraph.Resize += new System.EventHandler(this.PanelGraph_Resize);
			this.PanelGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelGraph_Paint);
			this.PanelGraph.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelGraph_MouseUp);
			// 
			// m_contextMenuStrip
			// 
			this.m_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_combinedTracesToolStripMenuItem,
            this.toolStripSeparator1,
            this.m_zoomToolStripMenuItem,
            this.m_toolStripSeparator1,
            this.m_adjustYScaleToolStripMenuItem,
            this.m_adjustYMaxToolStripMenuItem,
            this.m_adjustYMinToolStripMenuItem,
            this.toolStripSeparator2,
            this.m_copyToClipboardToolStripMenuItem});
			this.m_contextMenuStrip.Name = "m_contextMenuStrip";
			this.m_contextMenuStrip.ShowCheckMargin = true;
			this.m_contextMenuStrip.ShowImageMargin = false;
			this.m_contextMenuStrip.Size = new System.Drawing.Size(189, 154);
			this.m_contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.m_contextMenuStrip_Opening);
			// 
			// m_combinedTracesToolStripMenuItem
			// 
			this.m_combinedTracesToolStripMenuItem.Name = "m_combinedTracesToolStripMenuItem";
			this.m_combinedTracesToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.m_combinedTracesToolStripMenuItem.Text = "Combined traces";
			this.m_combinedTracesToolStripMenuItem.Click += new System.EventHandler(this.m_combinedTracesToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(185, 6);
			// 
			// m_zoomToolStripMenuItem
			// 
			this.m_zoomToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_inToolStripMenuItem,
            this.m_outToolStripMenuItem,
            this.m_1xToolStripMenuItem,
            this.m_2xToolStripMenuItem,
            this.m_4xToolStripMenuItem,
            this.m_8xToolStripMenuItem,
            this.m_16xToolStripMenuItem,
            this.m_32xToolStripMenuItem,
            this.m_64xToolStripMenuItem,
            this.m_128xToolStripMenuItem});
			this.m_zoomToolStripMenuItem.Name = "m_zoomToolStripMenuItem";
			this.m_zoomToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.m_zoomToolStripMenuItem.Text = "Zoom";
			// 
			// m_inToolStripMenuItem
			// 
			this.m_inToolStripMenuItem.Name = "m_inToolStripMenuItem";
			this.m_inToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_inToolStripMenuItem.Text = "   In";
			this.m_inToolStripMenuItem.Click += new System.EventHandler(this.m_inToolStripMenuItem_Click);
			// 
			// m_outToolStripMenuItem
			// 
			this.m_outToolStripMenuItem.Name = "m_outToolStripMenuItem";
			this.m_outToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_outToolStripMenuItem.Text = "   Out";
			this.m_outToolStripMenuItem.Click += new System.EventHandler(this.m_outToolStripMenuItem_Click);
			// 
			// m_1xToolStripMenuItem
			// 
			this.m_1xToolStripMenuItem.Name = "m_1xToolStripMenuItem";
			this.m_1xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_1xToolStripMenuItem.Text = "    1x";
			this.m_1xToolStripMenuItem.Click += new System.EventHandler(this.m_1xToolStripMenuItem_Click);
			// 
			// m_2xToolStripMenuItem
			// 
			this.m_2xToolStripMenuItem.Name = "m_2xToolStripMenuItem";
			this.m_2xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_2xToolStripMenuItem.Text = "    2x";
			this.m_2xToolStripMenuItem.Click += new System.EventHandler(this.m_2xToolStripMenuItem_Click);
			// 
			// m_4xToolStripMenuItem
			// 
			this.m_4xToolStripMenuItem.Name = "m_4xToolStripMenuItem";
			this.m_4xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_4xToolStripMenuItem.Text = "    4x";
			this.m_4xToolStripMenuItem.Click += new System.EventHandler(this.m_4xToolStripMenuItem_Click);
			// 
			// m_8xToolStripMenuItem
			// 
			this.m_8xToolStripMenuItem.Name = "m_8xToolStripMenuItem";
			this.m_8xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_8xToolStripMenuItem.Text = "    8x";
			this.m_8xToolStripMenuItem.Click += new System.EventHandler(this.m_8xToolStripMenuItem_Click);
			// 
			// m_16xToolStripMenuItem
			// 
			this.m_16xToolStripMenuItem.Name = "m_16xToolStripMenuItem";
			this.m_16xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_16xToolStripMenuItem.Text = "   16x";
			this.m_16xToolStripMenuItem.Click += new System.EventHandler(this.m_16xToolStripMenuItem_Click);
			// 
			// m_32xToolStripMenuItem
			// 
			this.m_32xToolStripMenuItem.Name = "m_32xToolStripMenuItem";
			this.m_32xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_32xToolStripMenuItem.Text = "   32x";
			this.m_32xToolStripMenuItem.Click += new System.EventHandler(this.m_32xToolStripMenuItem_Click);
			// 
			// m_64xToolStripMenuItem
			// 
			this.m_64xToolStripMenuItem.Name = "m_64xToolStripMenuItem";
			this.m_64xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_64xToolStripMenuItem.Text = "   64x";
			this.m_64xToolStripMenuItem.Click += new System.EventHandler(this.m_64xToolStripMenuItem_Click);
			// 
			// m_128xToolStripMenuItem
			// 
			this.m_128xToolStripMenuItem.Name = "m_128xToolStripMenuItem";
			this.m_128xToolStripMenuItem.Size = new System.Drawing.Size(121, 22);
			this.m_128xToolStripMenuItem.Text = " 128x";
			this.m_128xToolStripMenuItem.Click += new System.EventHandler(this.m_128xToolStripMenuItem_Click);
			// 
			// m_toolStripSeparator1
			// 
			this.m_toolStripSeparator1.Name = "m_toolStripSeparator1";
			this.m_toolStripSeparator1.Size = new System.Drawing.Size(185, 6);
			// 
			// m_adjustYScaleToolStripMenuItem
			// 
			this.m_adjustYScaleToolStripMenuItem.Name = "m_adjustYScaleToolStripMenuItem";
			this.m_adjustYScaleToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.m_adjustYScaleToolStripMenuItem.Text = "Adjust Y Scale";
			this.m_adjustYScaleToolStripMenuItem.Click += new System.EventHandler(this.m_adjustYScaleToolStripMenuItem_Click);
			// 
			// m_adjustYMaxToolStripMenuItem
			// 
			this.m_adjustYMaxToolStripMenuItem.Name = "m_adjustYMaxToolStripMenuItem";
			this.m_adjustYMaxToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.m_adjustYMaxToolStripMenuItem.Text = "Adjust Y Max";
			this.m_adjustYMaxToolStripMenuItem.Click += new System.EventHandler(this.m_adjustYMaxToolStripMenuItem_Click);
			// 
			// m_adjustYMinToolStripMenuItem
			// 
			this.m_adjustYMinToolStripMenuItem.Name = "m_adjustYMinToolStripMenuItem";
			this.m_adjustYMinToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.m_adjustYMinToolStripMenuItem.Text = "Adjust Y Min";
			this.m_adjustYMinToolStripMenuItem.Click += new System.EventHandler(this.m_adjustYMinToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(185, 6);
			// 
			// m_copyToClipboardToolStripMenuItem
			// 
			this.m_copyToClipboardToolStripMenuItem.Name = "m_copyToClipboardToolStripMenuItem";
			this.m_copyToClipboardToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.m_copyToClipboardToolStripMenuItem.Text = "Copy to clipboard";
			this.m_copyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.m_copyToClipboardToolStripMenuItem_Click);
			// 
			// DataGraph
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ContextMenuStrip = this.m_contextMenuStrip;
			this.Controls.Add(this.SplitContainer_ControlsAndLabelsGraph);
			this.Name = "DataGraph";
			this.Size = new System.Drawing.Size(462, 266);
			this.SplitContainer_ControlsAndLabelsGraph.Panel2.ResumeLayout(false);
			this.SplitContainer_ControlsAndLabelsGraph.ResumeLayout(false);
			this.SplitContainer_LabelsAndGraph.Panel2.ResumeLayout(false);
			this.SplitContainer_LabelsAndGraph.ResumeLayout(false);
			this.m_contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region OnPanelGraphClick Event		
		/// <summary>
		/// Event with explicit accessors over a private delegate; PanelGraph_Click raises it with
		/// the panel as sender.
		/// </summary>
		public event EventHandler OnPanelGraphClick {
			add { m_PanelGraphClick += value; }
			remove { m_PanelGraphClick -= value; }
		}
		EventHandler m_PanelGraphClick;
		#endregion

		/// <summary>
		/// Chooses how MoveData turns a horizontal drag into a new start scan: Data makes the
		/// content follow the mouse, Glass moves the viewing window the way the mouse goes.
		/// </summary>
		public enum DataMovingMode
		{
			Data,
			Glass
		};
		/// <summary>
		/// Current mouse mode; ValueCursor is entered by holding Ctrl while moving with no button,
		/// and Data is the default drag-and-hover mode.
		/// </summary>
		public enum MouseMoveMode
		{
			Thresholds,
			Data,
			ValueCursor
		};
		
		/// <summary>
		/// The two corner rectangles that belong to no region: above the Y axis beside the title,
		/// and below the Y axis beside the X axis. They are rebuilt by SetupEmptyRegions and filled
		/// with the panel colour before each draw.
		/// </summary>
		protected GraphRegion[] m_EmptyRegions = new GraphRegion[2];

		#region Private members
		/// <summary>
		/// Handler chains for the panel's mouse events. Each handler returns true to stop the
		/// chain, so the order of insertion decides which handler wins.
		/// </summary>
		List<BDataMouseEventHandler> m_MouseDownEvents;
		List<BDataMouseEventHandler> m_MouseMoveEvents;
		List<BDataMouseEventHandler> m_MouseMoveNoButtonEvents;
		List<BDataMouseEventHandler> m_MouseUpEvents;

		DataGraphHelper m_DataGraphHelper = null;

		protected DataBufferView m_DataBufferView = null;
		protected DataGraphColorSchema m_ColorSchema = null;
		protected List<DataGraphChannel> m_DataGraphChannels = null;
		protected DataRegion m_DataRegion = null;
		protected GraphTitle m_GraphTitle = null;
		protected AxisX m_AxisX = null;
		protected StandardAxisY m_AxisYCombine = null;
		protected ChannelAxisY m_AxisYSeparate = null;
		/// <summary>
		/// Zoom shown in the context menu caption; 0 means not yet known, and the Opening handler
		/// then fills it from the view's current zoom.
		/// </summary>
		protected int m_ZoomToDisplay = 0;
		/// <summary>
		/// Shared min/max used by the Y axis in combined view; the AdjustY methods and
		/// SetCombineScale write it.
		/// </summary>
		DataGraphChannelScale m_CombineScale = new DataGraphChannelScale();

		Bitmap m_bitmap;
		/// <summary>
		/// Bounds of the off-screen bitmap, taken from its Graphics, from which every region
		/// rectangle is derived.
		/// </summary>
		RectangleF m_pictureRect;
		/// <summary>
		/// Graphics drawing into m_bitmap; null until ResetDataGraph first succeeds, and recreated
		/// with the bitmap on every reset.
		/// </summary>
		Graphics m_Graphics = null;
		DataGraph.MouseMoveMode m_MouseMoveMode = DataGraph.MouseMoveMode.Data;
		Cursor m_CursorLapka;
		GraphViewMode m_ViewMode;
		protected LabelsControl m_LabelsControl = null;
		DataGraphThresholds m_Thresholds = null;
		EegControls.zToolbar m_Toolbar = null;
		/// <summary>
		/// While true, DrawData returns at once, so layout can still be reset but nothing is
		/// rendered.
		/// </summary>
		bool m_DrawingSuspended = false;

		object m_ConnectedObject = null;

		ToolTipPainter m_ToolTipPainter = null;

		bool m_Active = false;


		#endregion

		#region Construction/Initialization/Destruction
		public DataGraph() : base () {
			construct();
		}

		#region private void construct()
		/// <summary>
		/// Builds the control: designer items first, because the label pane, tooltip and split
		/// containers it creates are used in the lines after it; then the mouse chains, helper,
		/// axes and regions. The default settings are applied last, once every object they touch
		/// exists.
		/// </summary>
		private void construct() {
			
			InitializeComponent();

			m_MouseDownEvents = new List<BDataMouseEventHandler>();
			m_MouseMoveEvents = new List<BDataMouseEventHandler>();
			m_MouseMoveNoButtonEvents = new List<BDataMouseEventHandler>();
			m_MouseUpEvents = new List<BDataMouseEventHandler>();

			// Left-button moves try data dragging first, then the value-cursor handler; each
			// returns false outside its own mode, so exactly the handler for the current mode
			// consumes the move.
			m_MouseMoveEvents.Add(new BDataMouseEventHandler(MouseMoveLeftButton_Data));
			m_MouseMoveEvents.Add(new BDataMouseEventHandler(MouseMoveLeftButton_ValueCursor));
			m_MouseMoveNoButtonEvents.Add(new BDataMouseEventHandler(MouseMoveNoButton_Data));
			m_MouseMoveNoButtonEvents.Add(new BDataMouseEventHandler(MouseMoveNoButton_ValueCursor));

			m_DataGraphHelper = new DataGraphHelper(null, this);
			m_LabelsControl = new LabelsControl(m_DataGraphHelper);
			this.SplitContainer_LabelsAndGraph.Panel1.Controls.Add(m_LabelsControl);
			m_LabelsControl.BackColor = Color.White;
			m_LabelsControl.ButtonDownHeight = 25;
			m_LabelsControl.ButtonUpHeight = 25;
			m_LabelsControl.Dock = DockStyle.Fill;
			m_LabelsControl.Location = new System.Drawing.Point(0, 0);
			m_LabelsControl.Name = "LabelsControl";
			m_LabelsControl.Size = new System.Drawing.Size(100, 341);
			m_LabelsControl.TabIndex = 1;

			// Default values
			m_ViewMode = GraphViewMode.CombineChannels;
			m_DataGraphChannels = new List<DataGraphChannel>();
			m_ColorSchema = new DataGraphColorSchema(Color.Black);
			// Double buffering plus painting only in WM_PAINT and user painting keep the bitmap
			// blit in PanelGraph_Paint from flickering.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			m_AxisYCombine = new StandardAxisY(m_DataGraphHelper);
			m_AxisYSeparate = new ChannelAxisY(m_DataGraphHelper);
			m_GraphTitle = new GraphTitle(m_DataGraphHelper);
			m_AxisX = new StandardAxisX(m_DataGraphHelper);
			m_Thresholds = new DataGraphThresholds();
			m_DataRegion = new DataRegion(m_DataGraphHelper);

			System.Reflection.Assembly asm = System.Reflection.Assembly.GetAssembly(this.GetType ());
			// The cursor is read from the embedded resource named here and is used while hovering
			// a zoomed graph in Data moving mode.
			m_CursorLapka = new Cursor(asm.GetManifestResourceStream("BData.Lapka.cur"));

			// The tooltip stays off until the mouse hovers near a channel.
			m_toolTip.Active = false;

			// Apply color scheme
			DataGraphSettings defaultSettings = new DataGraphSettings();
			defaultSettings.ApplyToDataGraph(this);

			m_LabelsControl.AdjustWidth(100);
		}
		#endregion
		#endregion

		#region Properties group
		#region Active
		/// <summary>
		/// Changing the value redraws only the title into the bitmap and repaints just the title
		/// rectangle right away through Update; setting the same value does nothing.
		/// </summary>
		public bool Active {
			get { return m_Active; }
			set {
				if(m_Active ==value) // nothing to do
					return;
				m_Active = value;
				this.Title.DrawTitle(m_Active);
				PanelGraph.Invalidate(this.Title.Rectangle);
				PanelGraph.Update();
			}
		}
		#endregion


		#region ConnectedObject: external objects might be connected to this data graph (e.g. for drag&drop)
		public  object ConnectedObject {
			get { return m_ConnectedObject; }
			set  { m_ConnectedObject = value; }
		}
		#endregion


		#region DataGraphHelper
		public DataGraphHelper DataGraphHelper {
			get { return m_DataGraphHelper; }
			set { m_DataGraphHelper = value; }
		}
		#endregion


		#region ColorSchema
		public DataGraphColorSchema ColorSchema {
			get { return m_ColorSchema; }
			set { 
				m_ColorSchema = value;
				if(value != null)
					ApplyColorSchema();
			}
		}
		#endregion


		#region Channels
		public List<DataGraphChannel> Channels {
			get { return m_DataGraphChannels; }
		}
		#endregion


		#region LabelsControl
		public LabelsControl LabelsControl {
			get { return m_LabelsControl; }
		}
		#endregion


		#region Thresholds
		public DataGraphThresholds Thresholds {
			get { return m_Thresholds; }
			set { m_Thresholds = value; }
		}
		#endregion


		#region ChannelLabelAtTimeLine
		/// <summary>
		/// Looks up the channel by list index, so an index outside Channels throws from the List
		/// indexer.
		/// </summary>
		public string ChannelLabelAtTimeLine(int chIndex) {
			return Channels[chIndex].Channel.ChannelInfo.Name;
		}
		#endregion


		#region ToolTip
		public ToolTip ToolTip {
			get { return m_toolTip; }
		}
		#endregion


		#region CurrentLabelsWidth
		/// <summary>
		/// The labels pane width is the inner splitter distance, so setting it moves the boundary
		/// between the labels and the graph.
		/// </summary>
		public int CurrentLabelsWidth {
			get { return SplitContainer_LabelsAndGraph.SplitterDistance; }
			set { SplitContainer_LabelsAndGraph.SplitterDistance = value; }
		}
		#endregion


		#region CombineScale
		public DataGraphChannelScale CombineScale {
			get { return m_CombineScale; }
			set { m_CombineScale = value; }
		}
		#endregion


		#region AxisX
		public AxisX AxisX {
			get { return m_AxisX; }
			set { m_AxisX = value; }
		}
		#endregion


		#region AxisY
		/// <summary>
		/// Picks the axis object for the current view mode: the standard axis in combined view, the
		/// per-channel axis otherwise. Property getters below read this active axis, while the
		/// setters write both so a mode switch keeps the same look.
		/// </summary>
		public AxisY AxisY {
			get { 
				return  ViewMode == GraphViewMode.CombineChannels ? (AxisY)m_AxisYCombine : m_AxisYSeparate; 
			}
		}
		#endregion


		#region Title
		public GraphTitle Title {
			get { return m_GraphTitle; }
			set { m_GraphTitle = value; }
		}
		#endregion


		#region Graphics
		public Graphics Graphics {
			get { return m_Graphics; }
			set { m_Graphics = value; }
		}
		#endregion


		#region DataBufferView
		/// <summary>
		/// A non-null view resets the displayed zoom, rebuilds the channel list from the buffer's
		/// channels and hands the view this graph's helper. It does not redraw; a null value only
		/// clears the field and leaves the old channels in place.
		/// </summary>
		public DataBufferView DataBufferView {
			get { return m_DataBufferView; }
			set {
				m_DataBufferView = value;
				if(value != null) {
					m_ZoomToDisplay = 0;
					CreateDataGraphChannels(); // clears channels, create new ones according to the buffer
					m_DataBufferView.DataGraphHelper = this.DataGraphHelper;
				}
			}
		} // eof public DataBufferView DataBufferView
		#endregion


		#region Toolbar
		/// <summary>
		/// A null value is ignored; otherwise the previous toolbar is taken out of this control's
		/// collection before the new one is added, and a failure to add is reported in a message
		/// box.
		/// </summary>
		public EegControls.zToolbar Toolbar {
			get {return m_Toolbar;}
			set { 
				if(value == null)
					return;
				this.Controls.Remove(m_Toolbar);
				m_Toolbar = value;
				try {
					this.Controls.Add(m_Toolbar);
				}
				catch (Exception ex) {
					System.Windows.Forms.MessageBox.Show (ex.Message);
				}
			}
		} // eof public EegControls.zToolbar Toolbar
		#endregion


		#region ConrolsContainer
		public Panel ControlsContainer {
			get {
				return SplitContainer_ControlsAndLabelsGraph.Panel1;
			}
		}
		#endregion


		#region ConrolsContainerVisible
		/// <summary>
		/// Visibility is the inverse of the outer split's Panel1Collapsed flag; Update repaints the
		/// split at once.
		/// </summary>
		public bool ControlsContainerVisible {
			get {
				return !SplitContainer_ControlsAndLabelsGraph.Panel1Collapsed;
			}
			set {
				SplitContainer_ControlsAndLabelsGraph.Panel1Collapsed = !value;
				SplitContainer_ControlsAndLabelsGraph.Update();
			}
		}
		#endregion


		#region Control manipulation helper methods
		public void HideControlsContainer() {
			SplitContainer_ControlsAndLabelsGraph.Panel1Collapsed = true;
		}
		#endregion
		#endregion


		#region Property group
		#region LabelsBackColor property
		[CategoryAttribute("DataGraph Labels")]
		[DescriptionAttribute("LabelsBackColor access.")]
		public Color LabelsBackColor {
			get { return m_LabelsControl.BackColor; }
			set { m_LabelsControl.BackColor = value; }
		}
		#endregion

		#region LabelsFont property
		[CategoryAttribute("DataGraph Labels")]
		[DescriptionAttribute("LabelsFont access.")]
		public Font LabelsFont {
			get { return m_LabelsControl.TextFont; }
			set { m_LabelsControl.TextFont = value; }
		}
		#endregion

		#region LabelsForeColor property
		[CategoryAttribute("DataGraph Labels")]
		[DescriptionAttribute("LabelsForeColor access.")]
		public Color LabelsForeColor {
			get { return m_LabelsControl.TextColor; }
			set { m_LabelsControl.TextColor = value; }
		}
		#endregion

		#region TitleBackColor property
		[CategoryAttribute("DataGraph Title")]
		[DescriptionAttribute("TitleBackColor access.")]
		public Color TitleBackColor {
			get { return m_GraphTitle.BackColor; }
			set { m_GraphTitle.BackColor = value; }
		}
		#endregion

		#region TitleFont property
		[CategoryAttribute("DataGraph Title")]
		[DescriptionAttribute("TitleFont access.")]
		public Font TitleFont {
			get { return m_GraphTitle.TextFont; }
			set { m_GraphTitle.TextFont = value; }
		}
		#endregion

		#region TitleForeColor property
		[CategoryAttribute("DataGraph Title")]
		[DescriptionAttribute("TitleForeColor access.")]
		public Color TitleForeColor {
			get { return m_GraphTitle.TextColor; }
			set { m_GraphTitle.TextColor = value; }
		}
		#endregion

		#region AxisXBackColor property
		[CategoryAttribute("DataGraph AxisX")]
		[DescriptionAttribute("AxisXBackColor access.")]
		public Color AxisXBackColor {
			get { return m_AxisX.BackColor; }
			set { m_AxisX.BackColor = value; }
		}
		#endregion

		#region AxisXFont property
		[CategoryAttribute("DataGraph AxisX")]
		[DescriptionAttribute("AxisXFont access.")]
		public Font AxisXFont {
			get { return m_AxisX.TextFont; }
			set { m_AxisX.TextFont = value; }
		}
		#endregion

		#region AxisXForeColor property
		[CategoryAttribute("DataGraph AxisX")]
		[DescriptionAttribute("AxisXForeColor access.")]
		public Color AxisXForeColor {
			get { return m_AxisX.TextColor; }
			set { m_AxisX.TextColor = value; }
		}
		#endregion

		#region AxisYBackColor property
		[CategoryAttribute("DataGraph AxisY")]
		[DescriptionAttribute("AxisYBackColor access.")]
		public Color AxisYBackColor {
			// Reads from whichever Y axis is active but writes both, as do the other Y-axis
			// properties below.
			get { return this.AxisY.BackColor; }
			set { m_AxisYSeparate.BackColor = value;
				m_AxisYCombine.BackColor = value;
			}
		}
		#endregion

		#region AxisYFont property
		[CategoryAttribute("DataGraph AxisY")]
		[DescriptionAttribute("AxisYFont access.")]
		public Font AxisYFont {
			get { return this.AxisY.TextFont; }
			set { m_AxisYSeparate.TextFont = value;
				m_AxisYCombine.TextFont = value;
			}
		}
		#endregion

		#region AxisYForeColor property
		[CategoryAttribute("DataGraph AxisY")]
		[DescriptionAttribute("AxisYForeColor access.")]
		public Color AxisYForeColor {
			get { return this.AxisY.TextColor; }
			set { m_AxisYSeparate.TextColor = value;
				m_AxisYCombine.TextColor = value;
			}
		}
		#endregion

		#region GridVert property
		[CategoryAttribute("DataGraph Grid")]
		[DescriptionAttribute("Grid access.")]
		public bool GridVert {
			get { return m_AxisX.ShowGrid; }
			set { m_AxisX.ShowGrid = value; }
		}
		#endregion

		#region GridHorz property
		[CategoryAttribute("DataGraph Grid")]
		[DescriptionAttribute("Grid access.")]
		public bool GridHorz {
			get { return this.AxisY.ShowGrid; }
			set { m_AxisYSeparate.ShowGrid = value;
				m_AxisYCombine.ShowGrid = value;
			}
		}
		#endregion


		#region GridDashedHorz property
		[CategoryAttribute("DataGraph Grid")]
		[DescriptionAttribute("GridDashedHorz access.")]
		public bool GridDashedHorz {
			get { return this.AxisY.ShowGridDashed;}
			set { m_AxisYSeparate.ShowGridDashed = value;
				m_AxisYCombine.ShowGridDashed = value;
			}
		}
		#endregion

		#region GridDashedVert property
		[CategoryAttribute("DataGraph Grid")]
		[DescriptionAttribute("GridDashedVert access.")]
		public bool GridDashedVert {
			get { return m_AxisX.ShowGridDashed;}
			set { m_AxisX.ShowGridDashed = value; }
		}
		#endregion


		#region GridColor property
		[CategoryAttribute("DataGraph Grid")]
		[DescriptionAttribute("Grid color access.")]
		public Color GridColor {
			// Setting GridColor colours the grid of both Y axes and the X axis, while reading it
			// returns the active Y axis colour; GridVertColor alone changes only the X axis.
			get { return this.AxisY.GridColor; }
			set { m_AxisYSeparate.GridColor = value; 
				m_AxisYCombine.GridColor = value; 
				m_AxisX.GridColor = value; 
			}
		}
		#endregion

		#region GridVertColor property
		[CategoryAttribute("DataGraph Grid")]
		[DescriptionAttribute("GridVert color access.")]
		public Color GridVertColor {
			get { return m_AxisX.GridColor; }
			set { m_AxisX.GridColor = value; }
		}
		#endregion

		#region DataBackColor property
		[Category("DataGraph Data Drawing")]
		[Description("DataBackColor access.")]
		public Color DataBackColor {
			get { return m_DataRegion.BackColor; }
			set { m_DataRegion.BackColor = value; }
		}
		#endregion

		#region ViewMode property
		[Category("DataGraph Data Drawing")]
		[Description("View mode (separate or combined channels).")]
		public GraphViewMode ViewMode {
			get { return m_ViewMode; }
			set { 
				 m_ViewMode = value;
				 RefreshDataGraph();
				 m_LabelsControl.PanelContainer.Invalidate();
			}
		}
		#endregion
		#endregion // eof Property group
		
		
		#region Public methods
		#region InvokeDrawData
		/// <summary>
		/// Marshals DrawData onto the control's thread when called from another thread; Invoke
		/// waits for the draw to finish, and any exception it raises is shown in a message box.
		/// </summary>
		public void InvokeDrawData()
		{
			if(this.InvokeRequired)
				try {
					this.Invoke(new DrawDataDelegate(DrawData));
				}
				catch (Exception ex) {
					System.Windows.Forms.MessageBox.Show (ex.Message);
				}
			else
				DrawData();
		}
		#endregion

		#region ResetDataGraph
		/// <summary>
		/// Returns false without touching anything when there is no view or the panel has no area,
		/// since a bitmap of zero width or height cannot be created. Otherwise it reapplies the
		/// channel colours, replaces the bitmap and Graphics with ones of the panel's size, creates
		/// a new tooltip painter bound to them, and lays out every region. The Graphics must exist
		/// before SetupRegions because the axes and title measure their sizes with it.
		/// </summary>
		public bool ResetDataGraph() {
			if(m_DataBufferView == null) // nothing to do
				return false;
			if(PanelGraph.Size.Width <= 0 || PanelGraph.Size.Height <= 0)
				return false;
			// Apply color schema			
			ApplyColorSchema();

			// Recreate image sizes according to new window sizes; the old ones are released first
			if(m_Graphics != null) m_Graphics.Dispose();
			// The Graphics is released before the bitmap it draws into.
			if(m_bitmap != null) m_bitmap.Dispose();
			m_bitmap = new Bitmap(PanelGraph.Size.Width, PanelGraph.Size.Height);
			m_Graphics = Graphics.FromImage(m_bitmap);
			m_pictureRect = m_Graphics.VisibleClipBounds;
			m_ToolTipPainter = new ToolTipPainter(PanelGraph, m_Graphics, m_bitmap);
			
			// Setup drawing helper and resize objects
			DataRegionT.SetupScreenSizes(m_Graphics);
			SetupRegions();

			// Set graphics objects
			m_DataRegion.Graphics = m_Graphics;
			m_AxisX.SetupAxis();
			if(this.AxisY != null)	this.AxisY.SetupAxis();
			
			return true;
		}
		#endregion

		#region DrawData
		/// <summary>
		/// Needs a prior successful ResetDataGraph, since it draws into m_Graphics. It renders into
		/// the bitmap, then invalidates the panel so Paint copies the new image, and keeps the
		/// toolbar above the graph.
		/// </summary>
		public void DrawData() {
			if(m_DrawingSuspended) // drawing is suspended
				return;
			if(m_DataBufferView == null) // nothing to do
				return;

			if(m_DataBufferView.DataBuffer == null) // nothing to do
				return;
			
			if(m_DataBufferView.DataBuffer.Nchan == 0) // nothing to do
				return;
			
			DrawDataOnBitmap();
			PanelGraph.Invalidate();
			if(m_Toolbar != null)	m_Toolbar.BringToFront();
		}
		#endregion

		#region RefreshDataGraph
		/// <summary>
		/// Resets layout even while drawing is suspended, so sizes stay current, but draws only
		/// when drawing is enabled.
		/// </summary>
		public void RefreshDataGraph()
		{
			if(!ResetDataGraph())
				return;
			if(m_DrawingSuspended)
				return;
			InvokeDrawData();
		}
		#endregion

		#region SetCombineScale method
		/// <summary>
		/// Updates the combined range and layout without redrawing, so the caller has to draw
		/// afterwards.
		/// </summary>
		public void SetCombineScale(double minValue, double maxValue) {
			CombineScale.MinValue = minValue;
			CombineScale.MaxValue = maxValue;
			AxisY.SetupAxis();
			SetupRegions();
		}
		#endregion

		#region AdjustYScale
		/// <summary>
		/// Pads the data range by 10 percent outward. With min -5 and max 20 the scale becomes -5.5
		/// to 22; with min 10 and max 20 it becomes 9 to 22, since a positive minimum is scaled by
		/// 0.9.
		/// </summary>
		public void AdjustYScale() {
			if(ViewMode == GraphViewMode.SeparateChannels) // this commad is just for combine views
				return;
			double minValue = GetMinDataValue();
			double maxValue = GetMaxDataValue();
			// Flat data is left alone, and so is the case with no enabled channel, where the
			// minimum stays double.MaxValue and the maximum stays double.MinValue, so their
			// difference is negative.
			if(maxValue - minValue <= 10 * double.Epsilon)
				return;
			
			// Add some space for better looking
			CombineScale.MinValue = minValue < 0 ? minValue * 1.1 : minValue * 0.9;
			// A negative maximum is scaled by 0.9 so it still moves up: -2 becomes -1.8.
			CombineScale.MaxValue = maxValue > 0 ? maxValue * 1.1 : maxValue * 0.9;
			AxisY.SetupAxis();
			SetupRegions();

			InvokeDrawData();
		}
		#endregion

		#region AdjustYMax
		public void AdjustYMax() {
			if(ViewMode == GraphViewMode.SeparateChannels) // this commad is just for combine views
				return;
			double maxValue = GetMaxDataValue();
			// Scaling a zero maximum by 1.1 or 0.9 would add no margin, so it is left alone; nor is
			// double.MinValue, given when no channel is enabled.
			if(Math.Abs(maxValue) <= double.Epsilon || maxValue == double.MinValue)
				return;
			
			// Add some space for better looking
			CombineScale.MaxValue = maxValue > 0 ? maxValue * 1.1 : maxValue * 0.9;
			AxisY.SetupAxis();
			SetupRegions();
			InvokeDrawData();
		}
		#endregion

		#region AdjustYMin
		public void AdjustYMin() {
			if(ViewMode == GraphViewMode.SeparateChannels) // this commad is just for combine views
				return;
			double minValue = GetMinDataValue();
			// A zero minimum gives no margin when scaled; double.MaxValue is what GetMinDataValue
			// returns when no channel is enabled.
			if(Math.Abs(minValue) <= double.Epsilon || minValue == double.MaxValue)
				return;
			
			// Add some space for better looking
			CombineScale.MinValue = minValue < 0 ? minValue * 1.1 : minValue * 0.9;
			AxisY.SetupAxis();
			SetupRegions();
			InvokeDrawData();
		}
		#endregion

		#region SuspendDrawAndResume methods
		public void SuspendDrawing() { m_DrawingSuspended = true; }
		public void ResumeDrawing() { m_DrawingSuspended = false; }
		#endregion


		#region Control manipulation helper methods
		/// <summary>
		/// Lets callers extend the graph's context menu; items are appended after Copy to
		/// clipboard.
		/// </summary>
		public void AddToolStripMenuItem(ToolStripMenuItem menuItem) {
			m_contextMenuStrip.Items.Add(menuItem);
		}
		public void RemoveToolStripMenuItem(ToolStripMenuItem menuItem) {
			m_contextMenuStrip.Items.Remove(menuItem);
		}
		#endregion


		#endregion

		#region Private Methods
		
		/// <summary>
		/// Does nothing before the first successful reset or without a view. It sets the view's
		/// zoom, rebuilds the X axis for the new span and redraws; a hand cursor marks any zoom
		/// other than 1.
		/// </summary>
		void SetZoom(double zoom) {
			if(m_Graphics == null)
				return;
			if(m_DataBufferView == null)
				return;
			m_DataBufferView.Zoom = zoom;
			this.AxisX.SetupAxis();
			InvokeDrawData();
			if(zoom == 1)
				PanelGraph.Cursor = Cursors.Default;
			else
				PanelGraph.Cursor = Cursors.Hand;
			m_ZoomToDisplay = (int)zoom;
		}

		/// <summary>
		/// Each buffer channel gets the next colour from the schema and a default scale of -10 to
		/// 10. The schema is not reset first, so colours continue from its current position until
		/// ApplyColorSchema resets it.
		/// </summary>
		private void CreateDataGraphChannels() {
			if(m_DataBufferView == null)
				return;
			m_DataGraphChannels.Clear();
			foreach(DataChannel channel in m_DataBufferView.Channels) {
				// Without a schema the channels are drawn in the default schema's black.
				Color color = m_ColorSchema != null ? m_ColorSchema.NextColor() : Color.Black;
				DataGraphChannelInfo info = new DataGraphChannelInfo(color, new DataGraphChannelScale(-10.0, 10.0));
				DataGraphChannel dgChannel = new DataGraphChannel(channel, info);
				m_DataGraphChannels.Add(dgChannel);
			}
		}

		/// <summary>
		/// Restarts the schema and recolours every channel in list order, so channel i always
		/// receives the schema's i-th colour; it does nothing while the schema is null or there are
		/// no channels.
		/// </summary>
		private void ApplyColorSchema() {
			if(m_ColorSchema == null || m_DataGraphChannels == null || m_DataGraphChannels.Count == 0)
				return;
			m_ColorSchema.Reset();
			foreach(DataGraphChannel channel in m_DataGraphChannels) {
				channel.ChannelInfo.Color = m_ColorSchema.NextColor();
			}
		}

		/// <summary>
		/// The X axis spans the picture width minus the Y axis width and sits on the bottom edge.
		/// For a 400x300 picture with a 50 pixel Y axis and a 30 pixel X axis, it is 350 wide at y
		/// 270.
		/// </summary>
		private void SetupAxisXRegion() {
			int xSize = (int)(this.m_pictureRect.Width - this.AxisY.Size.Width);
			this.AxisX.Size = new Size(xSize, this.AxisX.Size.Height); 
			this.AxisX.Location = new Point(0, (int)(m_pictureRect.Bottom - this.AxisX.Size.Height));
		}
		/// <summary>
		/// The Y axis fills the height between the title and the X axis at the right edge; with a
		/// 20 pixel title in the 400x300 example it is 250 high at (350, 20).
		/// </summary>
		private void SetupAxisYRegion() {
			int ySize = (int)(m_pictureRect.Height - Title.Size.Height - this.AxisX.Size.Height);
			this.AxisY.Size = new Size(this.AxisY.Size.Width, ySize); 
			this.AxisY.Location = new Point((int)(m_pictureRect.Right - this.AxisY.Size.Width), Title.Size.Height);
		}
		private void SetupTitleRegion() {
			int xSize = (int)(m_pictureRect.Width - this.AxisY.Size.Width);
			Title.Size = new Size(xSize, Title.Size.Height); 
			Title.Location = new Point((int)(m_pictureRect.Left), (int)(m_pictureRect.Top));
		}
		/// <summary>
		/// The data region is what remains: in the example, 350 by 250 starting at (0, 20).
		/// </summary>
		private void SetupDataRegion() {
			m_DataRegion.Rectangle = new Rectangle((int)m_pictureRect.Left, (int)m_pictureRect.Top + Title.Size.Height,
					(int)(m_pictureRect.Width - this.AxisY.Size.Width), (int)m_pictureRect.Height - this.AxisX.Size.Height - Title.Size.Height);
		}
		
		/// <summary>
		/// Uses the title width and Y axis height set just before, so it must run after the title
		/// and Y regions; in the example the corners are (350, 0) 50x20 and (350, 270) 50x30.
		/// </summary>
		private void SetupEmptyRegions() {
			m_EmptyRegions[0] = new GraphRegion(m_DataGraphHelper);
			m_EmptyRegions[0].Rectangle = new Rectangle((int)m_pictureRect.Left + Title.Size.Width, 
						(int)m_pictureRect.Top, AxisY.Size.Width, Title.Size.Height);
			m_EmptyRegions[1] = new GraphRegion(m_DataGraphHelper);
			m_EmptyRegions[1].Rectangle = new Rectangle((int)m_pictureRect.Right - AxisY.Size.Width, 
						(int)m_pictureRect.Top + Title.Size.Height + AxisY.Size.Height, AxisY.Size.Width, AxisX.Size.Height);
		}
		
		/// <summary>
		/// Hands the current Graphics to the axes and title, lets them compute their pixel sizes,
		/// then places the regions in an order where each step uses sizes set by the steps before
		/// it.
		/// </summary>
		private void SetupRegions() {
			this.AxisX.Graphics = this.Graphics;
			this.AxisX.ShowGrid = GridVert;
			if(this.AxisY != null)	this.AxisY.Graphics = this.Graphics;
			Title.Graphics = this.Graphics;
			
			this.AxisX.SetupHeightInPixels();
			if(this.AxisY != null)	this.AxisY.SetupWidthInPixels();
			Title.SetupHeightInPixels();
			
			SetupAxisXRegion();
			SetupAxisYRegion();
			SetupTitleRegion();
			SetupDataRegion();
			SetupEmptyRegions();
			
			// The toolbar's X is the graph panel's left edge relative to this control, found by
			// adding the two split panels' offsets, and it sits in the title band with the title's
			// height.
			if(m_Toolbar != null) {
				m_Toolbar.Location = new Point(SplitContainer_LabelsAndGraph.Panel2.Left + 
					SplitContainer_ControlsAndLabelsGraph.Panel2.Left, Title.Location.Y);
				m_Toolbar.Size = new Size(0, Title.Size.Height);
			}

			// The label pane's up and down buttons take the heights of the title band and the X
			// axis band.
			m_LabelsControl.ButtonUpHeight = Title.Size.Height;
			m_LabelsControl.ButtonDownHeight = AxisX.Size.Height;

		}

		/// <summary>
		/// Draws back to front on the shared Graphics: the corners, the title, the cleared data
		/// region, both axes framing the data rectangle, and the traces last so they paint over the
		/// grid.
		/// </summary>
		private void DrawDataOnBitmap() {
			if(this.m_DataRegion == null)
				return;
			// Erase empty regions
			using(SolidBrush brush = new SolidBrush(this.PanelGraph.BackColor))
			{
				m_Graphics.FillRectangle(brush, m_EmptyRegions[0].Rectangle);
				m_Graphics.FillRectangle(brush, m_EmptyRegions[1].Rectangle);
			}

			this.m_GraphTitle.DrawTitle(m_Active);
			this.m_DataRegion.ClearDataRegion();
			this.m_AxisX.DrawAxis(this.m_DataRegion.Rectangle);
			this.AxisY.DrawAxis(this.m_DataRegion.Rectangle);
			this.m_DataRegion.DrawAllChannels();
		}

		#region GetMaxDataValue
		/// <summary>
		/// Scans only the visible window, from FromScan for SizeInScans scans, of each enabled
		/// channel; with no enabled channel it returns double.MinValue.
		/// </summary>
		private double GetMaxDataValue() {
			double maxValue = double.MinValue;
			foreach(DataGraphChannel channel in Channels)
			if(channel.ChannelInfo.Enabled) {
				for (int scan= 0; scan < m_DataBufferView.SizeInScans; scan++) {
							double value = Convert.ToDouble(channel.Channel.GetData(scan + this.m_DataBufferView.FromScan));
							if(value > maxValue)
								maxValue = value;
				}
			}
			return maxValue;
		}
		#endregion


		#region GetMinDataValue
		/// <summary>
		/// Mirror of GetMaxDataValue; returns double.MaxValue when no channel is enabled.
		/// </summary>
		private double GetMinDataValue() {
			double minValue = double.MaxValue;
			foreach(DataGraphChannel channel in Channels)
			if(channel.ChannelInfo.Enabled) {
				for (int scan= 0; scan < m_DataBufferView.SizeInScans; scan++) {
							double value = Convert.ToDouble(channel.Channel.GetData(scan + m_DataBufferView.FromScan));
							if(value < minValue)
								minValue = value;
				}
			}
			return minValue;
		}
		#endregion

		#region MoveData
		/// <summary>
		/// Moves the view's start scan by the scan distance between two pixel positions. With
		/// FromScan 1000, oldScan 1200 and newScan 1250, Data mode gives 950 and Glass mode gives
		/// 1050. The result is clamped to 0 through buffer size minus view size. It returns false
		/// and skips the redraw when the clamped start does not change.
		/// </summary>
		private bool MoveData(int oldPixelX, int newPixelX, DataMovingMode movingMode) {
			long oldScan = m_DataRegion.PixelToBufferScan(oldPixelX);
			long newScan = m_DataRegion.PixelToBufferScan(newPixelX);
			long newFromScan = m_DataBufferView.FromScan;

			switch(movingMode) {
				case DataMovingMode.Data:
					// moving the data
					newFromScan = DataBufferView.FromScan - newScan + oldScan;
					break;
				case DataMovingMode.Glass:
					// moving the glass
					newFromScan = m_DataBufferView.FromScan + (newScan - oldScan);
					break;
			} // eof switch
			long endScan = m_DataBufferView.DataBuffer.SizeInScans - m_DataBufferView.SizeInScans;
			if(newFromScan < 0)
				newFromScan = 0;
			else if(newFromScan > endScan)
				newFromScan = endScan;
			if(newFromScan == m_DataBufferView.FromScan)
				return false;

			m_DataBufferView.FromScan = newFromScan;
			InvokeDrawData();
			return true;
		} // eof private bool MoveData
		#endregion

		#region ChannelUnderMouse
		/// <summary>
		/// Returns the closest enabled channel only if it lies strictly nearer than eps pixels.
		/// </summary>
		private DataGraphChannel ChannelUnderMouse(Point mousePoint, int eps) {
			int dist;
			DataGraphChannel channel = GetClosestChannel(mousePoint, out dist);
			if(channel != null && dist < eps)
				return channel;
			return null;
		}

		/// <summary>
		/// Compares absolute pixel distances of the enabled channels only; on a tie the earlier
		/// channel wins. With no enabled channel it returns null and minDist stays int.MaxValue.
		/// </summary>
		private DataGraphChannel GetClosestChannel(Point mousePoint, out int minDist) {
			minDist = int.MaxValue;
			int dist = int.MaxValue;
			DataGraphChannel closest = null;
			foreach(DataGraphChannel channel in Channels) {
			if(channel.ChannelInfo.Enabled) {
				dist = m_DataRegion.DistanceFromChannel(mousePoint, channel);		// in pixels
				if(dist < 0) dist = -dist;
					if(dist < minDist) {
						minDist = dist;
						closest = channel;
					}
				}
			}
			return closest;
		}
		#endregion

		#endregion

		#region Events

		/// <summary>
		/// Copies the prepared bitmap unscaled; it matches the panel's size because every resize
		/// rebuilds it.
		/// </summary>
		private void PanelGraph_Paint(object sender, PaintEventArgs e) {
			if(this.m_DataRegion == null || m_bitmap == null)
				return;
			Graphics g = e.Graphics;
			g.DrawImageUnscaled(m_bitmap, 0, 0);
		}


		private void PanelGraph_Resize(object sender, EventArgs e) {
			if(this.m_DataRegion == null) // graph wasn't painted yet
				return;
			RefreshDataGraph();
		}

		#region Context menu
		/// <summary>
		/// Updates the menu each time it opens: the combined-traces check, the zoom caption, the 1x
		/// and Out entries, which are disabled at zoom 1, and the Y-scale entries, which work only
		/// in combined view.
		/// </summary>
		private void m_contextMenuStrip_Opening(object sender, CancelEventArgs e) {
			if(m_DataBufferView == null)
				return;
			m_combinedTracesToolStripMenuItem.Checked = this.m_ViewMode == GraphViewMode.CombineChannels;
			if(m_ZoomToDisplay == 0)
				m_ZoomToDisplay = (int)m_DataBufferView.Zoom;
			m_zoomToolStripMenuItem.Text = "Zoom (" + m_ZoomToDisplay.ToString("###") + "x now)";
			m_1xToolStripMenuItem.Enabled = (this.DataBufferView.Zoom != 1);
			m_outToolStripMenuItem.Enabled = (this.DataBufferView.Zoom != 1);
			m_adjustYScaleToolStripMenuItem.Enabled = (m_ViewMode == GraphViewMode.CombineChannels);
			m_adjustYMaxToolStripMenuItem.Enabled = (m_ViewMode == GraphViewMode.CombineChannels);
			m_adjustYMinToolStripMenuItem.Enabled = (m_ViewMode == GraphViewMode.CombineChannels);
		}

		private void m_combinedTracesToolStripMenuItem_Click(object sender, EventArgs e) {
			if(ViewMode == GraphViewMode.CombineChannels)
				ViewMode = GraphViewMode.SeparateChannels;
			else ViewMode = GraphViewMode.CombineChannels;
		}

		private void m_adjustYScaleToolStripMenuItem_Click(object sender, EventArgs e) {
			AdjustYScale();
		}

		private void m_adjustYMaxToolStripMenuItem_Click(object sender, EventArgs e) {
			AdjustYMax();
		}

		private void m_adjustYMinToolStripMenuItem_Click(object sender, EventArgs e) {
			AdjustYMin();
		}

		/// <summary>
		/// In and Out double or halve the current zoom, so 4 becomes 8 or 2.
		/// </summary>
		private void m_inToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(DataBufferView.Zoom*2);
		}

		private void m_outToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(DataBufferView.Zoom/2);
		}

		private void m_1xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(1);
		}

		private void m_2xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(2);
		}

		private void m_4xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(4);
		}

		private void m_8xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(8);
		}

		private void m_16xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(16);
		}

		private void m_32xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(32);
		}

		private void m_64xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(64);
		}

		private void m_128xToolStripMenuItem_Click(object sender, EventArgs e) {
			SetZoom(128);
		}
		#endregion

		#region Dragging, ValueCoursor, etc.
		/// <summary>
		/// Runs the mouse-down chain and then records the point, which becomes the start of the
		/// next drag delta.
		/// </summary>
		private void PanelGraph_MouseDown(object sender, MouseEventArgs e) {
			if(m_DataRegion == null || m_DataBufferView == null)
				return;

			foreach(BDataMouseEventHandler mouseEventHandler in m_MouseDownEvents) {
				if(mouseEventHandler(sender, e))
					break;
			}
			m_MousePoint = e.Location;
		}

		/// <summary>
		/// Only left-button drags and moves with no button are routed; m_MousePoint is updated
		/// after the chains, so during a chain it still holds the previous position, which MoveData
		/// uses as the drag start.
		/// </summary>
		private void PanelGraph_MouseMove(object sender, MouseEventArgs e) {
			if(m_DataRegion == null || m_DataBufferView == null)
				return;

			// Mouse button down
			switch(e.Button) {
					case MouseButtons.Left:
						foreach(BDataMouseEventHandler mouseEventHandler in m_MouseMoveEvents) {
							if(mouseEventHandler(sender, e))
								break;
						}
						break;

				case MouseButtons.None:
					// Ctrl pressed alone, with no other modifier, enters value-cursor mode on a
					// move; any move without it leaves that mode again before the chain runs.
					if(Control.ModifierKeys == Keys.Control) {
						if(m_MouseMoveMode == MouseMoveMode.Data)
							StartValueCursorMode(e);
					}
					else {
						if(m_MouseMoveMode != MouseMoveMode.Data)
							StopValueCursorMode();
					}
					foreach(BDataMouseEventHandler mouseEventHandler in m_MouseMoveNoButtonEvents) {
						if(mouseEventHandler(sender, e))
							break;
					}
					break;
			}
			m_MousePoint = e.Location;
		}
		
		private void PanelGraph_MouseUp(object sender, MouseEventArgs e) {
			if(m_DataRegion == null || m_DataBufferView == null)
				return;
			foreach(BDataMouseEventHandler mouseEventHandler in m_MouseUpEvents) {
				if(mouseEventHandler(sender, e))
					break;
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Puts the last rendered bitmap on the clipboard; nothing is copied before the first
		/// reset.
		/// </summary>
		private void m_copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e) {
			if(m_bitmap != null)
				Clipboard.SetDataObject(m_bitmap);
		}

		#region MouseMove(left button) Event handlers	(call chain)
		/// <summary>
		/// In Data mode a left drag shifts the view by the distance between the previous and the
		/// current mouse X.
		/// </summary>
		private bool MouseMoveLeftButton_Data(object sender, MouseEventArgs e) {
			if(m_MouseMoveMode != MouseMoveMode.Data)
				return false;
			// Move data
			MoveData(m_MousePoint.X, e.X, m_DataMovingMode);
			return true;
		}

		/// <summary>
		/// Claims left drags in value-cursor mode so no data is moved while the cursor is shown.
		/// </summary>
		private bool MouseMoveLeftButton_ValueCursor(object sender, MouseEventArgs e) {
			if(m_MouseMoveMode != MouseMoveMode.ValueCursor)
				return false;
			return true;
		}
		#endregion

		#region MouseMove(no button) Event handlers		(call chain)
		
		/// <summary>
		/// Outside the data region's X range the move is consumed with no change. Otherwise, near a
		/// channel it shows a tooltip with the name, plus the position and value when close to a
		/// data point; away from channels it hides the tooltip and picks the cursor from the zoom
		/// and moving mode.
		/// </summary>
		private bool MouseMoveNoButton_Data(object sender, MouseEventArgs e) {
			if(m_MouseMoveMode != MouseMoveMode.Data)
				return false;
			
			// Refer to data region
			if(e.Location.X < m_DataRegion.Rectangle.Left || e.Location.X > m_DataRegion.Rectangle.Right)
				return true;
			// Find if the point is near a graph, set the tool tip and change the cursor
			Point point = e.Location;

			// dist between points on the screen:
			int pointDist = (m_DataRegion.Rectangle.Width/(int)m_DataBufferView.SizeInScans)/4;
			// Hit tolerance is a quarter of the pixel spacing between scans, kept within 2 to 4
			// pixels: an 800 pixel region with 100 scans gives 8 / 4 = 2, with 50 scans 16 / 4 =
			// 4, and with 1000 scans integer division gives 0, raised to 2.
			if(pointDist < 2)
				pointDist = 2;
			if(pointDist > 4)
				pointDist = 4;

			DataGraphChannel closestChannel = ChannelUnderMouse(point, pointDist);
			if(closestChannel != null) {
				// displaying and finding tooltip text
				this.PanelGraph.Cursor = Cursors.Default;
				string toolTipText = null;
				// Tool tip based on the mouse position
				if(m_DataRegion.CloseToChannelPoint(point, closestChannel, 4, 4)) {
					long bufferScan = m_DataRegion.PixelToBufferScan(point.X);
					toolTipText = GetChannelToolTipText(closestChannel, bufferScan);
				}
				else {
					// Output just the name of he channel
					toolTipText = GetChannelToolTipText(closestChannel);
				}
				if(toolTipText != null && toolTipText != "") {
					m_toolTip.SetToolTip(PanelGraph, toolTipText);
					m_toolTip.Active = true;
				}
				PanelGraph.Cursor = Cursors.Default;
			}
			else {	// Mouse isn't close to the channels
				m_toolTip.Active = false;
				if(m_DataBufferView.Zoom != 1) {
					switch(m_DataMovingMode) {
						case DataMovingMode.Data:
							PanelGraph.Cursor = m_CursorLapka;
							break;
						case DataMovingMode.Glass:
							break;
					}
				} // eof if zoom != 1
				else
					PanelGraph.Cursor = Cursors.Default;
			}
			return true;
		}
		/// <summary>
		/// Follows the mouse with the cursor on the channel chosen at start, redrawing only when
		/// the mouse crosses into another scan.
		/// </summary>
		private bool MouseMoveNoButton_ValueCursor(object sender, MouseEventArgs e) {
			if(m_MouseMoveMode != MouseMoveMode.ValueCursor)
				return false;
			// restricting movement only if it's inside data region
			if(e.Location.X < m_DataRegion.Rectangle.Left || e.Location.X > m_DataRegion.Rectangle.Right)
				return true;
			long bufferScan = m_DataRegion.PixelToBufferScan(e.Location.X);
			// no any movement, just leave
			if(bufferScan == m_MouseBufferScan)
				return true;

			// erase old
			EraseOldValueCursor();
			m_MouseBufferScan = bufferScan;
			DrawValueCursor();
			return true;
		}
		#endregion


		#region Value cursor voodoo
		/// <summary>
		/// Reversible frames invert the screen, so drawing the same frame again removes it; this
		/// must run with the old scan still in m_MouseBufferScan so it hits the exact square drawn
		/// before.
		/// </summary>
		private void EraseOldValueCursor() {
			m_ToolTipPainter.EraseOld();
			Point point = m_DataRegion.BufferScanToPixel(m_MouseBufferScan, m_MouseChannel);
			DrawReversibleValueCursor(point);
		}
		
		private void DrawValueCursor() {
			Point point = m_DataRegion.BufferScanToPixel(m_MouseBufferScan, m_MouseChannel);
			DrawReversibleValueCursor(point);
			string toolTipText = GetChannelToolTipText(m_MouseChannel, m_MouseBufferScan);
			m_ToolTipPainter.DrawNew(point, toolTipText);
		}
		
		/// <summary>
		/// Draws a 5x5 inverted square centred on the point, from X-2 to X+2; the frame is drawn in
		/// screen coordinates, so the panel point is converted first.
		/// </summary>
		private void DrawReversibleValueCursor(Point point) {
			Point screenPoint = PanelGraph.PointToScreen(point);
			Rectangle pointRect = new Rectangle(screenPoint.X-2, screenPoint.Y-2, 5, 5);
			ControlPaint.DrawReversibleFrame(pointRect, Color.Black, FrameStyle.Thick);
		}
		#endregion

		#region "Get channel value at a specific point" methods
		private string GetChannelToolTipText(DataGraphChannel channel) {
			return channel.Channel.ChannelInfo.Name;
		}
		/// <summary>
		/// Appends the unit position of the scan and the channel's value to the name, for example
		/// "name (1.5, -3.2)", both formatted by ToString in the current culture.
		/// </summary>
		private string GetChannelToolTipText(DataGraphChannel channel, long bufferScan) {
			string toolTipText = GetChannelToolTipText(channel);
			double scanPosition = m_DataBufferView.GetUnitValue(bufferScan);
			double scanValue = Convert.ToDouble(channel.Channel.GetData(bufferScan));
			toolTipText += " (" + scanPosition.ToString() + ", " + scanValue.ToString() + ")";
			return toolTipText;
		}
		#endregion

		#region ValueCursorMode methods
		/// <summary>
		/// Locks onto the closest enabled channel whatever its distance; with none it stays in Data
		/// mode. It needs the tooltip painter made by ResetDataGraph, hides the system cursor and
		/// captures the mouse so moves keep reaching the panel.
		/// </summary>
		private void StartValueCursorMode(MouseEventArgs e) {
			int dist;
			m_MouseChannel = GetClosestChannel(e.Location, out dist); // find the channel under the cursor
			
			if(m_MouseChannel == null) // didn't find a channel
				return;

			m_toolTip.Active = false;
			m_MouseBufferScan = m_DataRegion.PixelToBufferScan(e.Location.X);
			m_ToolTipPainter.Initialize();
			DrawValueCursor();
			m_MouseMoveMode = MouseMoveMode.ValueCursor;
			Cursor.Hide();
			PanelGraph.Capture = true;
		}

		/// <summary>
		/// Undoes StartValueCursorMode; it is reached only after a start that hid the cursor, so
		/// each Cursor.Hide is paired with one Cursor.Show.
		/// </summary>
		private void StopValueCursorMode()  {
			PanelGraph.Capture = false;
			EraseOldValueCursor();
			m_toolTip.Active = false;
			m_MouseMoveMode = MouseMoveMode.Data;
			Cursor.Show();
		}
		#endregion

		#region Private members
		DataMovingMode m_DataMovingMode  =  DataMovingMode.Data;
		/// <summary>
		/// Mouse position from the previous mouse event, the starting point of each drag step.
		/// </summary>
		Point  m_MousePoint		   = new Point(0, 0);
		/// <summary>
		/// Channel and buffer scan where the value cursor was last drawn; EraseOldValueCursor
		/// depends on them staying unchanged until the old square is erased.
		/// </summary>
		DataGraphChannel m_MouseChannel	  = null;
		long m_MouseBufferScan	   = 0;
		#endregion

		#region On click code
		private void PanelGraph_Click(object sender, EventArgs e) {
		            if (m_PanelGraphClick != null)
					m_PanelGraphClick(sender, e); // Event invocation
		}
		#endregion
	}
}
