/*
 * A WinForms control that merges the events of every linked data graph into one list, shows them
 * in an owner-drawn list box, and lets the user filter them by event type through a checkbox list
 * view below it. UpdateEventsList rebuilds the merged m_DataEvents from the registered sources.
 * RedrawEventTypesList then refills the type checklist, and RedrawEventsList refilters into
 * m_EventIndexListFiltered, which backs the list box rows, drawing, selection and export. Clicking
 * an event or pressing Enter on it raises GotoDateTime, and a navigator calls SelectEvent back to
 * highlight the closest shown event. m_EventsFilteringSuspended mutes checklist reactions while
 * that list is rebuilt or toggled in bulk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
    public class EventsListControl : UserControl
    {
        /// <summary>
        /// Raised with the chosen event's DateTime on mouse-up or Enter; LinkDataGraph adds the
        /// graph navigator's GotoDateTime to it.
        /// </summary>
        public GotoDateTimeDelegate GotoDateTime;
        /// <summary>
        /// Raised by UpdateEventTypes with the type-name to checked map after the filter checklist
        /// has been copied into it.
        /// </summary>
        public EventsFilteredHandler OnEventsFiltered;

        /// <summary>
        /// Merged events of all sources; its EventTypes map holds the checked state per type name
        /// and is what the checklist is built from.
        /// </summary>
        DataEvents m_DataEvents;
        /// <summary>
        /// Shown events in list box order, each with its index into m_DataEvents.Events; list box
        /// row i is entry i, and the draw, mouse and key handlers rely on that.
        /// </summary>
        EventIndexList m_EventIndexListFiltered;
        /// <summary>
        /// Sources registered by AddDataEvents; nothing is merged until UpdateEventsList runs.
        /// </summary>
        List<DataEvents> m_DataEventsList;
        /// <summary>
        /// While true, RedrawEventsList and UpdateEventTypes return at once, so ItemChecked events
        /// raised during bulk changes do not each trigger a full refilter.
        /// </summary>
        bool m_EventsFilteringSuspended;

        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.ListBox listBox_Events;
        private System.Windows.Forms.ListView listView_EventsFilter;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_EventsFilter;
        private System.Windows.Forms.ToolStripMenuItem showAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hideAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showSelectedOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem hideSelectedOnlyToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_EventsList;
        private System.Windows.Forms.ToolStripMenuItem copyToClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToFileToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.ComponentModel.IContainer components;

        public ListBox ListBoxEvents
        {
            get { return listBox_Events; }
        }
        /// <summary>
        /// Used by ChangeFontSize to derive a resized font from the current one.
        /// </summary>
        FontModifier m_FontModifier = new FontModifier();
        public FontModifier FontModifier { get { return m_FontModifier; } set { m_FontModifier = value; } }

        public EventsListControl()
        {
            InitializeComponent();

            // Gives the control empty collections so handlers and redraws can run before any graph
            // is linked.
            Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a horizontal split with the event list on top and the checkbox filter list
        /// below; the lower panel keeps its height when the control is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.listBox_Events = new System.Windows.Forms.ListBox();
            this.contextMenuStrip_EventsList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listView_EventsFilter = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip_EventsFilter = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.showSelectedOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideSelectedOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.contextMenuStrip_EventsList.SuspendLayout();
            this.contextMenuStrip_EventsFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.listBox_Events);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.listView_EventsFilter);
            this.splitContainer.Size = new System.Drawing.Size(192, 266);
            this.splitContainer.SplitterDistance = 127;
            this.splitContainer.TabIndex = 4;
            // 
            // listBox_Events
            // 
            this.listBox_Events.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBox_Events.ContextMenuStrip = this.contextMenuStrip_EventsList;
            this.listBox_Events.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.listBox_Events.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_Events.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox_Events.IntegralHeight = false;
            this.listBox_Events.Location = new System.Drawing.Point(0, 0);
            this.listBox_Events.Name = "listBox_Events";
            this.listBox_Events.Size = new System.Drawing.Size(192, 127);
            this.listBox_Events.TabIndex = 3;
            this.listBox_Events.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_Events_DrawItem);
            this.listBox_Events.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBox_Events_MouseUp);
            this.listBox_Events.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBox_Events_KeyDown);
            // 
            // contextMenuStrip_EventsList
            // 
            this.contextMenuStrip_EventsList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToClipboardToolStripMenuItem,
            this.saveToFileToolStripMenuItem});
            this.contextMenuStrip_EventsList.Name = "contextMenuStrip_EventsList";
            this.contextMenuStrip_EventsList.ShowImageMargin = false;
            this.contextMenuStrip_EventsList.Size = new System.Drawing.Size(166, 70);
            // 
            // copyToClipboardToolStripMenuItem
            // 
            this.copyToClipboardToolStripMenuItem.Name = "copyToClipboardToolStripMenuItem";
            this.copyToClipboardToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.copyToClipboardToolStripMenuItem.Text = "Copy to Clipboard";
            this.copyToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyToClipboardToolStripMenuItem_Click);
            // 
            // saveToFileToolStripMenuItem
            // 
            this.saveToFileToolStripMenuItem.Name = "saveToFileToolStripMenuItem";
            this.saveToFileToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.saveToFileToolStripMenuItem.Text = "Save to File ...";
            this.saveToFileToolStripMenuItem.Click += new System.EventHandler(this.saveToFileToolStripMenuItem_Click);
            // 
            // listView_EventsFilter
            // 
            this.listView_EventsFilter.BackColor = System.Drawing.SystemColors.Info;
            this.listView_EventsFilter.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView_EventsFilter.CheckBoxes = true;
            this.listView_EventsFilter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView_EventsFilter.ContextMenuStrip = this.contextMenuStrip_EventsFilter;
            this.listView_EventsFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_EventsFilter.FullRowSelect = true;
            this.listView_EventsFilter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView_EventsFilter.Location = new System.Drawing.Point(0, 0);
            this.listView_EventsFilter.Name = "listView_EventsFilter";
            this.listView_EventsFilter.Size = new System.Drawing.Size(192, 135);
            this.listView_EventsFilter.TabIndex = 4;
            this.listView_EventsFilter.UseCompatibleStateImageBehavior = false;
            this.listView_EventsFilter.View = System.Windows.Forms.View.Details;
            this.listView_EventsFilter.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView_EventsFilter_ItemChecked);
            this.listView_EventsFilter.Resize += new System.EventHandler(this.listView_EventsFilter_Resize);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 100;
            // 
            // contextMenuStrip_EventsFilter
            // 
            this.contextMenuStrip_EventsFilter.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showAllToolStripMenuItem,
            this.hideAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.showSelectedOnlyToolStripMenuItem,
            this.hideSelectedOnlyToolStripMenuItem});
            this.contextMenuStrip_EventsFilter.Name = "contextMenuStrip_EventsFilter";
            this.contextMenuStrip_EventsFilter.ShowImageMargin = false;
            this.contextMenuStrip_EventsFilter.Size = new System.Drawing.Size(175, 98);
            this.contextMenuStrip_EventsFilter.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_EventsFilter_Opening);
            // 
            // showAllToolStripMenuItem
            // 
            this.showAllToolStripMenuItem.Name = "showAllToolStripMenuItem";
            this.showAllToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.showAllToolStripMenuItem.Text = "Show All";
            this.showAllToolStripMenuItem.Click += new System.EventHandler(this.showAllToolStripMenuItem_Click);
            // 
            // hideAllToolStripMenuItem
            // 
            this.hideAllToolStripMenuItem.Name = "hideAllToolStripMenuItem";
            this.hideAllToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.hideAllToolStripMenuItem.Text = "Hide All";
            this.hideAllToolStripMenuItem.Click += new System.EventHandler(this.hideAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(171, 6);
            // 
            // showSelectedOnlyToolStripMenuItem
            // 
            this.showSelectedOnlyToolStripMenuItem.Name = "showSelectedOnlyToolStripMenuItem";
            this.showSelectedOnlyToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.showSelectedOnlyToolStripMenuItem.Text = "Show selected only";
            this.showSelectedOnlyToolStripMenuItem.Click += new System.EventHandler(this.showSelectedOnlyToolStripMenuItem_Click);
            // 
            // hideSelectedOnlyToolStripMenuItem
            // 
            this.hideSelectedOnlyToolStripMenuItem.Name = "hideSelectedOnlyToolStripMenuItem";
            this.hideSelectedOnlyToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.hideSelectedOnlyToolStripMenuItem.Text = "Hide selected only";
            this.hideSelectedOnlyToolStripMenuItem.Click += new System.EventHandler(this.hideSelectedOnlyToolStripMenuItem_Click);
            // 
            // EventsListControl
            // 
            this.Controls.Add(this.splitContainer);
            this.Name = "EventsListControl";
            this.Size = new System.Drawing.Size(192, 266);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.contextMenuStrip_EventsList.ResumeLayout(false);
            this.contextMenuStrip_EventsFilter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces all three collections with new empty ones, so registered sources are forgotten;
        /// the list box and checklist keep their items until the next redraw, and DrawItem's bounds
        /// check skips rows left over from before.
        /// </summary>
        public void Clear()
        {
            m_DataEvents = new DataEvents();
            m_DataEvents.Owner = "EventsListControl";
            m_EventIndexListFiltered = new EventIndexList();
            m_DataEventsList = new List<DataEvents>();
        }

        /// <summary>
        /// Does nothing if the graph or its DataEvents is null; the source is registered but not
        /// merged until UpdateEventsList. Navigator hooks are added only when a navigator exists.
        /// </summary>
        public void LinkDataGraph(DataGraphT dataGraph)
        {
            if (dataGraph == null || dataGraph.DataEvents == null)
                return;

            AddDataEvents(dataGraph.DataEvents);
            dataGraph.DataEvents.OnEventsChanged += this.DataEvents_OnEventsChanged;

            if (dataGraph.Navigator == null)
                return;

            GotoDateTime += dataGraph.Navigator.GotoDateTime;
            dataGraph.Navigator.GotoDateTimeCallback += SelectEvent;
        }

        /// <summary>
        /// Returns without unlinking anything when the graph, its DataBufferView or its DataEvents
        /// is null.
        /// </summary>
        public void UnlinkDataGraph(DataGraphT dataGraph)
        {
            if (dataGraph == null || dataGraph.DataBufferView == null || dataGraph.DataEvents == null)
                return;

            RemoveDataEvents(dataGraph.DataEvents);
            dataGraph.DataEvents.OnEventsChanged -= this.DataEvents_OnEventsChanged;

            if (dataGraph.Navigator == null)
                return;

            GotoDateTime -= dataGraph.Navigator.GotoDateTime;
            dataGraph.Navigator.GotoDateTimeCallback -= SelectEvent;
        }

        /// <summary>
        /// Merges only events whose user type is visible and which are not already present by
        /// content, and redraws only if at least one was added.
        /// </summary>
        private void DataEvents_OnEventsChanged(List<DataEvent> events)
        {
            bool any_event_added = false;
            foreach (DataEvent e in events)
            {
                if (m_DataEvents.GetUserEventType(e.TypeName).Visible)
                    any_event_added |= m_DataEvents.AddEventIfUniqueByContent(e);
            }

            if (any_event_added)
            {
                RedrawEventTypesList();
                m_DataEvents.EventList.Sort();
                RedrawEventsList();
            }
        }

        public void AddDataEvents(DataEvents dataEvents)
        {
            m_DataEventsList.Add(dataEvents);
        }

        public void RemoveDataEvents(DataEvents dataEvents)
        {
            // List.Remove drops only the first matching entry, so a source added twice stays
            // registered once.
            m_DataEventsList.Remove(dataEvents);
        }

        /// <summary>
        /// Rebuilds from scratch: Reset, then Combine each source in registration order. The type
        /// list is redrawn before the events list because Filter reads the check states from it.
        /// </summary>
        public void UpdateEventsList()
        {
            m_DataEvents.Reset();
            foreach (DataEvents dataEvents in m_DataEventsList)
            {
                m_DataEvents.Combine(dataEvents);
            }
            RedrawEventTypesList();
            RedrawEventsList();
        }
        delegate void RedrawEventsListDelegate();

        public void RedrawEventsList()
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the redraw.
                this.Invoke(new RedrawEventsListDelegate(RedrawEventsList));
                return;
            }

            if (m_EventsFilteringSuspended)
                return;

            listBox_Events.Items.Clear();

            Filter(m_DataEvents);

            // The items are EventIndexPair objects; their text on screen comes from
            // listBox_Events_DrawItem.
            listBox_Events.Items.AddRange(m_EventIndexListFiltered.ToArray());
            listBox_Events.Invalidate();
            listBox_Events.Update();
        }

        /// <summary>
        /// For each event index i, every checklist item is scanned, and the event is added once per
        /// checked item whose text equals its TypeName. Example: events [A, B, A] with A checked
        /// and B unchecked give the pairs (A,0) and (A,2).
        /// </summary>
        private void Filter(DataEvents dataEvents)
        {
            m_EventIndexListFiltered.Clear();

            for (int i = 0; i < m_DataEvents.Events.Length; i++)
            {
                DataEvent dataEvent;
                foreach (ListViewItem item in listView_EventsFilter.Items)
                {
                    dataEvent = m_DataEvents.Events[i];
                    if (dataEvent.TypeName == item.Text && item.Checked)
                        m_EventIndexListFiltered.Add(new EventIndexPair(dataEvent, i));
                }
            }
        }
        delegate void RedrawEventTypesListDelegate();

        /// <summary>
        /// Rebuilds the checklist from EventTypes in its enumeration order, taking each item's
        /// colour from the user event type and its check from the map value.
        /// </summary>
        public void RedrawEventTypesList()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new RedrawEventTypesListDelegate(RedrawEventTypesList));
                return;
            }

            // If ItemChecked fires while items are added, UpdateEventTypes returns at once instead
            // of clearing EventTypes while it is being enumerated.
            m_EventsFilteringSuspended = true;
            listView_EventsFilter.Items.Clear();

            foreach (KeyValuePair<string, bool> eventType in m_DataEvents.EventTypes)
            {
                ListViewItem item = new ListViewItem(eventType.Key);
                item.ForeColor = m_DataEvents.GetUserEventType(eventType.Key).GraphElement.TextColor;
                item.Checked = eventType.Value;
                listView_EventsFilter.Items.Add(item);
            }

            listView_EventsFilter.Update();
            m_EventsFilteringSuspended = false;
        }

        /// <summary>
        /// Off the UI thread it re-invokes itself and returns true whatever the inner call returns.
        /// On an empty filtered list the closest index is -1, which clears the list box selection
        /// and still returns true.
        /// </summary>
        public bool SelectEvent(DateTime dateTime)
        {
            if (listBox_Events.InvokeRequired)
            {
                this.Invoke(new GotoDateTimeDelegate(this.SelectEvent), dateTime);
                return true;
            }

            int selectedIndex = m_EventIndexListFiltered.GetIndexOfClosestEvent(dateTime);
            if (selectedIndex >= listBox_Events.Items.Count)
                return false;

            listBox_Events.SelectedIndex = selectedIndex;
            return true;
        }
        public void ChangeFont(Font font)
        {
            this.Font = font;
            // Rounds the font height up so fixed-height owner-drawn rows fit the text, e.g. 13.6
            // becomes 14.
            this.ListBoxEvents.ItemHeight = (int)Math.Ceiling(this.Font.GetHeight());
        }
        public void ChangeFontSize(string sizeName)
        {
            Font newFont = this.FontModifier.ChangeFontSize(this.Font, sizeName);
            // Font does not overload ==, so this returns only when the modifier hands back the
            // current font object itself.
            if (newFont == this.Font)
                return;

            this.Font = newFont;
            this.ListBoxEvents.ItemHeight = (int)Math.Ceiling(this.Font.GetHeight());
        }

        private void listBox_Events_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Checked against the filtered list rather than the list box, because the box can hold
            // rows that list no longer has.
            if (e.Index < 0 || e.Index >= m_EventIndexListFiltered.Count)
                return;

            e.DrawBackground();

            DataEvent dataEvent = m_EventIndexListFiltered[e.Index].Event;

            // Selected rows are drawn in white over the highlight; others use the brush of the
            // event's user type.
            Brush brush = (e.State & DrawItemState.Selected) == DrawItemState.Selected ?
                System.Drawing.Brushes.White :
                m_DataEvents.GetUserEventType(dataEvent.type).GraphElement.TextBrush;

            string text = dataEvent.ToStringWithDateTime(this.m_DataEvents.DateTimeToString);
            e.Graphics.DrawString(text, this.Font, brush, e.Bounds.X, e.Bounds.Y);

            e.DrawFocusRectangle();
        }

        private void listBox_Events_MouseUp(object sender, MouseEventArgs e)
        {
            // IndexFromPoint gives -1 for empty space below the last row, which the check that
            // follows rejects.
            int selectedIndex = listBox_Events.IndexFromPoint(e.Location);

            if (selectedIndex < 0 || selectedIndex >= m_EventIndexListFiltered.Count)
                return;

            DateTime dateTime = m_EventIndexListFiltered[selectedIndex].Event.DateTime;
            if (GotoDateTime != null)
                GotoDateTime(dateTime);
        }

        private void listBox_Events_Resize(object sender, EventArgs e)
        {
            listBox_Events.Invalidate();
            listBox_Events.Update();
        }

        private void listBox_Events_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Enter navigates to the selected event exactly as a mouse click does; other keys
                // are ignored.
                case Keys.Return:
                    {
                        int selectedIndex = listBox_Events.SelectedIndex;

                        if (selectedIndex < 0 || selectedIndex >= m_EventIndexListFiltered.Count)
                            return;

                        DateTime dateTime = m_EventIndexListFiltered[selectedIndex].Event.DateTime;
                        if (GotoDateTime != null)
                            GotoDateTime(dateTime);
                    }
                    break;
            }
        }

        private void listView_EventsFilter_Resize(object sender, EventArgs e)
        {
            // Keeps the single column almost as wide as the control, e.g. a width of 192 gives
            // 162.
            listView_EventsFilter.Columns[0].Width = this.Size.Width - 30;
        }

        private void listView_EventsFilter_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            UpdateEventTypes();
        }

        /// <summary>
        /// Items[3] and Items[4] are the two selection entries; the separator at index 2 counts in
        /// the item indexing. With exactly one type selected, its name goes into the labels.
        /// </summary>
        private void contextMenuStrip_EventsFilter_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (listView_EventsFilter.SelectedItems.Count == 1)
            {
                string eventTypeName = listView_EventsFilter.SelectedItems[0].Text;
                contextMenuStrip_EventsFilter.Items[3].Text = "Show '" + eventTypeName + "' only";
                contextMenuStrip_EventsFilter.Items[4].Text = "Show all but '" + eventTypeName + "'";
            }
            else
            {
                contextMenuStrip_EventsFilter.Items[3].Text = "Show selected only";
                contextMenuStrip_EventsFilter.Items[4].Text = "Show all but selected";
            }
        }

        /// <summary>
        /// The flag is set during the loop so that a single UpdateEventTypes call runs after all
        /// boxes are set; the same pattern is used by the other three menu handlers.
        /// </summary>
        private void showAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_EventsFilteringSuspended = true;

            foreach (ListViewItem item in listView_EventsFilter.Items)
                item.Checked = true;

            m_EventsFilteringSuspended = false;
            UpdateEventTypes();
        }

        /// <summary>
        /// Copies the checklist back into EventTypes in display order, notifies listeners, then
        /// refilters the shown events.
        /// </summary>
        private void UpdateEventTypes()
        {
            if (m_EventsFilteringSuspended)
                return;

            m_DataEvents.EventTypes.Clear();

            foreach (ListViewItem item in listView_EventsFilter.Items)
                m_DataEvents.EventTypes.Add(item.Text, item.Checked);

            if (OnEventsFiltered != null)
                OnEventsFiltered(m_DataEvents.EventTypes);

            RedrawEventsList();
        }

        private void hideAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_EventsFilteringSuspended = true;

            foreach (ListViewItem item in listView_EventsFilter.Items)
                item.Checked = false;

            m_EventsFilteringSuspended = false;
            UpdateEventTypes();
        }

        private void showSelectedOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_EventsFilteringSuspended = true;

            // Checks exactly the selected types and unchecks all others.
            foreach (ListViewItem item in listView_EventsFilter.Items)
                item.Checked = item.Selected;

            m_EventsFilteringSuspended = false;
            UpdateEventTypes();
        }

        private void hideSelectedOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_EventsFilteringSuspended = true;

            // Unchecks the selected types and checks all others.
            foreach (ListViewItem item in listView_EventsFilter.Items)
                item.Checked = !item.Selected;

            m_EventsFilteringSuspended = false;
            UpdateEventTypes();
        }

        private void copyToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes no date formatter, unlike the list box, which formats dates with
            // m_DataEvents.DateTimeToString.
            Clipboard.SetText(m_EventIndexListFiltered.ToStringWithDateTime());
        }

        /// <summary>
        /// Asks for a comment and then a file name; cancelling either dialog disposes the comment
        /// dialog and returns. An empty comment writes no header line, and an existing file is
        /// overwritten.
        /// </summary>
        private void saveToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CommentDlg commentDlg = new CommentDlg();
            commentDlg.Text = "Save Events List to File";
            DialogResult res = commentDlg.ShowDialog(this);
            if (res == DialogResult.Cancel) 
            { 
                commentDlg.Dispose(); 
                return;
            }

            saveFileDialog.Filter = "Text files (*.txt)|*.txt|All files|*.*";
            res = saveFileDialog.ShowDialog();
            if (res != DialogResult.OK) 
            { 
                commentDlg.Dispose(); 
                return;
            }

            using (System.IO.StreamWriter outfile = new System.IO.StreamWriter(saveFileDialog.FileName))
            {
                if (commentDlg.Comment != "")
                    outfile.WriteLine(commentDlg.Comment);
                outfile.Write(m_EventIndexListFiltered.ToStringWithDateTime());
            }
            commentDlg.Dispose();
        }
    }

    /// <summary>
    /// Pairs a shown event with its index in m_DataEvents.Events at the time Filter ran.
    /// </summary>
    class EventIndexPair
    {
        internal DataEvent Event;
        internal int Index;

        internal EventIndexPair(DataEvent e, int index)
        {
            Event = e;
            Index = index;
        }
    }
    class EventIndexList : List<EventIndexPair>
    {
        /// <summary>
        /// Linear scan for the smallest absolute time difference; on a tie the earlier entry is
        /// kept, and an empty list gives -1. Example: events at 10:00 and 10:05 with a query of
        /// 10:03 give deltas of 3 and 2 minutes, so the result is 1.
        /// </summary>
        public int GetIndexOfClosestEvent(DateTime dateTime)
        {
            TimeSpan timeDistance = TimeSpan.MaxValue;
            int index = -1;
            for (int i = 0; i < this.Count; i++)
            {
                DataEvent dataEvent = this[i].Event;

                TimeSpan delta = (dateTime - dataEvent.DateTime).Duration();

                if (delta < timeDistance)
                {
                    index = i;
                    timeDistance = delta;
                }
            }
            return index;
        }

        /// <summary>
        /// One line per event, each ending in "\n"; an empty list yields an empty string.
        /// </summary>
        public string ToStringWithDateTime(DateTimeToStringDelegate dateTimeToStringHandler)
        {
            string result = "";
            foreach (EventIndexPair e in this)
                result += e.Event.ToStringWithDateTime(dateTimeToStringHandler) + "\n";
            return result;

        }
        public string ToStringWithDateTime()
        {
            return this.ToStringWithDateTime(null);
        }
    }
}
