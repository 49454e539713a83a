/*
 * UI tests for reviewing a recording. Each test gets a fresh, shown form holding an ExamContainer,
 * opens the sample recording through the creator set in the constructor, and drives the navigator,
 * analyzer, calculators, events list, menus and drag and drop. Create builds an exam with one
 * SampleCalculator but leaves it out of the container; Open also adds it and pumps messages so the
 * layout settles. Assertions read the time line position, pixel counts on graph bitmaps and,
 * through reflection, private threads, private fields and protected mouse handlers. Dispose closes
 * every exam before disposing the form and removes the temporary directory a test may write.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FenreLin.BData;
using Xunit;

namespace FenreLin.Tests
{
    /// <summary>
    /// The review jobs, with the sample recording opened as the review example opens it: through
    /// ExamComponentCreator into an ExamContainer on a shown form, each exam with a
    /// SampleCalculator. Mono's GDI+ crashes when two threads measure text at once, so the test
    /// classes that draw share one collection and run one after another.
    /// </summary>
    [Collection("WinForms")]
    public class ReviewTests : IDisposable
    {
        /// <summary>
        /// Resolved from the test output directory to the example data; the .data and .events files
        /// sit beside it under the same name.
        /// </summary>
        static readonly string Sample = Path.GetFullPath(Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "../../../../examples/data/sample.info"));
        /// <summary>
        /// The sample's first time line position.
        /// </summary>
        static readonly DateTime Start = new DateTime(2021, 3, 15, 9, 30, 0);

        readonly Form m_Form = new Form();
        readonly ExamContainer m_Container = new ExamContainer();
        /// <summary>
        /// A separate temporary directory per test instance, created only by the test that writes a
        /// second recording.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "fenrelin-" + Guid.NewGuid().ToString("N"));

        public ReviewTests()
        {
            // Static setting: every ExamComponent created afterwards uses it, so it is set again
            // for each test instance.
            ExamComponent.ExamComponentCreator = new ExamComponentCreator("ReviewTests");
            m_Form.Size = new Size(1000, 700);
            m_Container.Dock = DockStyle.Fill;
            m_Form.Controls.Add(m_Container);
            m_Form.Show();
        }

        public void Dispose()
        {
            // Exams are closed first, which the play and analysis tests show ends their threads,
            // and only then is the form disposed.
            foreach (ExamComponent exam in m_Container.Items)
                exam.Close();
            m_Form.Dispose();
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        ExamComponent Create()
        {
            // Loaded from the file; the calculators container is attached before the exam is added
            // anywhere.
            ExamComponent exam = ExamComponent.CreateFromFile(Sample);
            CalculatorsContainer calculators = new CalculatorsContainer();
            calculators.AddCalculator(new SampleCalculator("Sample", calculators));
            exam.CalculatorsContainer = calculators;
            return exam;
        }

        ExamComponent Open()
        {
            ExamComponent exam = Create();
            m_Container.AddExamComponent(exam);
            // Lets the container lay out and paint before the test asserts anything.
            Application.DoEvents();
            return exam;
        }

        static void WaitFor(Func<bool> condition)
        {
            // Polls up to 500 times, 10 ms apart (about 5 s), pumping messages so that work on the
            // UI thread can run; the final assert fails if the condition never held.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        static MenuItem Item(Menu menu, string text)
        {
            // Depth-first search by exact text, checking each item before its submenu; returns
            // null when no item matches.
            foreach (MenuItem item in menu.MenuItems)
            {
                if (item.Text == text)
                    return item;
                MenuItem sub = Item(item, text);
                if (sub != null)
                    return sub;
            }
            return null;
        }

        static Control Find(Control parent, string name)
        {
            // Searches all descendants by name; indexing the first hit throws if nothing is found.
            return parent.Controls.Find(name, true)[0];
        }

        static int CountPixels(Bitmap bitmap, Color color)
        {
            Rectangle all = new Rectangle(Point.Empty, bitmap.Size);
            // Locked as 32-bit ARGB, so each int is one pixel in ToArgb form and compares exactly
            // against the color.
            BitmapData data = bitmap.LockBits(all, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] pixels = new int[bitmap.Width * bitmap.Height];
            System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            bitmap.UnlockBits(data);
            return Array.FindAll(pixels, p => p == color.ToArgb()).Length;
        }

        static DateTime TimeLine(ExamComponent exam)
        {
            // The date and time at the buffer's time line, which is where the view currently sits.
            return exam.Navigator.Reader.Buffer.TimeLineDateTime;
        }

        [Fact]
        public void OpenedRecordingShowsTitleChannelsEventsAndTraces()
        {
            ExamComponent exam = Open();
            DataGraphT graph = exam.Navigator.DataGraph;

            // Title taken from the file name, three channels, four events listed and the view at
            // the start.
            Assert.Equal("sample", graph.Title.Text);
            Assert.Equal(3, graph.Channels.Count);
            Assert.Equal(4, m_Container.EventsListControl.ListBoxEvents.Items.Count);
            Assert.Equal(Start, TimeLine(exam));
            graph.SetZoom(1024);
            graph.RefreshDataGraph();
            Assert.True(CountPixels(graph.Bitmap, Color.Red) > 0);

            // Setting the graph up again with drawing asked for draws it at once on its new bitmap.
            exam.SetupDataGraphs(ExamComponent.ExamComponentCreator.GetItem("FenreLin_Generic").GraphSettingsDefault, true);
            Assert.True(CountPixels(graph.Bitmap, Color.White) > 0);

            // A host's label handler that gives no label keeps the rows where they are drawn.
            LabelsCombine labels = graph.LabelsControl.LabelsCombine;
            int y = 0;
            while (labels.ChannelIndex(new Point(5, y)) != 1) y++;
            // The handler returns null for channel 0; the row found must still map to channel 1.
            graph.OnDrawChannelLabel += (time, ch) => ch == 0 ? null : graph.Channels[ch].Channel.ChannelInfo.Name;
            Assert.Equal(1, labels.ChannelIndex(new Point(5, y + 2)));

            // no colour schema
            graph.ColorSchema = null;
            // Reassigning the view applies the setup again, this time without a colour schema.
            graph.DataBufferView = graph.DataBufferView;
            Assert.Equal(3, graph.Channels.Count);
        }

        [Fact]
        public void SeveralRecordingsAreLinkedFollowEachOtherAndCanBeRemoved()
        {
            ExamComponent a = Create(), b = Create();
            // Adding both at once links each to the other.
            m_Container.AddExamComponents(new ExamComponent[] { a, b });

            Assert.Contains(b, a.LinkedComponents);
            Assert.Contains(a, b.LinkedComponents);
            a.Navigator.DataGraph.SetZoom(256);
            // One step right in a moves b to the same time line.
            a.Navigator.Right();
            Assert.NotEqual(Start, TimeLine(a));
            Assert.Equal(TimeLine(a), TimeLine(b));

            // Removing b leaves a as the only component and the active one.
            b.RemoveFromContainer();
            Assert.Equal(new ExamComponent[] { a }, m_Container.Items.ToArray());
            Assert.Same(a, m_Container.ActiveExamComponent);
        }

        [Fact]
        public void RecordingsOfDifferentDatesOpenLinkedAndStayAtTheirNearestEnd()
        {
            // the sample recorded again on a later day
            string other = Path.Combine(Directory.CreateDirectory(m_Dir).FullName, "other.info");
            // Only the dates in the text files change; the data file is copied as it is.
            foreach (string ext in new[] { ".info", ".events" })
                File.WriteAllText(Path.ChangeExtension(other, ext),
                    File.ReadAllText(Path.ChangeExtension(Sample, ext)).Replace("2021-03-15", "2022-02-01"));
            File.Copy(Path.ChangeExtension(Sample, ".data"), Path.ChangeExtension(other, ".data"));
            DateTime later = new DateTime(2022, 2, 1, 9, 30, 0);

            ExamComponent a = Create(), b = ExamComponent.CreateFromFile(other);
            m_Container.AddExamComponents(new ExamComponent[] { a, b });
            // b goes home; a, asked for b's start, stays at its own end
            Assert.Equal(Start.AddSeconds(10), TimeLine(a));
            Assert.Equal(later, TimeLine(b));
            foreach (ExamComponent exam in new[] { a, b })
            {
                // Both exams draw traces even though their times do not overlap.
                exam.Navigator.DataGraph.SetZoom(1024);
                exam.Navigator.DataGraph.RefreshDataGraph();
                Assert.True(CountPixels(exam.Navigator.DataGraph.Bitmap, Color.Red) > 0);
            }

            // Going to b's end, which is later still, leaves a at its end; a's Home then brings b
            // to its nearest end, its start.
            b.Navigator.End();
            Assert.Equal(later.AddSeconds(10), TimeLine(b));
            Assert.Equal(Start.AddSeconds(10), TimeLine(a));
            a.Navigator.Home();
            Assert.Equal(Start, TimeLine(a));
            Assert.Equal(later, TimeLine(b));
        }

        [Fact]
        public void DraggingTheTitleShowsTheGraphImageAndReordersComponents()
        {
            ExamComponent a = Create(), b = Create();
            m_Container.AddExamComponents(new ExamComponent[] { a, b });
            Application.DoEvents();
            DataGraphT graph = a.Navigator.DataGraph;
            Rectangle title = graph.Title.Rectangle;
            // Calls the protected Control mouse handlers on the graph panel, at the title's
            // horizontal middle.
            Action<string, int> mouse = (name, y) => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(graph.GraphPanel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, title.X + title.Width / 2, y, 0) });

            // a click on the title that does not move starts no drag
            DragControl drag = (DragControl)typeof(DataGraphT).GetField("m_DragControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph);
            mouse("OnMouseDown", title.Y + title.Height / 2);
            mouse("OnMouseUp", title.Y + title.Height / 2);
            Assert.False(drag.Dragging);

            mouse("OnMouseDown", title.Y + title.Height / 2);
            // The image carries the graph's white data region, not only the control's background.
            Assert.True(CountPixels((Bitmap)drag.BackgroundImage, Color.White) > 0);
            // Moving far below the form and releasing drops a after b.
            mouse("OnMouseMove", 2 * m_Form.Height);
            mouse("OnMouseUp", 2 * m_Form.Height);

            Assert.Equal(new ExamComponent[] { b, a }, m_Container.Items.ToArray());
        }

        [Fact]
        public void NavigatorStepsPagesAndGoesHomeAndEnd()
        {
            ExamComponent exam = Open();
            Navigator navigator = exam.Navigator;
            navigator.DataGraph.SetZoom(1024);
            // The view's width in scans: a step moves a tenth of it and a page moves all of it.
            long view = navigator.View.SizeInScans;
            Func<long> scan = () => navigator.Reader.Buffer.TimeLineExamScan;

            // With view width v: Right gives v/10, PageRight gives v/10 + v, Left goes back a
            // tenth to v, and PageLeft gives 0.
            navigator.Right();
            Assert.Equal(view / 10, scan());
            navigator.PageRight();
            Assert.Equal(view / 10 + view, scan());
            navigator.Left();
            Assert.Equal(view, scan());
            navigator.PageLeft();
            Assert.Equal(0, scan());
            navigator.End();
            // End is the reader's size in scans.
            Assert.Equal(navigator.Reader.SizeInScans(), scan());
            navigator.Home();
            Assert.Equal(0, scan());
        }

        [Fact]
        public void PlayStopsAtTheEndAndClosingStopsThePlayThread()
        {
            ExamComponent exam = Open();
            Navigator navigator = exam.Navigator;
            navigator.DataGraph.SetZoom(256);
            // The private play thread, read to check that it is reused and that it ends.
            FieldInfo thread = typeof(Navigator).GetField("m_Thread", BindingFlags.NonPublic | BindingFlags.Instance);

            // each step moves the toolbar on this (the UI) thread; a second Play goes on with the same thread
            bool otherThread = false;
            // Becomes true if any position change happens off the UI thread.
            navigator.NavToolbar.PositionTrackBar.ValueChanged += delegate { otherThread |= navigator.DataGraph.InvokeRequired; };
            navigator.Play();
            Thread first = (Thread)thread.GetValue(navigator);
            // A second Play while playing reuses the running thread.
            navigator.Play();
            Assert.Same(first, thread.GetValue(navigator));
            WaitFor(() => navigator.PlayingState != DataProcessingState.Running);
            Assert.False(otherThread);
            // Play stopped because it reached the end of the recording.
            Assert.Equal(navigator.Reader.SizeInScans(), navigator.Reader.Buffer.TimeLineExamScan);
            WaitFor(() => !((Thread)thread.GetValue(navigator)).IsAlive);

            navigator.Home();
            // Slowed so that play is still running when the exam closes; the thread is expected to
            // have ended by the time Close returns.
            navigator.PlayDelayMilliseconds = 200;
            navigator.Play();
            exam.Close();
            Assert.False(((Thread)thread.GetValue(navigator)).IsAlive);
        }

        [Fact]
        public void AnalysisFillsPausesAndResetsTheRecordAndToolbarsSwitchViews()
        {
            ExamComponent exam = Open();
            DataRecord record = exam.Analyzer.AnalRecord;
            exam.Analyzer.DataGraph.SetZoom(256);
            // The record's clock runs at the recording's 250 Hz.
            Assert.Equal(250, record.Clock.MasterSampleRate);
            // The pump thread draws through Invoke only when the graph has its window handle.
            bool handleAtStart = false;
            exam.Analyzer.AnalReaderPump.OnStartProcessing += delegate { handleAtStart = exam.Analyzer.DataGraph.IsHandleCreated; };

            exam.StartAnalysis();
            Assert.True(handleAtStart);
            // Starting analysis collapses the navigator's panel to show the analysis view.
            Assert.True(exam.GraphsContainer.Panel1Collapsed);
            WaitFor(() => record.Clock.CurrentScan > 0);

            // Once paused, the scan has not moved after 300 ms and pumped messages; resuming moves
            // it on.
            exam.PauseAnalysis();
            Application.DoEvents();
            long paused = record.Clock.CurrentScan;
            Thread.Sleep(300);
            Application.DoEvents();
            Assert.Equal(paused, record.Clock.CurrentScan);
            exam.ResumeAnalysis();
            WaitFor(() => record.Clock.CurrentScan > paused);

            // The toolbar buttons switch between the navigator view and the analysis view.
            exam.Analyzer.AnalToolbar.btNavigate.PerformClick();
            Assert.True(exam.GraphsContainer.Panel2Collapsed);
            exam.Navigator.NavToolbar.btAnalysis.PerformClick();
            Assert.True(exam.GraphsContainer.Panel1Collapsed);

            // Reset rewinds to scan 0 and returns to the navigator view.
            exam.ResetAnalysis();
            Assert.Equal(0, record.Clock.CurrentScan);
            Assert.True(exam.GraphsContainer.Panel2Collapsed);
            Assert.Equal(Analyzer.AState.reset, exam.Analyzer.State);

            // The pump's private thread, checked to have ended after Close.
            FieldInfo thread = typeof(DataPump).GetField("m_Thread", BindingFlags.NonPublic | BindingFlags.Instance);
            Thread pumpThread = (Thread)thread.GetValue(exam.Analyzer.AnalReaderPump);
            exam.Close();
            Assert.False(pumpThread.IsAlive);
        }

        [Fact]
        public void CalculateOneAndAllListAndDrawResults()
        {
            ExamComponent exam = Open();
            exam.Navigator.End();
            ContextMenu menu = exam.Navigator.DataGraph.contextMenuDataRegion;
            CalculatorsContainer calculators = exam.CalculatorsContainer;

            // Calculate adds one result row and Calculate all adds one more; the single calculator
            // holds both results.
            Item(menu, "Calculate").PerformClick();
            Assert.Equal(1, calculators.ListView.Items.Count);
            Item(menu, "Calculate all").PerformClick();
            Assert.Equal(2, calculators.ListView.Items.Count);
            Assert.Equal(2, calculators.Calculators[0].Results.Count);

            // Selecting a result titles the calculators' graph with the result's text.
            calculators.ListView.Items[1].Selected = true;
            Assert.Equal(calculators.ListView.Items[1].Text, calculators.DataGraph.Title.Text);

            // the value tool tip needs the mouse near a sample, not only the trace under it
            DataRegion region = (DataRegion)typeof(DataGraph).GetField("m_DataRegion", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(calculators.DataGraph);
            DataGraphChannel channel = calculators.DataGraph.Channels[0];
            // The pixel of buffer scan 1 on the first channel: a point within 4 pixels counts as
            // close, a point 50 pixels below does not.
            Point sample = region.BufferScanToPixel(1, channel);
            Assert.True(region.CloseToChannelPoint(sample, channel, 4, 4));
            Assert.False(region.CloseToChannelPoint(new Point(sample.X, sample.Y + 50), channel, 4, 4));
        }

        [Fact]
        public void EventsListJumpsToAnEventAndFiltersTypes()
        {
            ExamComponent exam = Open();
            EventsListControl events = m_Container.EventsListControl;
            ListBox list = events.ListBoxEvents;

            // Return on the third event moves the view to that event's time, 7.5 s into the
            // recording.
            list.SelectedIndex = 2;
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { new KeyEventArgs(Keys.Return) });
            Assert.Equal(Start.AddSeconds(7.5), TimeLine(exam));

            ListView types = (ListView)Find(events, "listView_EventsFilter");
            // Unchecking the fourth type filters one event out of the list.
            types.Items[3].Checked = false;
            Assert.Equal(3, list.Items.Count);
        }

        [Fact]
        public void ContextMenuZoomsSwitchesTracesGridsAndToolbar()
        {
            ExamComponent exam = Open();
            DataGraphT graph = exam.Navigator.DataGraph;
            ContextMenu menu = graph.contextMenuDataRegion;

            // Zoom In doubles to 2, Zoom 5x sets 5, Zoom Out halves 5 to 2.5, and Zoom default
            // returns to 1.
            Item(menu, "Zoom In").PerformClick();
            Assert.Equal(2.0, graph.DataBufferView.Zoom, 3);
            Item(menu, "Zoom 5x").PerformClick();
            Assert.Equal(5.0, graph.DataBufferView.Zoom, 3);
            Item(menu, "Zoom Out").PerformClick();
            Assert.Equal(2.5, graph.DataBufferView.Zoom, 3);
            Item(menu, "Zoom default").PerformClick();
            Assert.Equal(1.0, graph.DataBufferView.Zoom, 3);

            // with every channel disabled there is no data to fit the combined scale to
            foreach (DataGraphChannel channel in graph.Channels)
                channel.ChannelInfo.Enabled = false;
            // The scale is saved so the test can show that the adjustments leave it unchanged.
            double max = graph.CombineScale.MaxValue, min = graph.CombineScale.MinValue;
            Item(menu, "Adjust Y Max ").PerformClick();
            Item(menu, "Adjust Y Min").PerformClick();
            Assert.Equal(new[] { min, max }, new[] { graph.CombineScale.MinValue, graph.CombineScale.MaxValue });
            foreach (DataGraphChannel channel in graph.Channels)
                channel.ChannelInfo.Enabled = true;

            // a flat signal (min equal to max) on an axis with no tick step yet draws no ticks
            StandardAxisY axis = graph.AxisYCombine;
            graph.CombineScale.MinValue = graph.CombineScale.MaxValue = 0;
            typeof(Axis).GetField("m_BigTickStep", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(axis, 0.0);
            // Run on a worker thread with a 5 s limit, so a draw that never returns fails the test
            // instead of hanging it.
            Assert.True(Task.Run(() => axis.DrawAxis(graph.DataRegion.Rectangle)).Wait(5000));

            // Combined traces switches to separate channels; the grid and toolbar items toggle as
            // well.
            Item(menu, "Combined traces").PerformClick();
            Assert.Equal(GraphViewMode.SeparateChannels, graph.ViewMode);
            bool grid = graph.GridVert;
            Item(menu, "Vertical grid").PerformClick();
            Assert.NotEqual(grid, graph.GridVert);
            Item(menu, "Toolbar").PerformClick();
            Assert.False(graph.Toolbar.Visible);

            // A right click opens the menu at the mouse: relative to the plot control that has it.
            // The menu's Popup throws, so that Show returns before its modal loop.
            ContextMenu title = (ContextMenu)typeof(DataGraphT).GetField("contextMenuTitle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph);
            // Checked for both the title menu and the data region menu, each at the centre of its
            // rectangle.
            foreach (var pair in new[] { Tuple.Create(title, graph.Title.Rectangle), Tuple.Create(menu, graph.DataRegion.Rectangle) })
            {
                pair.Item1.Popup += delegate { throw new OperationCanceledException(); };
                Point at = new Point(pair.Item2.X + pair.Item2.Width / 2, pair.Item2.Y + pair.Item2.Height / 2);
                // Invoke wraps the exception thrown by Popup in TargetInvocationException.
                Assert.Throws<TargetInvocationException>(() => typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(graph.GraphPanel, new object[] { new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0) }));
                // SourceControl shows that the menu was opened for the graph panel.
                Assert.Same(graph.GraphPanel, pair.Item1.SourceControl);
            }
        }

        [Fact]
        public void FontSizesContainerSettingsAndFormLayoutRoundTrip()
        {
            Open();
            m_Container.SetFontSizes("Large");
            // Settings captured at Large are applied again over Small.
            ExamContainerSettings settings = ExamContainerSettings.CreateFromExamContainer(m_Container);
            Assert.Equal("Large", settings.FontSizeName);
            m_Container.SetFontSizes("Small");
            settings.ApplyToExamContainer(m_Container);
            Assert.Equal("Large", m_Container.GetFontSizeName());

            FormLayout layout = new FormLayout();
            // A layout saved from the form and applied again restores its size.
            layout.SetFromForm(m_Form);
            Size size = m_Form.Size;
            m_Form.Size = new Size(500, 400);
            layout.ApplyToForm(m_Form);
            Assert.Equal(size, m_Form.Size);

            // a size name keeps the style, and the sizes read the same where the decimal point is a comma
            CultureInfo here = Thread.CurrentThread.CurrentCulture;
            // German culture uses a decimal comma; the finally block restores the previous culture
            // even if the call throws.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            Font font;
            try { font = new FontModifier().ChangeFontSize(new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold), "Small"); }
            finally { Thread.CurrentThread.CurrentCulture = here; }
            // Small gives 8.25 points, and Bold is kept.
            Assert.Equal(8.25f, font.Size);
            Assert.True(font.Bold);

            // the font dialog made without a graph cancels
            using (FontDlg dialog = new FontDlg())
            {
                // Shown modelessly so that its Cancel button can be clicked.
                dialog.Show();
                ((Button)dialog.CancelButton).PerformClick();
            }

            // the components container placed on a plain panel takes controls
            MultiSplitContainer container = new MultiSplitContainer();
            // Parented to a plain panel; adding one control creates one panel.
            new Panel().Controls.Add(container);
            container.AddControl(new Label());
            Assert.Single(container.PanelsList);
        }

        [Fact]
        public void DroppedRecordingIsAdded()
        {
            DataObject files = new DataObject(DataFormats.FileDrop, new string[] { Sample });
            // File drop data, with all effects allowed and none chosen yet.
            DragEventArgs drag = new DragEventArgs(files, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);

            // DragEnter accepts the file drop, and DragDrop opens it as one exam titled from its
            // file name.
            m_Container.ExamContainer_DragEnter(m_Container, drag);
            Assert.Equal(DragDropEffects.All, drag.Effect);
            m_Container.ExamContainer_DragDrop(m_Container, drag);
            Assert.Single(m_Container.Items);
            Assert.Equal("sample", m_Container.Items[0].Navigator.DataGraph.Title.Text);
        }
    }
}
