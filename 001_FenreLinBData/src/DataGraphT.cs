/*
 * Plots the channels of a DataBufferView as a Windows Forms control. Each redraw paints a title,
 * two axes, a data region, two corner fillers and a time line into an off-screen bitmap, and the
 * Paint handler only copies that bitmap to the panel. Setting DataBufferView builds the channel
 * list. ResetDataGraph must then run before DrawData, because it creates the bitmap and Graphics
 * and lays out every region from the panel size. Mouse handlers drive panning, thresholds,
 * tooltips and dragging the control within its exam container. Zoom and panning can mirror into
 * one linked graph, and linkedActionsLocked stops the two graphs calling each other back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Collections.Generic;

namespace FenreLin.BData
{
    /// <summary>
    /// Summary description for DataGraphT.
    /// </summary>
    public class DataGraphT : System.Windows.Forms.UserControl
    {
        #region delegates & events
        /// <summary>
        /// Raised by the TimeLinePosition and TimeLineScan setters only when the value actually
        /// changes. The constructor subscribes the labels control, so labels can update when the
        /// time line moves.
        /// </summary>
        public event OnTimeLineChangedHandler OnTimeLineChanged;
        [Category("Mouse"), Description("Fired when mouse button released.")]
        public event System.Windows.Forms.MouseEventHandler MouseUp;
        [Category("Mouse"), Description("Fired when mouse button pressed.")]
        public event System.Windows.Forms.MouseEventHandler MouseDown;
        [Category("Action"), Description("Fired on mouse click.")]
        public event System.EventHandler Click;
        [Category("DataGraph events"), Description("Fired on threshold changed.")]
        public event ThresholdChangedHandler ThresholdChanged;
        /// <summary>
        /// Raises ThresholdChanged with the given index and value. With no subscribers it does
        /// nothing.
        /// </summary>
        public void OnThresholdChanged(int thresholdIndex, double thresholdValue)
        {
            if (ThresholdChanged != null)
                ThresholdChanged(thresholdIndex, thresholdValue);
        }
        [Category("DataGraph events"), Description("Fired when mouse is on channel trace.")]
        public event ChannelLabelAtDateTimeDelegate OnMouseOnChannel;
        [Category("DataGraph events"), Description("Fired when mouse is on channel trace.")]
        public event ChannelLabelAtDateTimeDelegate OnDrawChannelLabel;
        [Category("DataGraph events"), Description("Fired on Show Info clicked.")]
        public event OnShowInfoHandler OnShowInfo;
        #endregion
        #region properties
        /// <summary>
        /// Scale for combined-channel mode. The Adjust Y menu handlers change its MinValue and
        /// MaxValue in place and then redraw.
        /// </summary>
        public DataGraphChannelScale CombineScale
        {
            get
            {
                return combineScale;
            }
            set
            {
                combineScale = value;
            }
        }

        /// <summary>
        /// Zoom applied by the "Zoom default" menu item. The popup handler disables that item while
        /// the current zoom already equals this value. It starts at 1.0.
        /// </summary>
        public double DefaultZoom
        {
            get
            {
                return defaultZoom;
            }
            set
            {
                defaultZoom = value;
            }
        }
        
        /// <summary>
        /// Width of the channel labels panel, read and written as the splitter distance of the
        /// labels/graph split container.
        /// </summary>
        public int CurrentLabelsWidth
        {
            get
            {
                return this.splitContainer_LabelsAndGraph.SplitterDistance;
            }

            set
            {
                this.splitContainer_LabelsAndGraph.SplitterDistance = value;
            }
        }        
        
        /// <summary>
        /// Only stores a flag; setting it does not collapse or expand the events list panel.
        /// menuItemEventList_Click sets it after toggling the panel, so it mirrors the panel state
        /// there.
        /// </summary>
        public bool EventListVisible
        {
            get
            {
                return eventListVisible;
            }
            set
            {
                eventListVisible = value;
            }
        }
        
        public DataGraphHelper DataGraphHelper
        {
            get
            {
                return dataGraphHelper;
            }
            set
            {
                dataGraphHelper = value;
            }
        }
      

        public ToolTip ToolTip
        {
            get
            {
                return m_ToolTip;
            }
        }
        
        /// <summary>
        /// Shared drawing style for events whose type is unspecified. The Events* properties below
        /// read and write this object, and SetupEvents hands it to the buffer's event list.
        /// </summary>
        public GraphElement UnspecifiedEventTypeGraphElement
        {
            get
            {
                return unspecifiedEventTypeGraphElement;
            }
            set
            {
                unspecifiedEventTypeGraphElement = value;
            }
        }
                
        #region shares
        /// <summary>
        /// Changes here affect the event drawing only once SetupEvents assigns this element to the
        /// buffer's unspecified event type. For that reason SetFont and SetFontSizes call
        /// SetupEvents after setting it.
        /// </summary>
        [Category("DataGraph Events"), Description("EventsFont access.")]
        public Font EventsFont
        {
            get
            {
                return unspecifiedEventTypeGraphElement.TextFont;
            }
            set
            {
                unspecifiedEventTypeGraphElement.TextFont = value;
            }
        }
        
        [Category("DataGraph Events"), Description("EventsBackColor access.")]
        public Color EventsBackColor
        {
            get
            {
                return unspecifiedEventTypeGraphElement.BackColor;
            }
            
            set
            {
                unspecifiedEventTypeGraphElement.BackColor = value;
            }
        }
       
        [Category("DataGraph Events"), Description("EventsForeColor access.")]
        public Color EventsForeColor
        {
            get
            {
                return unspecifiedEventTypeGraphElement.TextColor;
            }
            
            set
            {
                unspecifiedEventTypeGraphElement.TextColor = value;
            }
        }
        
        /// <summary>
        /// A bar counts as shown when the element has a Pen. The setter builds the pen from the
        /// current TextColor, so a later EventsForeColor change does not recolor the bar until this
        /// property is set again.
        /// </summary>
        [Category("DataGraph Events"), Description("EventsForeColor access.")]
        public bool EventsBar
        {
            get
            {
                return unspecifiedEventTypeGraphElement.Pen != null;
            }
            
            set
            {
                unspecifiedEventTypeGraphElement.Pen = value ? new Pen( unspecifiedEventTypeGraphElement.TextColor ) : null;
            }
        }

        /// <summary>
        /// Reads the list's Font but writes through ChangeFont rather than assigning Font directly.
        /// </summary>
        [Category("DataGraph EventsList"), Description("EventsListFont access.")]
        public Font EventsListFont
        {
            get
            {
                return eventsListControl.Font;
            }

            set
            {
                eventsListControl.ChangeFont(value);
            }
        }
        
        [Category("DataGraph Labels"), Description("LabelsBackColor access.")]
        public Color LabelsBackColor
        {
            get
            {
                return this.labelsControl.BackColor;
            }
            
            set
            {
                this.labelsControl.BackColor = value;
            }
        }
        
        [Category("DataGraph Labels"), Description("LabelsFont access.")]
        public Font LabelsFont
        {
            get
            {
                return this.labelsControl.TextFont;
            }
            
            set
            {
                this.labelsControl.TextFont = value;
            }
        }
       
        [Category("DataGraph Labels"), Description("LabelsForeColor access.")]
        public Color LabelsForeColor
        {
            get
            {
                return this.labelsControl.TextColor;
            }
            
            set
            {
                this.labelsControl.TextColor = value;
            }
        }
        
        [Category("DataGraph Title"), Description("TitleBackColor access.")]
        public Color TitleBackColor
        {
            get
            {
                return graphTitle.BackColor;
            }
            
            set
            {
                graphTitle.BackColor = value;
            }
        }
        
        [Category("DataGraph Title"), Description("TitleFont access.")]
        public Font TitleFont
        {
            get
            {
                return graphTitle.TextFont;
            }
            
            set
            {
                graphTitle.TextFont = value;
            }
        }
        
        [Category("DataGraph Title"), Description("TitleForeColor access.")]
        public Color TitleForeColor
        {
            get
            {
                return graphTitle.TextColor;
            }
            
            set
            {
                graphTitle.TextColor = value;
            }
        }
        
        [Category("DataGraph AxisX"), Description("AxisXBackColor access.")]
        public Color AxisXBackColor
        {
            get
            {
                return axisX.BackColor;
            }
            
            set
            {
                axisX.BackColor = value;
            }
        }
        
        [Category("DataGraph AxisX"), Description("AxisXFont access.")]
        public Font AxisXFont
        {
            get
            {
                return axisX.TextFont;
            }
            
            set
            {
                axisX.TextFont = value;
            }
        }
        
        [Category("DataGraph AxisX"), Description("AxisXForeColor access.")]
        public Color AxisXForeColor
        {
            get
            {
                return axisX.TextColor;
            }
            
            set
            {
                axisX.TextColor = value;
            }
        }
        
        /// <summary>
        /// The getter reads whichever Y axis the current view mode selects. The setter writes both
        /// the separate and combined axes, so the style survives a ViewMode switch. The AxisY font,
        /// color and grid properties below follow the same pattern.
        /// </summary>
        [Category("DataGraph AxisY"), Description("AxisYBackColor access.")]
        public Color AxisYBackColor
        {
            get
            {
                return AxisY.BackColor;
            }
            
            set
            {
                axisYSeparate.BackColor = value;
                axisYCombine.BackColor = value;
            }
        }
        
        [Category("DataGraph AxisY"), Description("AxisYFont access.")]
        public Font AxisYFont
        {
            get
            {
                return AxisY.TextFont;
            }
            
            set
            {
                axisYSeparate.TextFont = value;
                axisYCombine.TextFont = value;
            }
        }
        
        [Category("DataGraph AxisY"), Description("AxisYForeColor access.")]
        public Color AxisYForeColor
        {
            get
            {
                return AxisY.TextColor;
            }
            
            set
            {
                axisYSeparate.TextColor = value;
                axisYCombine.TextColor = value;
            }
        }
        
        /// <summary>
        /// Vertical grid lines belong to the time (X) axis, horizontal ones to the Y axes.
        /// </summary>
        [Category("DataGraph Grid"), Description("Grid access.")]
        public bool GridVert
        {
            get
            {
                return axisX.ShowGrid;
            }
            
            set
            {
                axisX.ShowGrid = value;
            }
        }

        [Category("DataGraph Grid"), Description("Grid access.")]
        public bool GridHorz
        {
            get
            {
                return AxisY.ShowGrid;
            }
            
            set
            {
                axisYSeparate.ShowGrid = value;
                axisYCombine.ShowGrid = value;
            }
        }
        
        [Category("DataGraph Grid"), Description("GridDashedHorz access.")]
        public bool GridDashedHorz
        {
            get
            {
                return AxisY.ShowGridDashed;
            }
            
            set
            {
                axisYSeparate.ShowGridDashed = value;
                axisYCombine.ShowGridDashed = value;
            }
        }
        
        [Category("DataGraph Grid"), Description("GridDashedVert access.")]
        public bool GridDashedVert
        {
            get
            {
                return axisX.ShowGridDashed;
            }
            
            set
            {
                axisX.ShowGridDashed = value;
            }
        }

        /// <summary>
        /// The getter reads the active Y axis, but the setter writes the X axis too. To give
        /// vertical lines their own color, set GridVertColor after this property, since it
        /// overwrites only the X axis.
        /// </summary>
        [Category("DataGraph Grid"), Description("Grid color access.")]
        public Color GridColor
        {
            get
            {
                return AxisY.GridColor;
            }
            
            set
            {
                axisYSeparate.GridColor = value;
                axisYCombine.GridColor = value;
                axisX.GridColor = value;
            }
        }
        
        [Category("DataGraph Grid"), Description("GridVert color access.")]
        public Color GridVertColor
        {
            get
            {
                return axisX.GridColor;
            }
            
            set
            {
                axisX.GridColor = value;
            }
        }
        
        [Category("DataGraph Data Drawing"), Description("DataBackColor access.")]
        public Color DataBackColor
        {
            get
            {
                return dataRegion.BackColor;
            }
            
            set
            {
                dataRegion.BackColor = value;
            }
        }
        #endregion
        #endregion
        #region events

        #endregion
        #region methods
        /// <summary>
        /// Invalidates only the panel area. The bitmap is not redrawn, so the area is repainted
        /// from whatever the bitmap already holds.
        /// </summary>
        public void InvalidateRect(Rectangle rect)
        {
            this.panelGraph.Invalidate(rect);
        }
        
        /// <summary>
        /// While suspended, DrawData returns at once. RefreshDataGraph still rebuilds the bitmap
        /// and layout but skips the draw, so the panel shows a blank bitmap until drawing resumes
        /// and DrawData runs.
        /// </summary>
        public void SuspendDrawing()
        {
            drawingSuspended=true;
        }
        
        public void ResumeDrawing()
        {
            drawingSuspended=false;
        }
        
        /// <summary>
        /// Assigns the given scale to every channel's ChannelInfo. Channels added later by
        /// CreateDataGraphChannels get the default -10..10 scale instead.
        /// </summary>
        public void SetupChannelScales(DataGraphChannelScale channelScale)
        {
            foreach (DataGraphChannel c in Channels)
                c.ChannelInfo.Scale = channelScale;
        }
        
        /// <summary>
        /// Picks the last two items of the data-region context menu by position. Adding or
        /// reordering items at the end of that menu changes which items this shows or hides.
        /// </summary>
        public void EnableCombinedTracesMenuItems(bool val)
        {
            contextMenuDataRegion.MenuItems[contextMenuDataRegion.MenuItems.Count - 1].Visible = val;
            contextMenuDataRegion.MenuItems[contextMenuDataRegion.MenuItems.Count - 2].Visible = val;
        }


        /// <summary>
        /// Pushes the shared unspecified-event style into the current buffer's event list. It needs
        /// a DataBufferView whose buffer is a DataBufferT, because DataBufferT dereferences the
        /// view.
        /// </summary>
        public void SetupEvents()
        {
            this.DataBufferT.Events.UnspecifiedEventType.GraphElement = unspecifiedEventTypeGraphElement;
        }

        /// <summary>
        /// The order matters because each step reads sizes the previous ones set: pixel heights and
        /// widths first, then the X axis, Y axis, title, data area and corners. Example: a 400x300
        /// picture, Y axis 50 wide, X axis 30 high, title 20 high. The X axis becomes 350x30 at
        /// (0,270), the Y axis 50x250 at (350,20), the title 350x20 at (0,0), the data area
        /// (0,20,350,250), and the corners (350,0,50,20) and (350,270,50,30).
        /// </summary>
        public void SetupRegions()
        {
            // Graphics is created by ResetDataGraph, which calls this method only after creating
            // it. Calling SetupRegions on its own before the first reset hands the regions a null
            // Graphics.
            AxisX.Graphics = Graphics;
            AxisX.ShowGrid = GridVert;
            if (AxisY != null)
            {
                AxisY.Graphics = Graphics;
                AxisY.ShowGrid = GridHorz;
            }

            Title.Graphics = Graphics;

            AxisX.SetupHeightInPixels();
            if (AxisY != null)
                AxisY.SetupWidthInPixels();
            Title.SetupHeightInPixels();
            
            SetupAxisXRegion();
            SetupAxisYRegion();
            SetupTitleRegion();
            SetupDataRegion();
            SetupEmptyRegions();
            
            if (toolbar != null)
            {
                // The toolbar is a child of this control, while Title's location is relative to
                // panelGraph. Its X therefore adds the left offsets of both split container
                // panels.
                toolbar.Location = new Point(
                    splitContainer_LabelsAndGraph.Panel2.Left+splitContainer_EventsAndLabelsGraph.Panel2.Left,
                    Title.Location.Y
                );
                toolbar.Size = new Size(0, Title.Size.Height);
            }
            // Keeps the labels control's top and bottom reserved heights equal to the title and
            // X-axis heights.
            labelsControl.ButtonUpHeight = Title.Size.Height;
            labelsControl.ButtonDownHeight = AxisX.Size.Height;
        }
        
        public void SetupAxisXRegion()
        {
            // The X axis spans the picture width minus the Y axis on the right, and sits flush
            // with the picture bottom.
            int w = (int)(pictureRect.Width - AxisY.Size.Width);
            AxisX.Size = new Size(w, AxisX.Size.Height);
            
            AxisX.Location = new Point(
                0, (int)(pictureRect.Bottom - AxisX.Size.Height)
            );
        }
        
        public void SetupAxisYRegion()
        {
            // The Y axis fills the height left between the title above and the X axis below, on
            // the picture's right edge.
            int h = (int)(pictureRect.Height - Title.Size.Height - AxisX.Size.Height);
            
            AxisY.Size = new Size( AxisY.Size.Width, h );
            
            AxisY.Location = new Point(
                (int)(pictureRect.Right - AxisY.Size.Width),
                Title.Size.Height
            );
        }
        
        public void SetupTitleRegion()
        {
            // The title spans the same width as the X axis, at the picture's top-left corner.
            int w = (int)(pictureRect.Width - AxisY.Size.Width);
            
            Title.Size = new Size(w, Title.Size.Height);
            
            Title.Location = new Point(
                (int)pictureRect.Left, (int)pictureRect.Top
            );
        }
        
        /// <summary>
        /// The data area is what remains after the title (top), X axis (bottom) and Y axis (right).
        /// Its Rectangle is later passed to both axes for grid drawing.
        /// </summary>
        public void SetupDataRegion()
        {
            dataRegion.Rectangle = new Rectangle(
                (int)pictureRect.Left, 
                (int)pictureRect.Top+Title.Size.Height,
                (int)(pictureRect.Width-AxisY.Size.Width),
                (int)pictureRect.Height-AxisX.Size.Height-Title.Size.Height
            );
        }
        
        /// <summary>
        /// Builds the two corner rectangles that no element covers: right of the title, and below
        /// the Y axis beside the X axis. New GraphRegion objects are created on each layout.
        /// DrawDataOnBitmap fills both with the panel's back color.
        /// </summary>
        public void SetupEmptyRegions()
        {
            emptyRegions[0]=new GraphRegion(dataGraphHelper);
            emptyRegions[0].Rectangle = new Rectangle(
                (int)pictureRect.Left+Title.Size.Width, 
                (int)pictureRect.Top, 
                AxisY.Size.Width,
                Title.Size.Height
            );
            
            emptyRegions[1]=new GraphRegion(dataGraphHelper);
            emptyRegions[1].Rectangle = new Rectangle(
                (int)pictureRect.Right-AxisY.Size.Width, 
                (int)pictureRect.Top+Title.Size.Height+AxisY.Size.Height, 
                AxisY.Size.Width,
                AxisX.Size.Height
            );
        }
        
        /// <summary>
        /// Returns false when there is no view or when the panel has no area, for example when it
        /// is collapsed. A Bitmap cannot be created with a zero width or height. On success, the
        /// bitmap and layout match the panel's current size.
        /// </summary>
        public bool ResetDataGraph()
        {
            if (dataBufferView == null)
                return false;

            if (panelGraph.Size.Width <= 0 || panelGraph.Size.Height <= 0)
                return false;

            // Restarts the color schema, so channel colors are reassigned from the schema's first
            // color on every reset.
            ApplyColorSchema();
            
            // The old bitmap and its Graphics are released first.
            if (Graphics != null) Graphics.Dispose();
            if (bitmap != null) bitmap.Dispose();
            // The bitmap matches the panel size exactly, because PanelGraph_Paint draws it
            // unscaled at (0,0).
            bitmap = new Bitmap(panelGraph.Size.Width, panelGraph.Size.Height);
            Graphics = Graphics.FromImage(bitmap);
            
            // For a Graphics made from a bitmap, the visible clip bounds cover the whole bitmap.
            // pictureRect therefore becomes (0,0,width,height).
            pictureRect = Graphics.VisibleClipBounds;
            DataRegionT.SetupScreenSizes(Graphics);
            
            SetupRegions();

            this.DataRegion.Graphics = Graphics;
            
            // The axes are set up only after SetupRegions has given them their sizes.
            axisX.SetupAxis();
            
            if (AxisY != null)
                AxisY.SetupAxis();
                
            return true;
        }
        
        /// <summary>
        /// Paints one full frame into the bitmap: corners, title, cleared data area, axes with
        /// grid, traces, then the time line on top. It does not touch the screen. DrawData
        /// invalidates the panel afterwards.
        /// </summary>
        public void DrawDataOnBitmap()
        {
            if (dataRegion == null) return;
            
            SolidBrush emptyBrush = new SolidBrush(panelGraph.BackColor);
            Graphics.FillRectangle(
                emptyBrush,
                emptyRegions[0].Rectangle
            );
            
            Graphics.FillRectangle(
                emptyBrush,
                emptyRegions[1].Rectangle
            );
            emptyBrush.Dispose();
            
            
            // The title is drawn in its active style only when this graph's exam component is the
            // active one in its container.
            bool isActive = false;
            if (this.m_ExamComponent != null && this.m_ExamComponent.ExamContainer != null && this.m_ExamComponent.ExamContainer.ActiveExamComponent == m_ExamComponent)
                isActive = true;
            
            graphTitle.DrawTitle(isActive);
        
            dataRegion.ClearDataRegion();

            axisX.DrawAxis(dataRegion.Rectangle);
            
            AxisY.DrawAxis(dataRegion.Rectangle);
            
            dataRegion.DrawStep();
            
            timeLineControl.DrawTimeLine();
        }

        /// <summary>
        /// Skips drawing while suspended, without a view, without a buffer, or when the buffer has
        /// zero channels. Otherwise it renders into the bitmap and asks the panel to repaint from
        /// it.
        /// </summary>
        public void DrawData()
        {
            if (drawingSuspended) return;
            
            // no view on data, or no data in buffer
            if (dataBufferView == null)
                return;
            if (dataBufferView.DataBuffer  == null)
                return;
            if (dataBufferView.DataBuffer.Nchan == 0)
                return;

            DrawDataOnBitmap();
            
            panelGraph.Invalidate();

            // The toolbar overlaps panelGraph, so it is raised again after each invalidate.
            if(toolbar != null)
                toolbar.BringToFront();
        }
        
        /// <summary>
        /// From another thread, Invoke runs DrawData synchronously on the UI thread. An exception
        /// raised there is shown in a message box instead of reaching the caller. On the UI thread,
        /// DrawData runs directly and exceptions propagate normally.
        /// </summary>
        public void InvokeDrawData()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new DrawDataDelegate(DrawData));
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
            else
                DrawData();
        }
        /// <summary>
        /// Same marshalling as InvokeDrawData, but for the full reset-and-draw path.
        /// </summary>
        public void InvokeRefreshDataGraph()
        {
            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new RefreshDataGraphDelegate(RefreshDataGraph));
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
            else
                RefreshDataGraph();
        }
        /// <summary>
        /// Switching sync on also asks the navigator, if one is set, to align the linked components
        /// at once. Switching it off changes only the flag.
        /// </summary>
        public void ToggleSyncMode()
        {
            if (SyncedWithLinked)
                SyncedWithLinked = false;
            else
            {
                SyncedWithLinked = true;
                if (navigator != null)
                    navigator.SyncLinkedComponents();
            }
        }
        
        /// <summary>
        /// The ViewMode setter rebuilds the bitmap and picks the other Y axis, so this toggle
        /// redraws.
        /// </summary>
        public void ToggleViewMode()
        {
            if (this.ViewMode == GraphViewMode.CombineChannels)
                this.ViewMode = GraphViewMode.SeparateChannels;
            else
                this.ViewMode = GraphViewMode.CombineChannels;
        }
        
        /// <summary>
        /// Accepts the same keys as SetFont except "EventList" and "All". Those keys and any
        /// unknown key return null.
        /// </summary>
        public Font GetFont(string fontAwareElement)
        {
            switch(fontAwareElement)
            {
                case "Title": return TitleFont;
                case "ChannelNames": return LabelsFont;
                case "AxisX": return AxisXFont;
                case "AxisY": return AxisYFont;
                case "Events": return EventsFont;
            }
            return null;
        }

        /// <summary>
        /// Only assigns fonts and does not redraw. The "Events" and "All" cases call SetupEvents so
        /// the event style reaches the buffer. FontsUpdate re-lays out and redraws afterwards.
        /// </summary>
        public void SetFont(Font font, string fontAwareElement)
        {
            switch(fontAwareElement)
            {
                case "Title": this.TitleFont=font; break;
                case "ChannelNames": this.LabelsFont=font; break;
                case "AxisX": this.AxisXFont=font; break;
                case "AxisY": this.AxisYFont=font; break;
                case "Events": this.EventsFont=font; this.SetupEvents(); break;
                case "EventList": this.EventsListFont=font; break;
                case "All":
                    this.eventsListControl.ChangeFont(font);
                    this.TitleFont = font;
                    this.LabelsFont = font;
                    this.AxisXFont = font;
                    this.AxisYFont = font;
                    this.EventsFont = font;
                    this.SetupEvents();
                break;
            }
        }
        /// <summary>
        /// Resizes the labels control, re-lays out the regions, refreshes the event style, then
        /// redraws, marshalling to the UI thread if needed.
        /// </summary>
        public void FontsUpdate()
        {
            this.labelsControl.AdjustWidth(100);
            this.SetupRegions();
            this.SetupEvents();
            this.InvokeDrawData();
        }
        /// <summary>
        /// Applies a zoom to this graph only. It resets the X axis and sets the cursor to a hand
        /// whenever zoom is not exactly 1, but it neither redraws nor notifies the linked graph.
        /// The private overload below does both.
        /// </summary>
        public void SetZoom(double zoom)
        {
            if (this.Graphics == null)
                return;
            if (dataBufferView == null)
                return;

            dataBufferView.Zoom = zoom;

            if (axisX == null)
            {
                linkedActionsLocked = false;
                return;
            }

            axisX.SetupAxis();
            
            if (zoom == 1)
                panelGraph.Cursor = Cursors.Default;
            else
                panelGraph.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// The reset runs even while drawing is suspended, so the bitmap always tracks the panel
        /// size. Only the drawing step is skipped.
        /// </summary>
        public void RefreshDataGraph()
        {
            if (!ResetDataGraph())
                return;
            if (drawingSuspended)
                return;
            InvokeDrawData();
        }
        /// <summary>
        /// Lookup order: the OnDrawChannelLabel handler if subscribed, then the buffer's events for
        /// this channel at that moment, then the plain channel name when no event label is found.
        /// </summary>
        public string ChannelLabelAtDateTime(DateTime dateTime, int chIndex)
        {
            if (OnDrawChannelLabel != null)
                return OnDrawChannelLabel(dateTime, chIndex);

            string channelName = Channels[chIndex].Channel.ChannelInfo.Name;
            string s = this.DataEvents.ChannelLabelAtDateTime(dateTime, channelName, chIndex);

            if (s == null)
                return channelName;
            else
                return s;
        }
        /// <summary>
        /// Labels the channel at the time line's current date and time.
        /// </summary>
        public string ChannelLabelAtTimeLine(int chIndex)
        {
            return ChannelLabelAtDateTime(this.DataBufferT.TimeLineDateTime, chIndex);
        }
        /// <summary>
        /// Redraws only the title into the bitmap, then invalidates and synchronously repaints that
        /// area with Update, so a change of active state shows immediately.
        /// </summary>
        public void UpdateCaption()
        {
            bool isActive = false;
            if (this.m_ExamComponent != null && this.m_ExamComponent.ExamContainer != null
                && this.m_ExamComponent.ExamContainer.ActiveExamComponent == m_ExamComponent)
                isActive = true;

            graphTitle.DrawTitle(isActive);
            panelGraph.Invalidate(graphTitle.Rectangle);
            panelGraph.Update();
        }
        #region additional methods
        /// <summary>
        /// Tops up the enabled channels to nMax by enabling disabled channels in list order.
        /// Example: 8 channels with 1 and 4 enabled and nMax 4. NChanSelected is 2, delta is 2, so
        /// channels 0 and 2 are enabled. Nothing changes when the count already reaches nMax.
        /// </summary>
        private void CorrectSelectedChannels(short nMax)
        {
            short nSelected = NChanSelected;
            // NChanSelected reports the full channel count when none is enabled. It reads zero
            // here only when the channel list is empty.
            if (nSelected == 0)
            {
                foreach (DataGraphChannel c in m_DataGraphChannels)
                    c.ChannelInfo.Enabled = true;
                return;
            }
            if (nSelected >= nMax)
                return;
            else
            {
                short delta = (short)(nMax - nSelected);
                foreach (DataGraphChannel c in m_DataGraphChannels)
                {
                    if (delta == 0)
                        break;
                    if (!c.ChannelInfo.Enabled && delta > 0)
                    {
                        c.ChannelInfo.Enabled = true;
                        delta--;
                    }
                }

            }
        }
        
        /// <summary>
        /// Rebuilds the channel list, one entry per view channel in the view's order. Each entry
        /// takes the next schema color and a default scale of -10..10. Any earlier channel settings
        /// are discarded.
        /// </summary>
        private void CreateDataGraphChannels()
        {
            if (dataBufferView == null) return;

            m_DataGraphChannels.Clear();
            foreach (DataChannel c in dataBufferView.Channels)
            {
                // Without a schema the channels are drawn in the default schema's black.
                Color color = m_ColorSchema != null ? m_ColorSchema.NextColor() : Color.Black;
                DataGraphChannelInfo info = new DataGraphChannelInfo(
                    color,
                    new DataGraphChannelScale(-10.0, 10.0)
                );
                DataGraphChannel channel = new DataGraphChannel(c, info);
                m_DataGraphChannels.Add(channel);
            }
        }
        /// <summary>
        /// Restarts the schema and recolors the channels in list order, so channel i gets the
        /// schema's i-th color. It does nothing without a schema or without channels.
        /// </summary>
        private void ApplyColorSchema()
        {
            if (m_ColorSchema == null || m_DataGraphChannels.Count == 0) return;

            m_ColorSchema.Reset();
            foreach (DataGraphChannel c in m_DataGraphChannels)
                c.ChannelInfo.Color = m_ColorSchema.NextColor();
        }
        #region actions
        /// <summary>
        /// linkedActionsLocked stops endless ping-pong between linked graphs. Example: on synced
        /// graph A, A locks, zooms and calls B with cameFromSync true. B zooms if it is synced,
        /// then calls back into A. A is still locked and returns, and B and A then unlock in turn.
        /// </summary>
        private void SetZoom(double zoom, bool cameFromSync)
        {
            if (this.Graphics == null)
                return;
            if (dataBufferView == null)
                return;
            if (linkedActionsLocked)
                return;
            
            linkedActionsLocked = true;
            
            // A call that came from a linked graph is applied here only when this graph is itself
            // synced.
            if (!cameFromSync || SyncedWithLinked)
            {
                dataBufferView.Zoom = zoom;

                if (axisX == null)
                {
                    linkedActionsLocked = false;
                    return;
                }

                this.axisX.SetupAxis();
                this.InvokeDrawData();
                if (zoom == 1.0)
                    panelGraph.Cursor = Cursors.Default;
                else
                    panelGraph.Cursor = Cursors.Hand;
            }
            
            // A request that came from a linked graph is always passed back to it, where the lock
            // on that graph stops it. A local request is passed on only when this graph is synced.
            if (cameFromSync || SyncedWithLinked)
            {
                if (LinkedDataGraph != null)
                    LinkedDataGraph.SetZoom(zoom, true);
            }
            
            linkedActionsLocked = false;
        }
        /// <summary>
        /// Scans the visible window, scans FromScan to FromScan+SizeInScans-1, of enabled channels
        /// only. It returns Double.MinValue when no channel is enabled or the window is empty, and
        /// the Adjust Y handlers test for that value.
        /// </summary>
        private double GetMaxDataValue()
        {
            double maxVal = Double.MinValue;
            
            foreach (DataGraphChannel c in Channels)
            {
                if (!c.ChannelInfo.Enabled)
                    continue;
                
                for (int i = 0; i < dataBufferView.SizeInScans; i++)
                {
                    double val = Convert.ToDouble(c.Channel.GetData(i + dataBufferView.FromScan));
                    if (val > maxVal)
                        maxVal = val;
                }
            }
            
            return maxVal;
        }
        /// <summary>
        /// Mirror of GetMaxDataValue. It returns Double.MaxValue when no enabled channel or no scan
        /// is visible.
        /// </summary>
        private double GetMinDataValue()
        {
            double minVal = Double.MaxValue;

            foreach (DataGraphChannel c in Channels)
            {
                if (!c.ChannelInfo.Enabled)
                    continue;
                
                for (int i = 0; i < dataBufferView.SizeInScans; i++)
                {
                    double val = Convert.ToDouble(c.Channel.GetData(i + dataBufferView.FromScan));
                    if (val < minVal)
                        minVal = val;
                }
            }
            
            return minVal;
        }
        /// <summary>
        /// Pans the view by a pixel drag scaled by (Zoom - 1). Example: a 500-pixel data area, a
        /// 1000-scan view, zoom 3 and a 50-pixel drag give 50/500*1000*2 = 200 scans. At zoom 1 the
        /// delta is 0 and nothing moves. It returns true only when this graph moved. The mouse
        /// handler then updates m_MoveX, so small drags that truncate to 0 scans build up until
        /// they move at least one scan.
        /// </summary>
        private bool MoveGlass(int deltaPixels, bool cameFromSync)
        {
            if (linkedActionsLocked) 
                return false;
                
            bool bMoved = false;
            
            linkedActionsLocked = true;
            
            if (!cameFromSync || SyncedWithLinked)
            {
                int delta = (int)(((double)deltaPixels / dataRegion.Rectangle.Width) * this.DataBufferView.SizeInScans * (this.Zoom - 1));
                
                int newFromScan = (int)(dataBufferView.FromScan + delta);
                
                if (newFromScan < 0) 
                    newFromScan = 0;
                // The start is clamped so the view window stays inside the buffer: at most the
                // buffer size minus the view size.
                if (newFromScan >= this.DataBufferT.SizeInScans - dataBufferView.SizeInScans)
                    newFromScan = (int)(this.DataBufferT.SizeInScans - dataBufferView.SizeInScans);
                    
                if (newFromScan != dataBufferView.FromScan)
                {
                    dataBufferView.FromScan = newFromScan;
                    InvokeDrawData();
                    bMoved = true;
                }
            }
            
            if (cameFromSync || SyncedWithLinked)
            {
                if (LinkedDataGraph != null)
                    LinkedDataGraph.MoveGlass(deltaPixels, true);
            }
            
            linkedActionsLocked = false;
            
            return bMoved;
        }
        /// <summary>
        /// Unlike MoveGlass, this does not forward the move to a linked graph. It redraws only when
        /// the view actually moved.
        /// </summary>
        private bool MoveData(long examScan, int pixel)
        {
            if (linkedActionsLocked)
                return false;

            bool moved = MoveDataBufferView(examScan, pixel);
            if (moved)
            {
                this.InvokeDrawData();
            }
            linkedActionsLocked = false;

            return moved;
        }
        /// <summary>
        /// Shifts the view so that the scan grabbed at mouse-down (examScan) sits under the given
        /// pixel again, in the units PixelToScan returns. Example: grabbed scan 1200, FromScan
        /// 1000, and the pixel now maps to 1250. The offset is 1000 - 1250 + 1200 = 950, so the
        /// view moves back 50.
        /// </summary>
        public bool MoveDataBufferView(long examScan, int pixel)
        {
            long mouseScan = this.DataRegion.PixelToScan(pixel);
            long offset = this.DataBufferView.FromScan - mouseScan + examScan;
            return this.DataBufferView.MoveToBufferScan(offset);
        }
        #endregion
        #region mouse to channel/dateTime
        /// <summary>
        /// Returns the enabled channel with the smallest absolute distance from the point, but only
        /// if that distance is strictly below eps. On a tie, the earlier channel in the list wins
        /// because the comparison is strict.
        /// </summary>
        private DataGraphChannel ChannelUnderMouse(Point mousePoint, int eps)
        {
            int minDistance = int.MaxValue;
            DataGraphChannel channelUnderMouse = null;
            
            foreach (DataGraphChannel c in Channels)
            {
                if (!c.ChannelInfo.Enabled) 
                    continue;
                
                int d = this.DataRegion.DistanceFromChannel(mousePoint, c);
                
                if(d < 0)
                    d = -d;

                if (d < minDistance)
                {
                    minDistance = d;
                    channelUnderMouse = c;
                }
            }
            
            if (minDistance < eps)
                return channelUnderMouse;
            
            return null;
        }
        #endregion
        #region events handling
        /// <summary>
        /// Only copies the prepared bitmap. All drawing happens earlier in DrawDataOnBitmap, so
        /// nothing is shown until the first ResetDataGraph and DrawData.
        /// </summary>
        private void PanelGraph_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (this.dataRegion == null || bitmap == null)
                return;
            
            System.Drawing.Graphics g = e.Graphics;
            g.DrawImageUnscaled(bitmap, 0, 0);
        }
        private void PanelGraph_Click(object sender, System.EventArgs e)
        {
            if (Click != null)
                Click(sender, e);
        }
        private void PanelGraph_DoubleClick(object sender, System.EventArgs e)
        {
        }
        private void PanelGraph_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.DataRegion == null)
                return;

            // The time line gets the first chance at the press. When it handles the press, nothing
            // below runs, including the forwarded MouseDown event.
            if (this.TimeLineControl.MouseDown(sender, e))
                return;

            // The press point and scan are kept for later steps: MoveData pans against
            // m_MouseDownScan, MouseMove and MouseUp test the press point, and the Center menu
            // item reads it.
            m_MouseDownPoint = new Point(e.X, e.Y);
            m_MouseDownScan = this.DataRegion.PixelToScan(e.X);

            // With the right button, the title menu takes priority over the data-region menu.
            // Showing either menu returns before MouseDown is forwarded.
            if (e.Button == MouseButtons.Right)
            {
                if (Title != null)
                {
                    Rectangle titleRect = Title.Rectangle;
                    if (titleRect.Contains(m_MouseDownPoint))
                    {
                        contextMenuTitle.Show((Control)sender, m_MouseDownPoint);
                        return;
                    }
                }

                if (this.DataRegion != null)
                {
                    Rectangle dataRegionRect = this.DataRegion.Rectangle;
                    if (dataRegionRect.Contains(m_MouseDownPoint))
                    {
                        contextMenuDataRegion.Show((Control)sender, m_MouseDownPoint);
                        return;
                    }
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // With the left button, a press on a threshold line starts moving it. A press on
                // the title starts dragging the whole graph, but only when the exam container
                // holds more than one item, so there is somewhere to move it. The drag takes an
                // image of the window for DragControl to show.
                if (this.Thresholds != null && this.Thresholds.Contain(m_MouseDownPoint))
                    this.Thresholds.MouseDown(m_MouseDownPoint);
                else if (Title.Contains(m_MouseDownPoint) 
                    && m_ExamComponent != null && m_ExamComponent.ExamContainer.Items.Count > 1)
                {
                    m_DragControl.CreateImageFromWindow((int)this.Handle);
                    m_DragControl.Location = this.RectangleToScreen(this.Bounds).Location;
                    m_DragControl.Dragging = true;
                }
            }
            
            if (MouseDown != null)
                MouseDown(sender, e);
            
			// Resets the pan reference, so MoveGlass measures the first move from the press
			// position.
			m_MoveX = e.X;
        }
        private void PanelGraph_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.dataRegion == null)
                return;

            // The time line can consume moves just as it consumes presses.
            if (this.TimeLineControl.MouseMove(sender, e))
                return;

            Point mousePoint = new Point(e.X, e.Y);
            // deltaY is measured from the previous move event, not from the press, so a dragged
            // image follows the cursor vertically step by step.
            int deltaY = mousePoint.Y - m_MousePoint.Y;
            m_MousePoint = mousePoint;

            switch (e.Button)
            {
                case MouseButtons.Left:
                {
                    if (m_DragControl.Dragging)
                    {
                        Point loc = m_DragControl.Location;
                        m_DragControl.Location = new Point(loc.X, loc.Y + deltaY);
                        m_DragControl.Show();
                    }
                    else
                    if (this.DataRegion != null)
                    {
                        // The test uses the press point, not the current one. A pan or threshold
                        // drag that started in the data area keeps working after the cursor leaves
                        // it.
                        if (this.DataRegion.Contains(m_MouseDownPoint))
                        {
                            if (Thresholds != null && Thresholds.Contain(m_MouseDownPoint))
                            {
                                Thresholds.MouseMove(m_MousePoint);
                                break;
                            }

                            switch (m_MovingMode)
                            {
                                case MovingMode.Glass:
                                    // m_MoveX advances only when the view really moved, so
                                    // sub-scan movements are not lost.
                                    if (MoveGlass(e.X - m_MoveX, false))
                                        m_MoveX = e.X;
                                    break;
                                case MovingMode.Data:
                                    MoveData(m_MouseDownScan, e.X);
                                    break;
                            }
                        }
                    }

                    break;
                }
                
                // With no button held, the handler updates only the cursor and tooltip: a
                // threshold line, a trace within 2 pixels, or empty data area, each with its own
                // cursor.
                case MouseButtons.None:
                {
                    if (this.Thresholds != null && Thresholds.Contain(m_MousePoint))
                    {
                        panelGraph.Cursor = Cursors.NoMoveVert;
                        m_ToolTip.Active = false;
                    }
                    else if (this.DataRegion != null && this.DataRegion.Rectangle.Contains(m_MousePoint))
                    {
                        DataGraphChannel channelUnderMouse = ChannelUnderMouse(m_MousePoint, 2);
                        if (channelUnderMouse != null)
                        {
                            panelGraph.Cursor = Cursors.Default;
                            DateTime dateTime = this.DataRegion.PixelToDateTime(m_MousePoint.X);
                            string displayedEvent = "";
                            if (OnMouseOnChannel != null)
                                displayedEvent = OnMouseOnChannel(dateTime, channelUnderMouse.Channel.Index);
                            else
                                displayedEvent = this.ChannelLabelAtDateTime(dateTime, channelUnderMouse.Channel.Index);
                                
                            // A null or empty label leaves the tooltip's text and active state as
                            // they were.
                            if (displayedEvent != null && displayedEvent != "")
                            {
                                m_ToolTip.SetToolTip(panelGraph, displayedEvent);
                                m_ToolTip.Active = true;
                            }

                            panelGraph.Cursor = Cursors.Default;
                        }
                        else
                        {
                            m_ToolTip.Active = false;
                            // Over empty data area the cursor shows the current pan mode, but only
                            // when zoomed. At zoom 1 there is nothing to pan.
                            if (Zoom != 1)
                            {
                                switch (m_MovingMode)
                                {
                                    case MovingMode.Glass:
                                        panelGraph.Cursor = m_CursorLapka;
                                        break;
                                    case MovingMode.Data:
                                        panelGraph.Cursor = Cursors.SizeAll;
                                        break;
                                }
                            }
                            else
                                panelGraph.Cursor = Cursors.Default;
                        }
                    }
                    else
                    {
                        panelGraph.Cursor = Cursors.Default;
                        m_ToolTip.Active = false;
                    }
                    
                    break;
                }
            }
        }
        private void PanelGraph_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The time line can consume the release. In that case the MouseUp event is not
            // forwarded.
            if (this.TimeLineControl.MouseUp(sender, e))
                return;
                        
            m_MouseUpPoint = new Point(e.X, e.Y);

            if (e.Button == MouseButtons.Left)
            {
                // A press on the title that never moved leaves the image hidden: the drag ends
                // here too, so a later drag pans.
                m_DragControl.Dragging = false;
                // The threshold test uses the press point, so a threshold drag finishes wherever
                // the button is released.
                if (this.Thresholds != null && Thresholds.Contain(m_MouseDownPoint))
                    Thresholds.MouseUp(m_MouseUpPoint);
                else
                if (m_DragControl.Visible)
                {
                    m_DragControl.Hide();

                    Point loc = m_DragControl.Location;
                    if(m_ExamComponent != null)
                        m_ExamComponent.ExamContainer.ChangeExamComponentLocation(this.ExamComponent, loc);
                }
                else
                if (this.DataRegion != null && navigator != null)
                    if (this.DataRegion.Rectangle.Contains(m_MouseUpPoint) && SyncedWithLinked)
                    {
                        navigator.SyncLinkedComponents();
                    }
            }
            
            if (MouseUp != null)
                MouseUp(sender, e);
        }

        /// <summary>
        /// Centers the navigator on the scan under the point where the right-click opened the menu,
        /// converted to a date and time by the buffer clock.
        /// </summary>
        private void menuItemCenter_Click(object sender, System.EventArgs e)
        {
            if (navigator == null)
                return;

            long scan = this.DataRegion.PixelToScan(m_MouseDownPoint.X);
            DateTime dateTime = this.DataBufferT.Clock.ScanToDateTime(scan);
            navigator.GotoDateTime(dateTime);
        }
        /// <summary>
        /// Wired to both this control and the events list, so a click on either makes this graph's
        /// exam component the active one.
        /// </summary>
        private void DataGraph_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_ExamComponent == null)
                return;

            m_ExamComponent.MakeActive();
        }
        /// <summary>
        /// Zoom in doubles and zoom out halves the current zoom. The popup disables Zoom Out only
        /// when the zoom is exactly 1.
        /// </summary>
        private void menuItemZoomIn_Click(object sender, System.EventArgs e)
        {
            this.SetZoom(dataBufferView.Zoom * 2, false);
        }
        private void menuItemZoomOut_Click(object sender, System.EventArgs e)
        {
            this.SetZoom(dataBufferView.Zoom / 2, false);
        }
        private void menuItemZoom2x_Click(object sender, System.EventArgs e)
        {
            this.SetZoom(2.0, false);
        }
        private void menuItemZoom5x_Click(object sender, System.EventArgs e)
        {
            this.SetZoom(5.0, false);
        }
        private void menuItemZoomDefault_Click(object sender, System.EventArgs e)
        {
            this.SetZoom(DefaultZoom, false);
        }
        private void menuItemUnzoom_Click(object sender, System.EventArgs e)
        {
            this.SetZoom(1f, false);
        }
        private void menuItemSynchronized_Click(object sender, System.EventArgs e)
        {
            this.ToggleSyncMode();
        }
        private void menuItemSynchronizedWhilePlaying_Click(object sender, System.EventArgs e)
        {
            if(SyncedWithLinkedWhilePlaying)
                SyncedWithLinkedWhilePlaying = false;
            else
                SyncedWithLinkedWhilePlaying = true;
        }       
        
        private void menuItemCombined_Click(object sender, System.EventArgs e)
        {
            this.ToggleViewMode();
        }
        /// <summary>
        /// Syncs the menu's check marks and enabled states to the current state each time the menu
        /// opens. Zoom items are disabled by exact equality with their target zoom.
        /// </summary>
        private void contextMenuDataRegion_Popup(object sender, System.EventArgs e)
        {
            this.menuItemSynchronized.Checked = this.SyncedWithLinked;
            this.menuItemSynchronizedWhilePlaying.Checked = this.SyncedWithLinkedWhilePlaying;
            this.menuItemCombined.Checked = this.ViewMode == GraphViewMode.CombineChannels;

            this.menuItemZoomOut.Enabled = this.DataBufferView.Zoom != 1f;
            this.menuItemZoom2x.Enabled = this.DataBufferView.Zoom != 2.0;
            this.menuItemZoom5x.Enabled = this.DataBufferView.Zoom != 5.0;
            this.menuItemZoomDefault.Enabled = this.DataBufferView.Zoom != DefaultZoom;
            this.menuItemUnzoom.Enabled = this.DataBufferView.Zoom != 1f;
            
            if (this.toolbar == null)
                this.menuItemToolbar.Enabled = false;
            else
            {
                this.menuItemToolbar.Enabled = true;
                this.menuItemToolbar.Checked = this.toolbar.Visible;
            }

            this.menuItemVerticalGrid.Checked = this.axisX.ShowGrid;
            this.menuItemHorizontalGrid.Checked = this.AxisY.ShowGrid;
            this.menuItemEventList.Checked = splitContainer_EventsAndLabelsGraph.Panel1Collapsed==false;

            // The Show item's text flips between "Hide" and "Show" with the time line's
            // visibility.
            this.menuItemTimeLine_Show.Text = this.TimeLineControl.Visible ? "Hide" : "Show";

            // The Adjust Y items act on the combined scale only, so they are disabled in
            // separate-channel mode. Their handlers also return early in that mode.
            this.menuItemAdjustYScale.Enabled = this.ViewMode == GraphViewMode.CombineChannels;
            this.menuItemAdjustYMax.Enabled = this.ViewMode == GraphViewMode.CombineChannels;
            this.menuItemAdjustYMin.Enabled = this.ViewMode == GraphViewMode.CombineChannels;
        }
        private void menuItemVerticalGrid_Click(object sender, System.EventArgs e)
        {
            // The axis is toggled, and GridVert is then set to the value the axis already holds.
            this.axisX.ShowGrid = !this.axisX.ShowGrid;
            this.GridVert = this.axisX.ShowGrid;
            this.InvokeDrawData();
        }
        private void menuItemHorizontalGrid_Click(object sender, System.EventArgs e)
        {
            this.AxisY.ShowGrid = !this.AxisY.ShowGrid;
            this.GridHorz = this.AxisY.ShowGrid;
            this.InvokeDrawData();
        }
        /// <summary>
        /// Raises or lowers the combined maximum to leave 10% headroom above the data: 50 becomes
        /// 55 and -50 becomes -45. A maximum of zero, or no enabled channel, leaves the scale
        /// unchanged.
        /// </summary>
        private void menuItemAdjustYMax_Click(object sender, EventArgs e)
        {
            if (ViewMode == GraphViewMode.SeparateChannels) return;

            double maxVal = GetMaxDataValue();
            // Double.MinValue: no channel is enabled, so there is no data to fit.
            if (Math.Abs(maxVal) <= Double.Epsilon || maxVal == Double.MinValue) return;

            combineScale.MaxValue = maxVal > 0 ? maxVal * 1.1 : maxVal * 0.9;
            
            // The Y axis is recomputed before SetupRegions, because the layout reads the axis
            // size.
            this.AxisY.SetupAxis();
            this.SetupRegions();
            this.InvokeDrawData();
        }
        /// <summary>
        /// Sets the combined minimum 10% below the data: -20 becomes -22 and 20 becomes 18. A
        /// minimum of zero, or no enabled channel, leaves the scale unchanged.
        /// </summary>
        private void menuItemAdjustYMin_Click(object sender, EventArgs e)
        {
            if (ViewMode == GraphViewMode.SeparateChannels) return;

            double minVal = GetMinDataValue();
            // Double.MaxValue: no channel is enabled, so there is no data to fit.
            if (Math.Abs(minVal) <= Double.Epsilon || minVal == Double.MaxValue) return;

            combineScale.MinValue = minVal < 0 ? minVal * 1.1 : minVal * 0.9;

            this.AxisY.SetupAxis();
            this.SetupRegions();
            this.InvokeDrawData();
        }
        /// <summary>
        /// Fits both ends with the same 10% margins. It does nothing when the data range is about
        /// zero. It also does nothing when no channel is enabled, since min is then Double.MaxValue
        /// and max Double.MinValue, which gives a negative range.
        /// </summary>
        private void menuItemAdjustYScale_Click(object sender, EventArgs e)
        {
            if (ViewMode == GraphViewMode.SeparateChannels) return;

            double minVal = GetMinDataValue();
            double maxVal = GetMaxDataValue();

            if (maxVal - minVal <= 10 * Double.Epsilon) return;

            combineScale.MinValue = minVal < 0 ? minVal * 1.1 : minVal * 0.9;
            combineScale.MaxValue = maxVal > 0 ? maxVal * 1.1 : maxVal * 0.9;

            this.AxisY.SetupAxis();
            this.SetupRegions();
            this.InvokeDrawData();
        }
        private void PanelGraph_MouseLeave(object sender, System.EventArgs e)
        {
        }
        private void PanelGraph_MouseEnter(object sender, System.EventArgs e)
        {
        }
        private void menuItemToolbar_Click(object sender, System.EventArgs e)
        {
            if (this.toolbar == null) 
                return;
            
            this.toolbar.Visible = !this.toolbar.Visible;
        }
        /// <summary>
        /// Toggles the events list panel and records the new visibility in EventListVisible.
        /// </summary>
        private void menuItemEventList_Click(object sender, EventArgs e)
        {
            splitContainer_EventsAndLabelsGraph.Panel1Collapsed = !splitContainer_EventsAndLabelsGraph.Panel1Collapsed;
            this.EventListVisible = !this.splitContainer_EventsAndLabelsGraph.Panel1Collapsed;
        }

        private void contextMenuTitle_Popup(object sender, System.EventArgs e)
        {
            if (this.toolbar == null) 
                return;
            
            this.menuItemTitle_Toolbar.Checked = this.toolbar.Visible;
        }
        /// <summary>
        /// Shows a new font dialog for this graph modally, replacing the field's instance, and
        /// disposes it when the dialog closes.
        /// </summary>
        private void menuItemFont_Click(object sender, System.EventArgs e)
        {
            fontDlg = new FontDlg(this);
            fontDlg.ShowDialog(this);
            fontDlg.Dispose();
        }
        /// <summary>
        /// Rebuilds the bitmap at the new panel size and redraws. It is skipped until the data
        /// region exists.
        /// </summary>
        private void PanelGraph_Resize(object sender, System.EventArgs e)
        {
            if (this.DataRegion == null)
                return;
            RefreshDataGraph();
        }
        /// <summary>
        /// When no OnShowInfo handler is subscribed, it looks for a ".settings" file with the same
        /// path as the navigator's file and shows it in a dialog, or reports that none exists.
        /// </summary>
        private void menuItemInfo_Click(object sender, EventArgs e)
        {
            if (navigator == null) return;
            if (OnShowInfo != null)
                OnShowInfo(navigator.Reader.FilePath);
            else
            {
                string settingFileName = Path.ChangeExtension(navigator.Reader.FilePath, ".settings");
                if (File.Exists(settingFileName))
                {
                    ExplorerDlg explorerDlg = new ExplorerDlg();
                    explorerDlg.Open(settingFileName);
                    explorerDlg.ShowDialog(this);
                    explorerDlg.Dispose();
                }
                else MessageBox.Show("No setting file found.");
            }
        }
        private void menuItemTitle_Remove_Click(object sender, EventArgs e)
        {
            if (m_ExamComponent == null) return;

            m_ExamComponent.RemoveFromContainer();
        }
        #endregion

        #region components
        #region font modifying
        /// <summary>
        /// Does nothing until a DataBufferView is assigned. The title uses its own size table, and
        /// the other elements share the default modifier. The call ends with a relayout and redraw
        /// through FontsUpdate.
        /// </summary>
        internal void SetFontSizes(string sizeName)
        {
            if (!this.Initialized) return;
            this.eventsListControl.ChangeFontSize(sizeName);
            this.TitleFont = m_TitleFontModifier.ChangeFontSize(this.TitleFont, sizeName);
            this.LabelsFont = m_FontModifier.ChangeFontSize(this.LabelsFont, sizeName);
            this.AxisXFont = m_FontModifier.ChangeFontSize(this.AxisXFont, sizeName);
            this.AxisYFont = m_FontModifier.ChangeFontSize(this.AxisYFont, sizeName);
            this.EventsFont = m_FontModifier.ChangeFontSize(this.EventsFont, sizeName);
            
            SetupEvents();
            FontsUpdate();
        }

        /// <summary>
        /// Returns the shared size name when all six elements agree, and "Unknown" as soon as one
        /// differs from the first.
        /// </summary>
        internal string GetFontSizes()
        {
            List<string> fontSizes = new List<string>();

            fontSizes.Add(this.eventsListControl.FontModifier.GetFontSizeName(this.eventsListControl.Font));
            fontSizes.Add(m_TitleFontModifier.GetFontSizeName(this.TitleFont));
            fontSizes.Add(m_FontModifier.GetFontSizeName(this.LabelsFont));
            fontSizes.Add(m_FontModifier.GetFontSizeName(this.AxisXFont));
            fontSizes.Add(m_FontModifier.GetFontSizeName(this.AxisYFont));
            fontSizes.Add(m_FontModifier.GetFontSizeName(this.EventsFont));

            string s0 = null;
            foreach (string s in fontSizes)
            {
                if (s0 == null)
                    s0 = s;                                    
                
                if (s != s0)
                    return "Unknown";
            }
            return s0;
        }

        private void menuItemFontSize_Small_Click(object sender, EventArgs e)
        {
            SetFontSizes("Small");
        }
        private void menuItemFontSize_Smaller_Click(object sender, EventArgs e)
        {
            SetFontSizes("Smaller");
        }
        private void menuItemFontSize_Medium_Click(object sender, EventArgs e)
        {
            SetFontSizes("Medium");
        }
        private void menuItemFontSize_Larger_Click(object sender, EventArgs e)
        {
            SetFontSizes("Larger");
        }
        private void menuItemFontSize_Large_Click(object sender, EventArgs e)
        {
            SetFontSizes("Large");
        }
        private void menuItemFontSize_Colosal_Click(object sender, EventArgs e)
        {
            SetFontSizes("Colosal");
        }

        #endregion

        /// <summary>
        /// The parent item toggles the time line, the same as its Show sub-item.
        /// </summary>
        private void menuItemTimeLine_Click(object sender, EventArgs e)
        {
            if (timeLineControl.Visible)
                timeLineControl.EraseTimeLineImage();
            else
                timeLineControl.DrawTimeLineImage();
        }

        private void menuItemTimeLine_Show_Click(object sender, EventArgs e)
        {
            if (timeLineControl.Visible)
                timeLineControl.EraseTimeLineImage();
            else
                timeLineControl.DrawTimeLineImage();
        }

        /// <summary>
        /// Shows the time line if it is hidden, then moves it. The Left, Center and Right items
        /// pass 0, 50 and 100.
        /// </summary>
        private void menuItemTimeLine_Left_Click(object sender, EventArgs e)
        {
            if (!timeLineControl.Visible)
                timeLineControl.DrawTimeLineImage();

            timeLineControl.ChangePosition(0);
        }

        private void menuItemTimeLine_Center_Click(object sender, EventArgs e)
        {
            if (!timeLineControl.Visible)
                timeLineControl.DrawTimeLineImage();

            timeLineControl.ChangePosition(50);
        }

        private void menuItemTimeLine_Right_Click(object sender, EventArgs e)
        {
            if (!timeLineControl.Visible)
                timeLineControl.DrawTimeLineImage();

            timeLineControl.ChangePosition(100);
        }
        #endregion
        #endregion
        #endregion
        #region constructors & destructors
        public DataGraphT()
        {
            construct(null);
        }

        public DataGraphT(ExamComponent examComponent)
        {
            construct(examComponent);
        }

        /// <summary>
        /// InitializeComponent runs first, because the labels control is added into a split
        /// container it creates. The helper is created before the labels control, axes and regions,
        /// which all take it. Settings are applied last, after every element they configure exists.
        /// </summary>
        private void construct(ExamComponent examComponent)
        {
            
            InitializeComponent();

            dataGraphHelper = new DataGraphHelper(this, null);
            this.labelsControl = new LabelsControl(dataGraphHelper);
            // Subscribes the labels control to time-line changes, so it can update its labels when
            // the time line moves.
            OnTimeLineChanged += new OnTimeLineChangedHandler(labelsControl.UpdateLabelsIfNeeded);
            //
            // splitContainer_LabelsAndGraph
            //
            this.splitContainer_LabelsAndGraph.Panel1.Controls.Add(this.labelsControl);
            //
            // labelsControl
            //

            this.labelsControl.BackColor = System.Drawing.Color.White;
            this.labelsControl.ButtonDownHeight = 25;
            this.labelsControl.ButtonUpHeight = 25;
            this.labelsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelsControl.Location = new System.Drawing.Point(0, 0);
            this.labelsControl.Name = "LabelsControl";
            this.labelsControl.Size = new System.Drawing.Size(100, 341);

            this.labelsControl.TabIndex = 3;
            this.m_ExamComponent = examComponent;
            
            m_ViewMode = GraphViewMode.CombineChannels;
            m_DataGraphChannels = new List<DataGraphChannel>();
            // Channels start from a schema built with Color.Black until ColorSchema is set.
            m_ColorSchema = new DataGraphColorSchema(Color.Black);
            // Together these styles give the control double-buffered, fully user-drawn painting.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            axisYCombine = new StandardAxisY(dataGraphHelper);
            axisYSeparate = new ChannelAxisY(dataGraphHelper);
            graphTitle = new GraphTitle(dataGraphHelper);
            axisX = new TimeAxis(dataGraphHelper);
            thresholds = new DataGraphThresholds(this);
            dataRegion = new DataRegionT(dataGraphHelper);
            timeLineControl = new TimeLineControl(this);

            Assembly assembly = Assembly.GetAssembly(this.GetType());
            // The pan cursor is loaded from a resource embedded in this assembly.
            m_CursorLapka = new Cursor(assembly.GetManifestResourceStream("BData.Lapka.cur"));
            m_ToolTip.Active = false;

            menuItemSynchronized.Checked = SyncedWithLinked;

            DataGraphSettings settings = new DataGraphSettings();
            settings.ApplyToDataGraph(this);

            eventsListControl.OnEventsFiltered = new EventsFilteredHandler(UpdateEventTypes);
        }

        /// <summary>
        /// Applies the filter chosen in the events list and redraws directly. It does nothing when
        /// the buffer has no event list or no user event types.
        /// </summary>
        private void UpdateEventTypes(CheckedEventTypes eventTypes)
        {
            DataEvents events = this.DataBufferT.Events;
            if (events == null || events.UserEventTypes == null) return;

            events.EventTypes = eventTypes;

            //to invalidate events cache
            events.Owner = "12345";

            this.DrawData();
        }
        
        #endregion destructors
        #region hidden methods & properties
        /// <summary>
        /// Disposes the designer's components container and then the base control.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            FontModifier fontModifier1 = new FontModifier();
            this.contextMenuDataRegion = new System.Windows.Forms.ContextMenu();
            this.menuItemCenter = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemZoomIn = new System.Windows.Forms.MenuItem();
            this.menuItemZoomOut = new System.Windows.Forms.MenuItem();
            this.menuItemZoom2x = new System.Windows.Forms.MenuItem();
            this.menuItemZoom5x = new System.Windows.Forms.MenuItem();
            this.menuItemZoomDefault = new System.Windows.Forms.MenuItem();
            this.menuItemUnzoom = new System.Windows.Forms.MenuItem();
            this.menuItemSeparator = new System.Windows.Forms.MenuItem();
            this.menuItemSynchronized = new System.Windows.Forms.MenuItem();
            this.menuItemSynchronizedWhilePlaying = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemCombined = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemFontSize = new System.Windows.Forms.MenuItem();
            this.menuItemFontSize_Small = new System.Windows.Forms.MenuItem();
            this.menuItemFontSize_Smaller = new System.Windows.Forms.MenuItem();
            this.menuItemFontSize_Medium = new System.Windows.Forms.MenuItem();
            this.menuItemFontSize_Larger = new System.Windows.Forms.MenuItem();
            this.menuItemFontSize_Large = new System.Windows.Forms.MenuItem();
            this.menuItemFontSize_Colosal = new System.Windows.Forms.MenuItem();
            this.menuItemFont = new System.Windows.Forms.MenuItem();
            this.menuItemToolbar = new System.Windows.Forms.MenuItem();
            this.menuItemVerticalGrid = new System.Windows.Forms.MenuItem();
            this.menuItemHorizontalGrid = new System.Windows.Forms.MenuItem();
            this.menuItemEventList = new System.Windows.Forms.MenuItem();
            this.menuItemTimeLine = new System.Windows.Forms.MenuItem();
            this.menuItemTimeLine_Show = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemTimeLine_Left = new System.Windows.Forms.MenuItem();
            this.menuItemTimeLine_Center = new System.Windows.Forms.MenuItem();
            this.menuItemTimeLine_Right = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemAdjustYScale = new System.Windows.Forms.MenuItem();
            this.menuItemAdjustYMax = new System.Windows.Forms.MenuItem();
            this.menuItemAdjustYMin = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItemInfo = new System.Windows.Forms.MenuItem();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelGraph = new System.Windows.Forms.Panel();
            this.contextMenuTitle = new System.Windows.Forms.ContextMenu();
            this.menuItemTitle_Toolbar = new System.Windows.Forms.MenuItem();
            this.menuItemTitle_Remove = new System.Windows.Forms.MenuItem();
            this.splitContainer_EventsAndLabelsGraph = new System.Windows.Forms.SplitContainer();
            this.splitContainer_LabelsAndGraph = new System.Windows.Forms.SplitContainer();
            this.eventsListControl = new EventsListControl();
            this.splitContainer_EventsAndLabelsGraph.Panel1.SuspendLayout();
            this.splitContainer_EventsAndLabelsGraph.Panel2.SuspendLayout();
            this.splitContainer_EventsAndLabelsGraph.SuspendLayout();
            this.splitContainer_LabelsAndGraph.Panel2.SuspendLayout();
            this.splitContainer_LabelsAndGraph.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuDataRegion
            // 
            this.contextMenuDataRegion.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemCenter,
            this.menuItem5,
            this.menuItemZoomIn,
            this.menuItemZoomOut,
            this.menuItemZoom2x,
            this.menuItemZoom5x,
            this.menuItemZoomDefault,
            this.menuItemUnzoom,
            this.menuItemSeparator,
            this.menuItemSynchronized,
            this.menuItemSynchronizedWhilePlaying,
            this.menuItem4,
            this.menuItemCombined,
            this.menuItem1,
            this.menuItemFontSize,
            this.menuItemFont,
            this.menuItemToolbar,
            this.menuItemVerticalGrid,
            this.menuItemHorizontalGrid,
            this.menuItemEventList,
            this.menuItemTimeLine,
            this.menuItem3,
            this.menuItemAdjustYScale,
            this.menuItemAdjustYMax,
            this.menuItemAdjustYMin,
            this.menuItem6,
            this.menuItemInfo});
            this.contextMenuDataRegion.Popup += new System.EventHandler(this.contextMenuDataRegion_Popup);
            // 
            // menuItemCenter
            // 
            this.menuItemCenter.Index = 0;
            this.menuItemCenter.Text = "Center";
            this.menuItemCenter.Click += new System.EventHandler(this.menuItemCenter_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // menuItemZoomIn
            // 
            this.menuItemZoomIn.Index = 2;
            this.menuItemZoomIn.Text = "Zoom In";
            this.menuItemZoomIn.Click += new System.EventHandler(this.menuItemZoomIn_Click);
            // 
            // menuItemZoomOut
            // 
            this.menuItemZoomOut.Index = 3;
            this.menuItemZoomOut.Text = "Zoom Out";
            this.menuItemZoomOut.Click += new System.EventHandler(this.menuItemZoomOut_Click);
            // 
            // menuItemZoom2x
            // 
            this.menuItemZoom2x.Index = 4;
            this.menuItemZoom2x.Text = "Zoom 2x";
            this.menuItemZoom2x.Click += new System.EventHandler(this.menuItemZoom2x_Click);
            // 
            // menuItemZoom5x
            // 
            this.menuItemZoom5x.Index = 5;
            this.menuItemZoom5x.Text = "Zoom 5x";
            this.menuItemZoom5x.Click += new System.EventHandler(this.menuItemZoom5x_Click);
            // 
            // menuItemZoomDefault
            // 
            this.menuItemZoomDefault.Index = 6;
            this.menuItemZoomDefault.Text = "Zoom default";
            this.menuItemZoomDefault.Click += new System.EventHandler(this.menuItemZoomDefault_Click);
            // 
            // menuItemUnzoom
            // 
            this.menuItemUnzoom.Index = 7;
            this.menuItemUnzoom.Text = "Unzoom";
            this.menuItemUnzoom.Click += new System.EventHandler(this.menuItemUnzoom_Click);
            // 
            // menuItemSeparator
            // 
            this.menuItemSeparator.Index = 8;
            this.menuItemSeparator.Text = "-";
            // 
            // menuItemSynchronized
            // 
            this.menuItemSynchronized.Index = 9;
            this.menuItemSynchronized.Text = "Synchronized";
            this.menuItemSynchronized.Click += new System.EventHandler(this.menuItemSynchronized_Click);
            // 
            // menuItemSynchronizedWhilePlaying
            // 
            this.menuItemSynchronizedWhilePlaying.Index = 10;
            this.menuItemSynchronizedWhilePlaying.Text = "Syncronized while playing";
            this.menuItemSynchronizedWhilePlaying.Click += new System.EventHandler(this.menuItemSynchronizedWhilePlaying_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 11;
            this.menuItem4.Text = "-";
            // 
            // menuItemCombined
            // 
            this.menuItemCombined.Index = 12;
            this.menuItemCombined.Text = "Combined traces";
            this.menuItemCombined.Click += new System.EventHandler(this.menuItemCombined_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 13;
            this.menuItem1.Text = "-";
            // 
            // menuItemFontSize
            // 
            this.menuItemFontSize.Index = 14;
            this.menuItemFontSize.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFontSize_Small,
            this.menuItemFontSize_Smaller,
            this.menuItemFontSize_Medium,
            this.menuItemFontSize_Larger,
            this.menuItemFontSize_Large,
            this.menuItemFontSize_Colosal});
            this.menuItemFontSize.Text = "Font size";
            // 
            // menuItemFontSize_Small
            // 
            this.menuItemFontSize_Small.Index = 0;
            this.menuItemFontSize_Small.Text = "Small";
            this.menuItemFontSize_Small.Click += new System.EventHandler(this.menuItemFontSize_Small_Click);
            // 
            // menuItemFontSize_Smaller
            // 
            this.menuItemFontSize_Smaller.Index = 1;
            this.menuItemFontSize_Smaller.Text = "Smaller";
            this.menuItemFontSize_Smaller.Click += new System.EventHandler(this.menuItemFontSize_Smaller_Click);
            // 
            // menuItemFontSize_Medium
            // 
            this.menuItemFontSize_Medium.Index = 2;
            this.menuItemFontSize_Medium.Text = "Medium";
            this.menuItemFontSize_Medium.Click += new System.EventHandler(this.menuItemFontSize_Medium_Click);
            // 
            // menuItemFontSize_Larger
            // 
            this.menuItemFontSize_Larger.Index = 3;
            this.menuItemFontSize_Larger.Text = "Larger";
            this.menuItemFontSize_Larger.Click += new System.EventHandler(this.menuItemFontSize_Larger_Click);
            // 
            // menuItemFontSize_Large
            // 
            this.menuItemFontSize_Large.Index = 4;
            this.menuItemFontSize_Large.Text = "Large";
            this.menuItemFontSize_Large.Click += new System.EventHandler(this.menuItemFontSize_Large_Click);
            // 
            // menuItemFontSize_Colosal
            // 
            this.menuItemFontSize_Colosal.Index = 5;
            this.menuItemFontSize_Colosal.Text = "Colosal";
            this.menuItemFontSize_Colosal.Click += new System.EventHandler(this.menuItemFontSize_Colosal_Click);
            // 
            // menuItemFont
            // 
            this.menuItemFont.Index = 15;
            this.menuItemFont.Text = "Font ...";
            this.menuItemFont.Click += new System.EventHandler(this.menuItemFont_Click);
            // 
            // menuItemToolbar
            // 
            this.menuItemToolbar.Index = 16;
            this.menuItemToolbar.Text = "Toolbar";
            this.menuItemToolbar.Click += new System.EventHandler(this.menuItemToolbar_Click);
            // 
            // menuItemVerticalGrid
            // 
            this.menuItemVerticalGrid.Index = 17;
            this.menuItemVerticalGrid.Text = "Vertical grid";
            this.menuItemVerticalGrid.Click += new System.EventHandler(this.menuItemVerticalGrid_Click);
            // 
            // menuItemHorizontalGrid
            // 
            this.menuItemHorizontalGrid.Index = 18;
            this.menuItemHorizontalGrid.Text = "Horizontal grid";
            this.menuItemHorizontalGrid.Click += new System.EventHandler(this.menuItemHorizontalGrid_Click);
            // 
            // menuItemEventList
            // 
            this.menuItemEventList.Index = 19;
            this.menuItemEventList.Text = "Event list";
            this.menuItemEventList.Click += new System.EventHandler(this.menuItemEventList_Click);
            // 
            // menuItemTimeLine
            // 
            this.menuItemTimeLine.Index = 20;
            this.menuItemTimeLine.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTimeLine_Show,
            this.menuItem2,
            this.menuItemTimeLine_Left,
            this.menuItemTimeLine_Center,
            this.menuItemTimeLine_Right});
            this.menuItemTimeLine.Text = "Time line";
            this.menuItemTimeLine.Click += new System.EventHandler(this.menuItemTimeLine_Click);
            // 
            // menuItemTimeLine_Show
            // 
            this.menuItemTimeLine_Show.Index = 0;
            this.menuItemTimeLine_Show.Text = "Show";
            this.menuItemTimeLine_Show.Click += new System.EventHandler(this.menuItemTimeLine_Show_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "-";
            // 
            // menuItemTimeLine_Left
            // 
            this.menuItemTimeLine_Left.Index = 2;
            this.menuItemTimeLine_Left.Text = "Left";
            this.menuItemTimeLine_Left.Click += new System.EventHandler(this.menuItemTimeLine_Left_Click);
            // 
            // menuItemTimeLine_Center
            // 
            this.menuItemTimeLine_Center.Index = 3;
            this.menuItemTimeLine_Center.Text = "Center";
            this.menuItemTimeLine_Center.Click += new System.EventHandler(this.menuItemTimeLine_Center_Click);
            // 
            // menuItemTimeLine_Right
            // 
            this.menuItemTimeLine_Right.Index = 4;
            this.menuItemTimeLine_Right.Text = "Right";
            this.menuItemTimeLine_Right.Click += new System.EventHandler(this.menuItemTimeLine_Right_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 21;
            this.menuItem3.Text = "-";
            // 
            // menuItemAdjustYScale
            // 
            this.menuItemAdjustYScale.Index = 22;
            this.menuItemAdjustYScale.Text = "Adjust Y Scale";
            this.menuItemAdjustYScale.Click += new System.EventHandler(this.menuItemAdjustYScale_Click);
            // 
            // menuItemAdjustYMax
            // 
            this.menuItemAdjustYMax.Index = 23;
            this.menuItemAdjustYMax.Text = "Adjust Y Max ";
            this.menuItemAdjustYMax.Click += new System.EventHandler(this.menuItemAdjustYMax_Click);
            // 
            // menuItemAdjustYMin
            // 
            this.menuItemAdjustYMin.Index = 24;
            this.menuItemAdjustYMin.Text = "Adjust Y Min";
            this.menuItemAdjustYMin.Click += new System.EventHandler(this.menuItemAdjustYMin_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 25;
            this.menuItem6.Text = "-";
            // 
            // menuItemInfo
            // 
            this.menuItemInfo.Index = 26;
            this.menuItemInfo.Text = "Info...";
            this.menuItemInfo.Click += new System.EventHandler(this.menuItemInfo_Click);
            // 
            // panelGraph
            // 
            this.panelGraph.BackColor = System.Drawing.SystemColors.Info;
            this.panelGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGraph.Location = new System.Drawing.Point(0, 0);
            this.panelGraph.Name = "PanelGraph";
            this.panelGraph.Size = new System.Drawing.Size(413, 263);
            this.panelGraph.TabIndex = 2;
            this.m_ToolTip.SetToolTip(this.panelGraph, "I am on Panel");
            this.panelGraph.DoubleClick += new System.EventHandler(this.PanelGraph_DoubleClick);
            this.panelGraph.Click += new System.EventHandler(this.PanelGraph_Click);
            this.panelGraph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PanelGraph_MouseDown);
            this.panelGraph.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelGraph_MouseMove);
            this.panelGraph.Resize += new System.EventHandler(this.PanelGraph_Resize);
            this.panelGraph.Paint += new System.Windows.Forms.PaintEventHandler(this.PanelGraph_Paint);
            this.panelGraph.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PanelGraph_MouseUp);
            // 
            // contextMenuTitle
            // 
            this.contextMenuTitle.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemTitle_Toolbar,
            this.menuItemTitle_Remove});
            this.contextMenuTitle.Popup += new System.EventHandler(this.contextMenuTitle_Popup);
            // 
            // menuItemTitle_Toolbar
            // 
            this.menuItemTitle_Toolbar.Index = 0;
            this.menuItemTitle_Toolbar.Text = "Toolbar";
            this.menuItemTitle_Toolbar.Click += new System.EventHandler(this.menuItemToolbar_Click);
            // 
            // menuItemTitle_Remove
            // 
            this.menuItemTitle_Remove.Index = 1;
            this.menuItemTitle_Remove.Text = "Remove from exam";
            this.menuItemTitle_Remove.Click += new System.EventHandler(this.menuItemTitle_Remove_Click);
            // 
            // splitContainer_EventsAndLabelsGraph
            // 
            this.splitContainer_EventsAndLabelsGraph.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer_EventsAndLabelsGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_EventsAndLabelsGraph.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer_EventsAndLabelsGraph.Location = new System.Drawing.Point(0, 0);
            this.splitContainer_EventsAndLabelsGraph.Name = "splitContainer_EventsAndLabelsGraph";
            // 
            // splitContainer_EventsAndLabelsGraph.Panel1
            // 
            this.splitContainer_EventsAndLabelsGraph.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer_EventsAndLabelsGraph.Panel1.Controls.Add(this.eventsListControl);
            // 
            // splitContainer_EventsAndLabelsGraph.Panel2
            // 
            this.splitContainer_EventsAndLabelsGraph.Panel2.Controls.Add(this.splitContainer_LabelsAndGraph);
            this.splitContainer_EventsAndLabelsGraph.Size = new System.Drawing.Size(671, 263);
            this.splitContainer_EventsAndLabelsGraph.SplitterDistance = 150;
            this.splitContainer_EventsAndLabelsGraph.TabIndex = 1;
            // 
            // splitContainer_LabelsAndGraph
            // 
            this.splitContainer_LabelsAndGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer_LabelsAndGraph.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer_LabelsAndGraph.Location = new System.Drawing.Point(0, 0);
            this.splitContainer_LabelsAndGraph.Name = "splitContainer_LabelsAndGraph";
            this.splitContainer_LabelsAndGraph.Panel1MinSize = 0;
            // 
            // splitContainer_LabelsAndGraph.Panel2
            // 
            this.splitContainer_LabelsAndGraph.Panel2.Controls.Add(this.panelGraph);
            this.splitContainer_LabelsAndGraph.Panel2MinSize = 0;
            this.splitContainer_LabelsAndGraph.Size = new System.Drawing.Size(517, 263);
            this.splitContainer_LabelsAndGraph.SplitterDistance = 100;
            this.splitContainer_LabelsAndGraph.TabIndex = 2;
            // 
            // eventsListControl
            // 
            this.eventsListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.eventsListControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.eventsListControl.FontModifier = fontModifier1;
            this.eventsListControl.Location = new System.Drawing.Point(0, 0);
            this.eventsListControl.Name = "eventsListControl";
            this.eventsListControl.Size = new System.Drawing.Size(150, 263);
            this.eventsListControl.TabIndex = 1;
            this.eventsListControl.Tag = "DataGraphT";
            this.eventsListControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataGraph_MouseDown);
            // 
            // DataGraphT
            // 
            this.Controls.Add(this.splitContainer_EventsAndLabelsGraph);
            this.Location = new System.Drawing.Point(200, 0);
            this.Name = "DataGraphT";
            this.Size = new System.Drawing.Size(671, 263);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DataGraph_MouseDown);
            this.splitContainer_EventsAndLabelsGraph.Panel1.ResumeLayout(false);
            this.splitContainer_EventsAndLabelsGraph.Panel2.ResumeLayout(false);
            this.splitContainer_EventsAndLabelsGraph.ResumeLayout(false);
            this.splitContainer_LabelsAndGraph.Panel2.ResumeLayout(false);
            this.splitContainer_LabelsAndGraph.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
        #region settings
        /// <summary>
        /// Layout is suspended while the settings, event-list visibility, channel scales and label
        /// width are applied. A relayout and redraw happen only when requested and a view is
        /// present.
        /// </summary>
        public void ApplySettings(DataGraphSettings settings, bool redrawDataGraph)
        {
            this.SuspendLayout();
            settings.ApplyToDataGraph(this);

            this.splitContainer_EventsAndLabelsGraph.Panel1Collapsed = !settings.EventListVisible;
            this.splitContainer_EventsAndLabelsGraph.Update();

            this.SetupChannelScales(settings.ChannelScale);
            this.labelsControl.AdjustWidth(100);

            this.ResumeLayout();

            if (redrawDataGraph && this.DataBufferView != null)
            {
                this.SetupRegions();
                this.SetupEvents();
                this.InvokeDrawData();
            }
        }

        /// <summary>
        /// Collapses or expands the list panel directly, without touching EventListVisible.
        /// </summary>
        public void ShowEventsList(bool show)
        {
            this.splitContainer_EventsAndLabelsGraph.Panel1Collapsed = !show;
        }
        #endregion
        #region api
        /// <summary>
        /// Links the two graphs to each other in both directions. Whether zoom and panning are
        /// actually mirrored still depends on each graph's own SyncedWithLinked flag.
        /// </summary>
        public void SyncDataGraphs(DataGraphT dataGraph)
        {
            LinkedDataGraph = dataGraph;
            dataGraph.LinkedDataGraph = this;
        }
        #endregion
        #region properties
        
        public System.Windows.Forms.Cursor CursorLapka
        {
            get
            {
                return m_CursorLapka;
            }
        }

        public System.Drawing.RectangleF RectangleF
        {
            get
            {
                return pictureRect;
            }
        }
       
        public System.Drawing.Bitmap Bitmap
        {
            get
            {
                return bitmap;
            }
        }
        
        public ExamComponent ExamComponent
        {
            get
            {
                return m_ExamComponent;
            }
            set
            {
                m_ExamComponent = value;
            }
        }

        public EventsListControl EventsListControl
        {
            get 
            { 
                return this.eventsListControl; 
            }
        }

        /// <summary>
        /// Treated as initialized once a DataBufferView has been assigned.
        /// </summary>
        internal bool Initialized
        {
            get { return this.dataBufferView != null; }
        }
        
        public DataEvents DataEvents
        {
            get { return DataBufferT.Events; }
        }
        
        /// <summary>
        /// Setting the mode fully resets and redraws the graph, because the layout depends on which
        /// Y axis is active. The labels panel is then repainted.
        /// </summary>
        [Category("DataGraph Data Drawing"), Description("View mode (separate or combined channels).")]
        public GraphViewMode ViewMode
        {
            get
            {
                return m_ViewMode;
            }
            set
            {
                m_ViewMode = value;
                RefreshDataGraph();
                labelsControl.PanelContainer.Invalidate();
            }
        }

        /// <summary>
        /// Wires the events list and the navigator both ways: choosing an event moves the
        /// navigator, and navigator moves select the event and update the labels. Each assignment
        /// of a non-null navigator adds these handlers.
        /// </summary>
        public Navigator Navigator
        {
            get
            {
                return navigator;
            }

            set
            {
                navigator = value;
                if (navigator != null)
                {
                    this.eventsListControl.GotoDateTime += new GotoDateTimeDelegate(this.Navigator.GotoDateTime);
                    this.Navigator.GotoDateTimeCallback += new GotoDateTimeDelegate(this.eventsListControl.SelectEvent);
                    this.Navigator.GotoDateTimeCallback += new GotoDateTimeDelegate(this.labelsControl.UpdateLabelsIfNeeded);
                }
            }
        }

        /// <summary>
        /// A null value is ignored. The old toolbar is removed before the new one is added as a
        /// child of this control. SetupRegions positions it over the title area.
        /// </summary>
        public EegControls.zToolbar Toolbar
        {
            get
            {
                return toolbar;
            }

            set
            {
                if (value == null)
                    return;

                this.Controls.Remove(toolbar);
                toolbar = value;
                try
                {
                    this.Controls.Add(toolbar);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        public LabelsControl LabelsControl
        {
            get
            {
                return labelsControl;
            }
            set
            {
                labelsControl = value;
            }
        }

        /// <summary>
        /// Turns the tooltip off while its text changes, then on again, so the new text is used at
        /// once.
        /// </summary>
        public string LabelsToolTip
        {
            set
            {
                m_ToolTip.Active = false;
                m_ToolTip.SetToolTip(panelGraph, value);
                m_ToolTip.Active = true;
            }
        }

        public DataGraphT LinkedDataGraph
        {
            get
            {
                return m_LinkedDataGraph;
            }
            set
            {
                m_LinkedDataGraph = value;
            }
        }

        public bool SyncedWithLinked
        {
            get
            {
                return m_SyncedWithLinked;
            }
            set
            {
                m_SyncedWithLinked = value;
            }
        }

        public bool SyncedWithLinkedWhilePlaying
        {
            get
            {
                return m_SyncedWithLinkedWhilePlaying;
            }
            set
            {
                m_SyncedWithLinkedWhilePlaying = value;
            }
        }

        /// <summary>
        /// Each read creates a new Graphics for the panel window, which the caller owns and must
        /// dispose.
        /// </summary>
        public Graphics ScreenGraphics
        {
            get
            {
                return Graphics.FromHwnd(panelGraph.Handle);
            }
        }
        
        /// <summary>
        /// A non-null view rebuilds the channel list from its channels and receives this graph's
        /// helper. A null view leaves the existing channel list unchanged.
        /// </summary>
        public DataBufferView DataBufferView
        {
            get
            {
                return this.dataBufferView;
            }

            set
            {
                this.dataBufferView = value;
                if(value != null)
                {
                    this.CreateDataGraphChannels();
                    dataBufferView.DataGraphHelper = this.DataGraphHelper;
                }
            }
        }
        /// <summary>
        /// Null when the view's buffer is not a DataBufferT. It throws when no view is set.
        /// </summary>
        public DataBufferT DataBufferT
        {
            get
            {
                return dataBufferView.DataBuffer as DataBufferT;
            }
        }
        
        /// <summary>
        /// A non-null schema recolors the existing channels at once.
        /// </summary>
        public DataGraphColorSchema ColorSchema
        {
            get
            {
                return m_ColorSchema;
            }
            
            set
            {
                m_ColorSchema = value;
                if(value != null)
                    this.ApplyColorSchema();
            }
        }
        public List<DataGraphChannel> Channels
        {
            get
            {
                return m_DataGraphChannels;
            }
        }

        /// <summary>
        /// A selection of none counts as all. For example, 4 channels with none enabled report 4,
        /// and with channels 1 and 3 enabled report 2.
        /// </summary>
        public short NChanSelected
        {
            get
            {
                short nSelected = 0;
                foreach (DataGraphChannel c in m_DataGraphChannels)
                    if (c.ChannelInfo.Enabled)
                        nSelected++;

                if (nSelected == 0)
                    return (short)m_DataGraphChannels.Count;

                return nSelected;
            }
        }

        /// <summary>
        /// Lists the enabled channel indexes in ascending order, or every index when none is
        /// enabled. With 4 channels and 1 and 3 enabled it returns [1,3]; with none enabled it
        /// returns [0,1,2,3].
        /// </summary>
        public short[] ChanSelected
        {
            get
            {
                short n = NChanSelected;
                short[] arr = new short[n];
                int i = 0;
                for (short j = 0; j < m_DataGraphChannels.Count; j++)
                {
                    if (m_DataGraphChannels[j].ChannelInfo.Enabled || n == m_DataGraphChannels.Count)
                    {
                        arr[i++] = j;
                    }
                }
                return arr;
            }

            // Sorts the caller's array in place, then enables exactly the listed indexes in one
            // merge pass. Indexes beyond the channel count are ignored. A duplicate or negative
            // index stops the pass from matching later entries: [1,1,3] enables only channel 1.
            // The length is then passed to CorrectSelectedChannels as the target count.
            set
            {
                if (value == null || m_DataGraphChannels == null
                    || m_DataGraphChannels.Count == 0)
                    return;
                
                short[] channels = value;
                
                Array.Sort(channels);

                int k = 0;
                for (int i = 0; i < m_DataGraphChannels.Count; i++)
                {
                    m_DataGraphChannels[i].ChannelInfo.Enabled = false;
                    if (k < channels.Length && i == channels[k])
                    {
                        m_DataGraphChannels[i].ChannelInfo.Enabled = true;
                        k++;
                    }
                }

                CorrectSelectedChannels( (short)channels.Length );
            }
        }
  
        public DataRegionT DataRegion
        {
            get
            {
                return dataRegion;
            }
        }
        
        public DataGraphThresholds Thresholds
        {
            get { return thresholds; }
        }

        public AxisX AxisX
        {
            get { return axisX; }
            set { axisX = value; }
        }

        /// <summary>
        /// Returns the per-channel axis in separate mode and the standard axis otherwise. Every
        /// layout and draw step uses this property.
        /// </summary>
        public AxisY AxisY
        {
            get
            {
                if (m_ViewMode == GraphViewMode.SeparateChannels)
                    return axisYSeparate;
                else
                    return axisYCombine;
            }
        }

        public StandardAxisY AxisYCombine
        {
            get { return axisYCombine; }
            set { axisYCombine = value; }
        }

        public ChannelAxisY AxisYSeparate
        {
            get { return axisYSeparate; }
            set { axisYSeparate = value; }
        }

        public GraphTitle Title
        {
            get { return graphTitle; }
            set { graphTitle = value; }
        }

        public System.Drawing.Graphics Graphics
        {
            get
            {
                return graphics;
            }
            
            set
            {
                graphics = value;
            }
        }
       
        /// <summary>
        /// Reports 1, unzoomed, when no view is set.
        /// </summary>
        public double Zoom
        {
            get
            {
                if (dataBufferView == null)
                    return 1;

                return dataBufferView.Zoom;
            }
        }
        
        public Point MousePoint
        {
            get
            {
                return m_MousePoint;
            }
        }
        public Panel GraphPanel
        {
            get
            {
                return panelGraph;
            }
        }
        public TimeLineControl TimeLineControl
        {
            get { return this.timeLineControl; }
        }
        public DateTime TimeLineDateTime
        {
            get
            {
                return this.DataBufferT.TimeLineDateTime;
            }
        }

        /// <summary>
        /// Setting an equal value neither stores it nor raises OnTimeLineChanged.
        /// </summary>
        public double TimeLinePosition
        {
            get
            {
                return this.DataBufferView.TimeLinePosition;
            }
            set
            {
                if (this.DataBufferView.TimeLinePosition != value)
                {
                    this.DataBufferView.TimeLinePosition = value;
                    if (OnTimeLineChanged != null)
                        OnTimeLineChanged(this.TimeLineDateTime);
                }
            }
        }

        /// <summary>
        /// The getter converts the view's time-line buffer scan to an exam scan. The setter goes
        /// the other way, exam to buffer to view, and raises the event with the date and time of
        /// the exam scan only when the view scan changes.
        /// </summary>
        public long TimeLineScan
        {
            get
            {
                return this.DataBufferT.BufferScanToExam(DataBufferView.TimeLineBufferScan);
            }
            set
            {
                long viewScan = this.DataBufferView.BufferScanToView(this.DataBufferT.ExamScanToBuffer(value));
                if (this.DataBufferView.TimeLineScan != viewScan)
                {
                    this.DataBufferView.TimeLineScan = viewScan;

                    DateTime dateTime = this.DataBufferT.Clock.ScanToDateTime(value);
                    
                    if (OnTimeLineChanged != null)
                        OnTimeLineChanged(dateTime);
                }
            }
        }

        /// <summary>
        /// The time line's horizontal pixel in the data region, derived from its exam scan.
        /// </summary>
        public int TimeLinePixelX
        {
            get { return this.DataRegion.ScanToPixelX(TimeLineScan); }
        }
        DataGraphChannelScale combineScale = new DataGraphChannelScale();
        double defaultZoom = 1.0;
        private bool eventListVisible = true;

        FontDlg fontDlg = new FontDlg();
        /// <summary>
        /// Graphs start synced, so linking them with SyncDataGraphs mirrors zoom and panning right
        /// away.
        /// </summary>
        private bool m_SyncedWithLinked = true;
        GraphElement unspecifiedEventTypeGraphElement = new GraphElement();
        /// <summary>
        /// Two corner regions, filled by SetupEmptyRegions on each layout.
        /// </summary>
        GraphRegion[] emptyRegions = new GraphRegion[2];
        /// <summary>
        /// Shows the window image while the title is dragged, and gives the drop location on
        /// release.
        /// </summary>
        DragControl m_DragControl = new DragControl();
        /// <summary>
        /// The title font has its own table of size names and point sizes. The other elements use
        /// the FontModifier default.
        /// </summary>
        FontModifier m_TitleFontModifier = new FontModifier("Small|10.25|Smaller|11.25|Medium|12.25|Larger|16.25|Large|20.25|Colosal|24.25");
        FontModifier m_FontModifier = new FontModifier();
        #endregion
        #region fields

        #region components
        /// <summary>
        /// Selects how a left-drag pans: Data keeps the grabbed scan under the cursor (MoveData),
        /// and Glass scales the drag by the zoom (MoveGlass). Data, 0, is also the default value of
        /// m_MovingMode.
        /// </summary>
        public enum MovingMode
        {
            Data = 0,
            Glass
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Public, and indexed by position in EnableCombinedTracesMenuItems, so the order of its
        /// items is relied on.
        /// </summary>
        public System.Windows.Forms.ContextMenu contextMenuDataRegion;
        private System.Windows.Forms.MenuItem menuItemZoomIn;
        private System.Windows.Forms.MenuItem menuItemZoomOut;
        private System.Windows.Forms.MenuItem menuItemZoom2x;
        private System.Windows.Forms.MenuItem menuItemUnzoom;
        private System.Windows.Forms.MenuItem menuItemZoom5x;
        private System.Windows.Forms.MenuItem menuItemSeparator;
        private System.Windows.Forms.MenuItem menuItemCombined;
        private System.Windows.Forms.MenuItem menuItemZoomDefault;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemVerticalGrid;
        private System.Windows.Forms.MenuItem menuItemHorizontalGrid;
        private System.Windows.Forms.MenuItem menuItemAdjustYMax;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItemAdjustYMin;
        private System.Windows.Forms.MenuItem menuItemAdjustYScale;
        internal System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItemSynchronized;
        private System.Windows.Forms.MenuItem menuItemToolbar;
        private System.Windows.Forms.ContextMenu contextMenuTitle;
        private System.Windows.Forms.MenuItem menuItemTitle_Toolbar;
        private System.Windows.Forms.MenuItem menuItemFont;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItemCenter;
        private System.Windows.Forms.SplitContainer splitContainer_EventsAndLabelsGraph;
        private EventsListControl eventsListControl;
        private System.Windows.Forms.MenuItem menuItemEventList;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItemInfo;
        internal System.Windows.Forms.SplitContainer splitContainer_LabelsAndGraph;
        private System.Windows.Forms.Panel panelGraph;
        private System.Windows.Forms.MenuItem menuItemTitle_Remove;
        private System.Windows.Forms.MenuItem menuItemFontSize;
        private System.Windows.Forms.MenuItem menuItemFontSize_Small;
        private System.Windows.Forms.MenuItem menuItemFontSize_Smaller;
        private System.Windows.Forms.MenuItem menuItemFontSize_Medium;
        private System.Windows.Forms.MenuItem menuItemFontSize_Larger;
        private System.Windows.Forms.MenuItem menuItemFontSize_Large;
        private System.Windows.Forms.MenuItem menuItemFontSize_Colosal;
        private System.Windows.Forms.MenuItem menuItemTimeLine;
        private System.Windows.Forms.MenuItem menuItemTimeLine_Show;
        private System.Windows.Forms.MenuItem menuItemTimeLine_Left;
        private System.Windows.Forms.MenuItem menuItemTimeLine_Center;
        private System.Windows.Forms.MenuItem menuItemTimeLine_Right;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItemSynchronizedWhilePlaying;
        #endregion
        #region data members
        private GraphViewMode m_ViewMode;
        private ExamComponent m_ExamComponent;
        private LabelsControl labelsControl;
        private MovingMode m_MovingMode;
        private EegControls.zToolbar toolbar;
        private Navigator navigator;
        private DataGraphT m_LinkedDataGraph = null;
        /// <summary>
        /// Set while a zoom or pan is being applied and forwarded, so a call back from the linked
        /// graph returns at once instead of recursing.
        /// </summary>
        private bool linkedActionsLocked = false;
        private bool m_SyncedWithLinkedWhilePlaying = false;

        private DataBufferView dataBufferView;
        private DataGraphColorSchema m_ColorSchema;
        private List<DataGraphChannel> m_DataGraphChannels;
        private DataGraphThresholds thresholds;
        
        private System.Windows.Forms.Cursor m_CursorLapka;
        
        /// <summary>
        /// Checked by DrawData and RefreshDataGraph. SuspendDrawing and ResumeDrawing are the only
        /// writers.
        /// </summary>
        private bool drawingSuspended=false;

        private StandardAxisY axisYCombine;
        private ChannelAxisY axisYSeparate;
        private DataRegionT dataRegion;
        private AxisX axisX;
        private GraphTitle graphTitle;
        private TimeLineControl timeLineControl;

        /// <summary>
        /// The off-screen frame. ResetDataGraph replaces it and its Graphics on every reset, and
        /// PanelGraph_Paint copies it to the panel.
        /// </summary>
        private System.Drawing.Bitmap bitmap;
        /// <summary>
        /// The whole bitmap area, used by the layout methods as the picture bounds.
        /// </summary>
        private System.Drawing.RectangleF pictureRect;
        private System.Drawing.Graphics graphics;
        
        /// <summary>
        /// X position that glass panning measures from. It is reset on press and advanced only
        /// after a real move.
        /// </summary>
        private int m_MoveX = 0;

        private Point m_MouseUpPoint;
        /// <summary>
        /// Where the current press began. Kept after release, so the Center menu item and hit tests
        /// use it.
        /// </summary>
        private Point m_MouseDownPoint;

        private Point m_MousePoint;

        /// <summary>
        /// Scan under the press point, taken from the data region's PixelToScan. MoveData keeps it
        /// under the cursor while panning.
        /// </summary>
        private long m_MouseDownScan;
        private DataGraphHelper dataGraphHelper;
        #endregion
        #endregion
    }
}
