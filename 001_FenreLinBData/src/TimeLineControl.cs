/*
 * Draws a draggable vertical marker over a DataGraphT's data region at the graph's
 * TimeLinePosition. The marker is a downward triangle at the top and an upward triangle at the
 * bottom, joined by a centre line. It shows the marker's date and time in a tooltip, and a
 * right-click menu moves or hides it. Redrawing goes ChangePosition, then EraseTimeLineImage, then
 * a new position, then DrawTimeLineImage; that calls DrawTimeLine, which calls UpdateImage to
 * rebuild the bitmap and hit-test path, and the old and new strips are invalidated on the graph
 * panel. MouseDown, MouseMove and MouseUp take mouse events in graph-panel coordinates and return
 * true when they used the event. During a left drag a separate DragControl window carries the
 * marker image and updates the graph's TimeLineScan as it moves.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FenreLin;

namespace FenreLin.BData
{
    //--------------------------------------------------------------------------------
    public class TimeLineControl
    {
        /// <summary>
        /// Graph whose position, data region, panel and clock this marker reads and sets.
        /// </summary>
        private DataGraphT m_DataGraph;
        /// <summary>
        /// Shows the marker's date and time, both on hover and while dragging.
        /// </summary>
        ToolTip m_ToolTip;

	    /// <summary>
	    /// True while the unpressed mouse is over the marker path, so MouseMove calls MouseEnter
	    /// and MouseLeave only when this changes.
	    /// </summary>
	    bool m_MouseInside;
        /// <summary>
        /// Set by EraseTimeLineImage and cleared by DrawTimeLineImage; while set, DrawTimeLine
        /// returns without drawing.
        /// </summary>
        bool m_DrawingSuspended;
        /// <summary>
        /// Whether the marker counts as shown; all three mouse handlers ignore events while this is
        /// false.
        /// </summary>
        bool m_Visible;

        /// <summary>
        /// Mouse position from the previous drag event, used to get the horizontal step of each
        /// move.
        /// </summary>
        Point m_MouseLocation;
        /// <summary>
        /// Position before a drag started, put back if the drag ends outside 0 to 100.
        /// </summary>
        double m_TimeLinePositionSaved;

	    /// <summary>
	    /// Panel-coordinate bounds of the marker bitmap; m_Path is relative to this rectangle's
	    /// top-left corner.
	    /// </summary>
	    Rectangle m_TimeLineRectangle;
        Image m_Image;
        /// <summary>
        /// Marker outline in bitmap coordinates, used for drawing, hit testing and the drag window
        /// image.
        /// </summary>
        GraphicsPath m_Path;
        /// <summary>
        /// Marker colour, also handed to the drag window so the dragged copy looks the same.
        /// </summary>
        Color m_Color;

        /// <summary>
        /// Marker width in pixels, replaced in the constructor by a value based on the screen
        /// width.
        /// </summary>
        int m_Width = 10;

        /// <summary>
        /// Drag window, created on left MouseDown and disposed on MouseUp once it has been shown.
        /// </summary>
        DragControl m_DragControl = null;

        //--------------------------------------------------------------------------------
        public TimeLineControl(DataGraphT dataGraph)
        {
            m_DataGraph = dataGraph;

            // Bounds of the screen that shows the graph, so the marker scales with the display.
            Rectangle rect = Screen.GetBounds(m_DataGraph);

            // Takes about 1/140 of the screen width, then forces it odd. For example, 1920 / 140 =
            // 13.7 gives 13, and 13 / 2 * 2 - 1 = 11. An odd width leaves the centre column
            // m_Width / 2 (5 for 11) with equal pixels on each side.
            m_Width = (int)(rect.Width / 140.0);
            m_Width = m_Width / 2 * 2 - 1;

            m_TimeLineRectangle = new Rectangle();
            m_Path = new GraphicsPath();

            m_ToolTip = new ToolTip();
            // The tooltip appears at once and stays up for up to 32 seconds.
            m_ToolTip.InitialDelay = 0;
            m_ToolTip.AutoPopDelay = 32000;

            CreateContextMenu();
        }
        //--------------------------------------------------------------------------------
        private void CreateContextMenu()
        {
            // Builds the right-click menu: Left, Center and Right, a Position at submenu from 0%
            // to 100% in steps of 10, and Hide. Each entry calls ChangePosition with its
            // percentage.
            contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            leftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            centerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            rightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            positionAtToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem0 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem20 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem30 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem40 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem50 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem60 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem70 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem80 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem90 = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem100 = new System.Windows.Forms.ToolStripMenuItem();
            hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            contextMenuStrip.SuspendLayout();

            contextMenuStrip.ShowImageMargin = false;
            contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.leftToolStripMenuItem,
            this.centerToolStripMenuItem,
            this.rightToolStripMenuItem,
            this.positionAtToolStripMenuItem,
            this.hideToolStripMenuItem});
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new System.Drawing.Size(153, 70);

            leftToolStripMenuItem.Name = "leftToolStripMenuItem";
            leftToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            leftToolStripMenuItem.Text = "Left";
            leftToolStripMenuItem.Click += new System.EventHandler(this.leftToolStripMenuItem_Click);

            centerToolStripMenuItem.Name = "centerToolStripMenuItem";
            centerToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            centerToolStripMenuItem.Text = "Center";
            centerToolStripMenuItem.Click += new System.EventHandler(this.centerToolStripMenuItem_Click);

            rightToolStripMenuItem.Name = "rightToolStripMenuItem";
            rightToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            rightToolStripMenuItem.Text = "Right";
            rightToolStripMenuItem.Click += new System.EventHandler(this.rightToolStripMenuItem_Click);

            hideToolStripMenuItem.Name = "hideToolStripMenuItem";
            hideToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            hideToolStripMenuItem.Text = "Hide";
            hideToolStripMenuItem.Click += new System.EventHandler(this.hideToolStripMenuItem_Click);

            // The submenu shows items in the order of this array, not the order they are set up
            // below.
            positionAtToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolStripMenuItem0,toolStripMenuItem10,toolStripMenuItem20,toolStripMenuItem30,toolStripMenuItem40,toolStripMenuItem50,
            toolStripMenuItem60,toolStripMenuItem70,toolStripMenuItem80,toolStripMenuItem90,toolStripMenuItem100});
            
            positionAtToolStripMenuItem.Name = "positionAtToolStripMenuItem";
            positionAtToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            positionAtToolStripMenuItem.Text = "Position at";

            toolStripMenuItem0.Name = "toolStripMenuItem0";
            toolStripMenuItem0.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem0.Text = "0%";
            toolStripMenuItem0.Click += new System.EventHandler(this.toolStripMenuItem0_Click);

            toolStripMenuItem10.Name = "toolStripMenuItem10";
            toolStripMenuItem10.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem10.Text = "10%";
            toolStripMenuItem10.Click += new System.EventHandler(this.toolStripMenuItem10_Click);

            toolStripMenuItem20.Name = "toolStripMenuItem20";
            toolStripMenuItem20.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem20.Text = "20%";
            toolStripMenuItem20.Click += new System.EventHandler(this.toolStripMenuItem20_Click);

            toolStripMenuItem50.Name = "toolStripMenuItem50";
            toolStripMenuItem50.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem50.Text = "50%";
            toolStripMenuItem50.Click += new System.EventHandler(this.toolStripMenuItem50_Click);

            toolStripMenuItem80.Name = "toolStripMenuItem80";
            toolStripMenuItem80.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem80.Text = "80%";
            toolStripMenuItem80.Click += new System.EventHandler(this.toolStripMenuItem80_Click);

            toolStripMenuItem90.Name = "toolStripMenuItem90";
            toolStripMenuItem90.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem90.Text = "90%";
            toolStripMenuItem90.Click += new System.EventHandler(this.toolStripMenuItem90_Click);

            toolStripMenuItem30.Name = "toolStripMenuItem30";
            toolStripMenuItem30.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem30.Text = "30%";
            toolStripMenuItem30.Click += new System.EventHandler(this.toolStripMenuItem30_Click);

            toolStripMenuItem40.Name = "toolStripMenuItem40";
            toolStripMenuItem40.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem40.Text = "40%";
            toolStripMenuItem40.Click += new System.EventHandler(this.toolStripMenuItem40_Click);

            toolStripMenuItem60.Name = "toolStripMenuItem60";
            toolStripMenuItem60.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem60.Text = "60%";
            toolStripMenuItem60.Click += new System.EventHandler(this.toolStripMenuItem60_Click);

            toolStripMenuItem70.Name = "toolStripMenuItem70";
            toolStripMenuItem70.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem70.Text = "70%";
            toolStripMenuItem70.Click += new System.EventHandler(this.toolStripMenuItem70_Click);

            toolStripMenuItem100.Name = "toolStripMenuItem100";
            toolStripMenuItem100.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem100.Text = "100%";
            toolStripMenuItem100.Click += new System.EventHandler(this.toolStripMenuItem100_Click);

            contextMenuStrip.ResumeLayout();
        }
        //--------------------------------------------------------------------------------
        private void leftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Left, Center and Right are shortcuts for the same 0, 50 and 100 percent that the
            // submenu offers.
            ChangePosition(0);
        }
        //--------------------------------------------------------------------------------
        private void centerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangePosition(50);
        }
        //--------------------------------------------------------------------------------
        private void rightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ChangePosition(100);
        }
        //--------------------------------------------------------------------------------
        private void hideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Hide only erases the marker; it stays hidden until ChangePosition or
            // DrawTimeLineImage draws it again.
            EraseTimeLineImage();
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem0_Click(object sender, EventArgs e)
        {
            ChangePosition(0);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem10_Click(object sender, EventArgs e)
        {
            ChangePosition(10);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem20_Click(object sender, EventArgs e)
        {
            ChangePosition(20);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem30_Click(object sender, EventArgs e)
        {
            ChangePosition(30);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem40_Click(object sender, EventArgs e)
        {
            ChangePosition(40);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem50_Click(object sender, EventArgs e)
        {
            ChangePosition(50);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem60_Click(object sender, EventArgs e)
        {
            ChangePosition(60);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem70_Click(object sender, EventArgs e)
        {
            ChangePosition(70);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem80_Click(object sender, EventArgs e)
        {
            ChangePosition(80);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem90_Click(object sender, EventArgs e)
        {
            ChangePosition(90);
        }
        //--------------------------------------------------------------------------------
        private void toolStripMenuItem100_Click(object sender, EventArgs e)
        {
            ChangePosition(100);
        }
        //--------------------------------------------------------------------------------
        public void ChangePosition(double position)
        {
            // The position is a percentage of the data region, 0 to 100. Erasing first repaints
            // the old strip from freshly drawn data before the marker is placed at the new
            // position.
            EraseTimeLineImage();

            m_DataGraph.TimeLinePosition = position;

            DrawTimeLineImage();
        }
        //--------------------------------------------------------------------------------
        public void EraseTimeLineImage()
        {
            // Suspending first makes any DrawTimeLine call during the data redraw do nothing, so
            // the marker is not drawn back onto the bitmap.
            m_DrawingSuspended = true;

            m_DataGraph.DrawDataOnBitmap();

            // Invalidates the rectangle the marker last occupied, so the panel repaints that strip
            // from the redrawn data.
            m_DataGraph.GraphPanel.Invalidate(m_TimeLineRectangle);

            // Once hidden, the mouse handlers stop reacting to the marker.
            m_Visible = false;
        }
        //--------------------------------------------------------------------------------
        public void DrawTimeLineImage()
        {
            // Must be cleared before DrawTimeLine, which otherwise returns at once.
            m_DrawingSuspended = false;

            DrawTimeLine();

            // m_TimeLineRectangle now holds the new bounds computed in UpdateImage, so only the
            // new strip is repainted.
            m_DataGraph.GraphPanel.Invalidate(m_TimeLineRectangle);
        }
        //--------------------------------------------------------------------------------
        public bool Visible
        {
            get { return m_Visible; }
        }
        //--------------------------------------------------------------------------------
        public string DateTimeToString(DateTime dateTime)
        {
            // Adds milliseconds when the master sample rate is above 100, where whole seconds are
            // too coarse.
            string format = "yyyy/MM/dd HH:mm:ss";
            if (m_DataGraph.DataBufferT.Clock.MasterSampleRate > 100.0)
                format = "yyyy/MM/dd HH:mm:ss.fff";

            string timeString = dateTime.ToString(format);

            // Counts days from midnight of the start date, numbered from 1. For example, a run
            // that starts at 23:00 and a time two hours later are 25 hours past that midnight, so
            // Days is 1 and the text ends in "2day". TimeSpan.Days truncates toward zero, and a
            // negative count is printed without the +1.
            DateTime startDateTime = m_DataGraph.DataBufferT.Clock.StartDateTime;
            DateTime dateOnlyStartDateTime = new DateTime(startDateTime.Year, startDateTime.Month,startDateTime.Day);
            int day = (dateTime-dateOnlyStartDateTime).Days;

            if ( day >= 0 )
                timeString += " - " + (day+1).ToString() + "day";
            else
                timeString += " - " + day.ToString() + "day";

            return timeString;
        }
        //--------------------------------------------------------------------------------
        public DateTime TimeLineDateTime
        {
            get
            {
                return m_DataGraph.TimeLineDateTime;
            }
        }
        //--------------------------------------------------------------------------------
        public bool Contains(Point point)
        {
            // m_Path is in bitmap coordinates, so the panel point is moved into that frame first;
            // point is a struct copy, so the caller's value is not changed.
            point.X = point.X - m_TimeLineRectangle.Location.X;
            point.Y = point.Y - m_TimeLineRectangle.Location.Y;

            return m_Path.IsVisible(point);
        }
        //--------------------------------------------------------------------------------
        private void MouseEnter()
        {
            // Shows the time at the marker's centre column, left edge plus half the width, so it
            // matches the pixel the marker stands for.
            DateTime dateTime = m_DataGraph.DataRegion.PixelToDateTime(m_TimeLineRectangle.Location.X+m_Width/2);

            string timeString = DateTimeToString(dateTime);

 	        // Puts the tooltip just right of the marker at the top of the panel.
 	        m_ToolTip.Show(timeString, m_DataGraph.GraphPanel, new Point(m_TimeLineRectangle.Location.X+m_Width, 0));

            m_DataGraph.GraphPanel.Cursor = Cursors.Arrow;
            m_MouseInside = true;
        }
        //--------------------------------------------------------------------------------
        private void MouseLeave()
        {
            m_ToolTip.Hide(m_DataGraph.GraphPanel);
            m_MouseInside = false;
        }
        //--------------------------------------------------------------------------------
        public bool MouseDown(object sender, MouseEventArgs e)
        {
            // Clicks are taken only when the marker is shown and the point falls on its path;
            // otherwise false lets the caller handle the click.
            if (!Visible)
                return false;

            if (!Contains(e.Location))
                return false;

            switch ( e.Button )
            {
	            case MouseButtons.Left:

                    // Starting point for the horizontal steps that MouseMove computes.
                    m_MouseLocation = e.Location;

                    // Disposes any drag window left from a press that never moved, since MouseUp
                    // only cleans up windows that were shown.
                    if (m_DragControl != null)
                        m_DragControl.Dispose();
                    m_DragControl = new DragControl();

                    m_DragControl.Opacity = 1;

                    Color backColor = m_DataGraph.DataRegion.BackColor;

                    // The drag window gets an image of the same path and colour, over the data
                    // region's background.
                    m_DragControl.CreateImageFromPath(m_Image.Width, m_Image.Height, backColor, m_Color, m_Path);

                    // Places the window exactly over the marker on screen; it stays hidden until
                    // the first drag move.
                    m_DragControl.Location = m_DataGraph.GraphPanel.PointToScreen(m_TimeLineRectangle.Location);

                    m_DragControl.Dragging = true;

                    return true;

	            case MouseButtons.Right:

                    // Opens the menu at the click point on the graph panel.
                    contextMenuStrip.Show(m_DataGraph.GraphPanel, e.Location);

                    return true;
            }
            return false;
        }
        //--------------------------------------------------------------------------------
        public bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!Visible)
                return false;

            switch ( e.Button )
            {
                // No button pressed means hovering: returns true only while over the marker,
                // calling MouseEnter or MouseLeave when the pointer crosses its edge.
                case MouseButtons.None:

                    if ( !Contains(e.Location) )
                    {
                        if(m_MouseInside)
                            MouseLeave();
                        
                        return false;
                    }

                    if(!m_MouseInside)
                        MouseEnter();

                    return true;

	            case MouseButtons.Left:

                    // A left-button move counts as a drag only when MouseDown on the marker
                    // started one.
                    if ( m_DragControl == null || !m_DragControl.Dragging )
                        return false;

                    // On the first drag move the window is still hidden. The marker is erased from
                    // the graph, but m_Visible is set back to true so MouseMove and MouseUp keep
                    // handling the drag. The hover tooltip is hidden and the current position is
                    // saved in case it has to be restored.
                    if ( !m_DragControl.Visible )
                    {
                        EraseTimeLineImage();

                        m_Visible = true;

                        m_ToolTip.Hide(m_DataGraph.GraphPanel);

                        m_TimeLinePositionSaved = m_DataGraph.TimeLinePosition;
                    }

                    // Only the horizontal step is used; the window's Y never changes, so the
                    // marker moves along the time axis only.
                    int dx = e.Location.X - m_MouseLocation.X;
                    m_MouseLocation = e.Location;

                    m_DragControl.Location = new Point(m_DragControl.Location.X + dx, m_DragControl.Location.Y);

                    m_DragControl.Show();

                    Point clientLocation = m_DataGraph.GraphPanel.PointToClient(m_DragControl.Location);
                    // Converts the window's screen position back to panel coordinates and uses its
                    // centre column, as MouseEnter does, to set the graph's scan.
                    m_DataGraph.TimeLineScan = m_DataGraph.DataRegion.PixelToScan(clientLocation.X+m_Width/2);

                    string timeString = DateTimeToString(TimeLineDateTime);
                    // The offset is relative to the drag window, so -Y lifts the tooltip to the
                    // top of the panel, level with the hover tooltip.
                    Point p = new Point(m_Width, -m_TimeLineRectangle.Location.Y);
                    m_ToolTip.Show(timeString, m_DragControl, p);

                    return true;
            }
            return false;
        }
        //--------------------------------------------------------------------------------
        public bool MouseUp(object sender, MouseEventArgs e)
        {
            if (!Visible)
                return false;

            // A press with no drag move leaves the window hidden, so this returns false and that
            // window is disposed on the next MouseDown.
            if ( m_DragControl == null || !m_DragControl.Visible )
                return false;

            // Removes the drag window and its tooltip before the marker is redrawn in the graph.
            m_ToolTip.Hide(m_DragControl);

            m_DragControl.Hide();
            m_DragControl.Dragging = false;
            m_DragControl.Dispose();
            m_DragControl = null;

            // A position inside 0 to 100 redraws the marker where it was dropped. Otherwise the
            // saved position is restored, but the marker stays hidden until something draws it
            // again.
            if ( m_DataGraph.TimeLinePosition <= 100 && m_DataGraph.TimeLinePosition >= 0 )
                DrawTimeLineImage();
            else
            {
                m_DataGraph.TimeLinePosition = m_TimeLinePositionSaved;

                m_Visible = false;
            }

            return true;
        }
        //--------------------------------------------------------------------------------
        public void DrawTimeLine()
        {
            // Draws into the data region's Graphics only; DrawTimeLineImage invalidates the panel
            // so the change appears.
            if (m_DrawingSuspended)
                return;

            UpdateImage();

            m_DataGraph.DataRegion.Graphics.DrawImageUnscaled(m_Image, m_TimeLineRectangle.Location );

            m_Visible = true;
        }
        //--------------------------------------------------------------------------------
        private void UpdateImage()
        {
            // Centres the strip on the marker's pixel. For example, width 11 at pixel 200 gives a
            // left edge of 195, with centre column 195 + 5 = 200. It spans the full height of the
            // data region.
            m_TimeLineRectangle.Location = new Point(m_DataGraph.TimeLinePixelX - m_Width/2, m_DataGraph.DataRegion.Location.Y);
            m_TimeLineRectangle.Size = new Size(m_Width, m_DataGraph.DataRegion.Size.Height);

            // Frees the previous bitmap before replacing it, since a new one is built on every
            // draw.
            if (m_Image != null)
                m_Image.Dispose();
            m_Image = new Bitmap(m_TimeLineRectangle.Width, m_TimeLineRectangle.Height);
            Graphics graphics = Graphics.FromImage(m_Image);

            // Alpha 160 of 255 lets the data show through the marker.
            m_Color = Color.FromArgb(160, Color.Green);

            // Downward triangle whose height equals the width, with its tip on the centre column.
            // bottomTriangle mirrors it at the bitmap's bottom edge, pointing up.
            Point[] topTriangle = {  new Point(0, 0),
                                new Point(m_Width, 0), 
                                new Point(m_Width/2, m_Width),
                                new Point(0, 0)};
            
            int y = m_Image.Size.Height;

            Point[] bottomTriangle = { new Point(0, y),
                                new Point(m_Width, y), 
                                new Point(m_Width/2, y-m_Width),
                                new Point(0,  y)};

            // The same path object serves drawing, Contains and the drag window, so it is reset to
            // hold only the current shape.
            m_Path.Reset();

            m_Path.AddPolygon(topTriangle);
            // Centre line joining the two triangles, running 10 pixels in from each edge.
            m_Path.AddLine(new Point(m_Width/2, 10), new Point(m_Width/2, y-10));
            m_Path.AddPolygon(bottomTriangle);
         
            // The fill, then an outline in the same colour, so the triangle edges are drawn as
            // well.
            using (SolidBrush brush = new SolidBrush(m_Color))
                graphics.FillPath(brush, m_Path);
            using (Pen pen = new Pen(m_Color))
                graphics.DrawPath(pen, m_Path);
            graphics.Dispose();
        }

        /// <summary>
        /// Menu objects created in CreateContextMenu and opened by a right click in MouseDown.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem leftToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem centerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem positionAtToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem0;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem20;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem30;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem40;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem50;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem60;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem70;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem80;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem90;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem100;
        private System.Windows.Forms.ToolStripMenuItem hideToolStripMenuItem;
    }
}
