/*
 * Unit tests for the EegAnalyzer plug-in base. A logging host answers the analyzer's callbacks, a
 * derived analyzer counts its draws and print previews, and a spy node records what a processing
 * tree receives. Each test builds an analyzer through NewAnalyzer, which wires the host and the
 * toolbar before handing over the exam's technical XML. The test then drives the analyzer with
 * Scans blocks and serialized events and checks buffer contents, clock, state, toolbar and drawn
 * pixels. Every sample encodes its channel and exam scan, so an asserted value tells where it came
 * from: 2049 is channel 2 at scan 49.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using EegAnalyzersB;
using EegAnalyzersB.Interfaces;
using FenreLin.BData;
using Xunit;

namespace FenreLin.Tests
{
    // A host that answers the analyzer's callbacks as the example host does and logs them.
    class TestHost : IRunAnalyzerEvents
    {
        /// <summary>
        /// Must be set before any play callback, because OnStartPlay and OnStopPlay call straight
        /// into it.
        /// </summary>
        public EegAnalyzer Analyzer;
        /// <summary>
        /// Records play requests in call order, so tests can assert both the whole sequence and the
        /// last request.
        /// </summary>
        public List<string> Log = new List<string>();
        /// <summary>
        /// The position OnGetPosition reports; tree-mode tests use it to set where the processing
        /// clock starts.
        /// </summary>
        public uint Scan;
        public double TimeMsec;
        /// <summary>
        /// The XML OnGetExamTechInfo returns; NewAnalyzer fills it with the same XML it hands to
        /// the analyzer.
        /// </summary>
        public string TechXml;

        public void OnGetExamTechInfo(out string s) { s = TechXml; }
        public void OnGetExamPatientInfo(out string s) { s = "<ExamPatientInfo/>"; }
        public void OnGetPatientInfo(out string s) { s = "<PatientInfo/>"; }
        /// <summary>
        /// Starts the analyzer in answer to a play request; nEpoch is logged so that plain play
        /// (-1) and a step (10) can be told apart.
        /// </summary>
        public void OnStartPlay(int nEpoch, short feedMode) { Analyzer.StartAnalyzer(); Log.Add("start " + nEpoch); }
        public void OnStopPlay() { Analyzer.StopAnalyzer(); Log.Add("stop"); }
        public void OnGotoScan(uint scan) { Log.Add("goto " + scan); }
        public void OnGetPosition(out uint scan, out double timeMsec) { scan = Scan; timeMsec = TimeMsec; }
        public void OnSetEventsToFeed(string eventTypes) { Log.Add("types " + eventTypes); }
        public void OnGiveFocusToClient() { }
        public void OnSetActionsList(string actions) { }
        public void OnEegEventDetected(string eegEventXml) { }
        public void OnEegEventsDelete(string eventTypes, uint scanFrom, uint scanTo) { }
        public void OnGetNextEegEventReset(string eventTypes, uint scanFrom, uint scanTo) { }
        public void OnGetNextEegEvent(out string s) { s = ""; }
        public void OnGetSelectionScans(out string s) { s = ""; }
        public void OnSetSelectionScans(string s) { }
        public void OnSetupClient(string s) { }
    }

    // A derived analyzer as plug-ins write them: counts its draws, may have a main form and a tree.
    class PlugIn : EegAnalyzer
    {
        public int Draws;
        public override void DrawStep() { Draws++; }
        // the base shows a modal print preview dialog; tests take the plug-in's own path
        public int Previews;
        public override void PrintPreviewClick() { Previews++; }
        public Form MainForm { get { return m_mainForm; } set { m_mainForm = value; } }
        /// <summary>
        /// Switches the analyzer to tree mode: a root exam component whose analyzer filter is the
        /// given node, with the node fed from the analyzer's own data source.
        /// </summary>
        public void UseTree(INode node)
        {
            m_rootExamComponent = new ExamComponent(new ExamComponentSettings("tree", 10));
            m_rootExamComponent.Analyzer.Filter = node;
            m_iNode = node;
            node.DataSource = m_dataSource;
        }
    }

    // The node of a processing tree that records the data fed into it.
    class SpyNode : NodeImpl
    {
        public List<float> Data = new List<float>();
        public SpyNode() : base("spy") { }
        /// <summary>
        /// Appends each interleaved block as it arrives, so a test can compare the collected data
        /// with the Scans array it fed in.
        /// </summary>
        public override bool FeedData(float[] data, uint numberOfScans) { Data.AddRange(data); return true; }
    }

    /// <summary>
    /// Shares the review tests' collection, so these drawing tests never run at the same time as
    /// those.
    /// </summary>
    [Collection("WinForms")]
    public class EegAnalyzerTests
    {
        static readonly DateTime Begin = new DateTime(2021, 3, 15, 9, 30, 0);

        /// <summary>
        /// Serializes with the object's runtime type, so an EegEvent array serializes as an array,
        /// the form FeedEvents takes.
        /// </summary>
        static string Xml(object o)
        {
            StringWriter sw = new StringWriter();
            new XmlSerializer(o.GetType()).Serialize(sw, o);
            return sw.ToString();
        }

        // Three channels at 250 Hz, 10 epochs a second (25 scans an epoch).
        static string TechXml(short[] chChecked, string name0 = "Fz", int rate = 250, int nchan = 3)
        {
            // examSizeScan 2000 is where the End button sends the host; the buffer holds 10 s,
            // which is 2500 scans at 250 Hz or 1000 scans at 100 Hz.
            ExamTechInfo info = new ExamTechInfo { BeginDateTime = Begin, sampleRate = rate, epochsPerSecond = 10,
                examSizeScan = 2000, Nchan = (short)nchan, chChecked = chChecked };
            // Takes the first nchan of three names, so passing only name0 changes the montage
            // without changing the channel count.
            info.channels = new[] { name0, "Cz", "Oz" }.Take(nchan).Select(n => new Channel { name = n, sampleRate = rate, uvPerBit = 1 }).ToArray();
            return Xml(info);
        }

        static string EventXml(uint scan, double time, string type, string text, string source = "")
        {
            return Xml(new EegEvent { scan = scan, time = time, type = type, text = text, source = source });
        }

        // Interleaved scans: channel c at exam scan s holds c*1000 + s.
        static float[] Scans(uint from, int n)
        {
            // Interleaved layout: scan s of channel c lands at s*3+c. For example, Scans(25, 10)
            // ends with 1034 and 2034 for channels 1 and 2.
            float[] data = new float[n * 3];
            for (int s = 0; s < n; s++)
                for (int c = 0; c < 3; c++)
                    data[s * 3 + c] = c * 1000 + from + s;
            return data;
        }

        /// <summary>
        /// Wires the host and the toolbar before SetExamTechInfo, and defaults the checks to
        /// channels 0 and 2, so Fz and Oz are selected and Cz is not.
        /// </summary>
        static PlugIn NewAnalyzer(TestHost host, short[] chChecked = null)
        {
            PlugIn a = new PlugIn();
            a.IRunAnalyzerEvents = host;
            a.RunToolbar = new RunToolbar { Analyzer = a };
            host.Analyzer = a;
            host.TechXml = TechXml(chChecked ?? new short[] { 0, 2 });
            a.SetExamTechInfo(host.TechXml);
            return a;
        }

        /// <summary>
        /// Looks the control up by name among the toolbar's controls; an unknown name yields null
        /// instead of throwing.
        /// </summary>
        static Control Button(EegAnalyzer a, string name) { return a.RunToolbar.Controls[name]; }

        // Job 1
        [Fact]
        public void SetExamTechInfoStoresComparesAndRestartsOnChange()
        {
            TestHost host = new TestHost();
            PlugIn a = NewAnalyzer(host);
            // 250 Hz divided by 10 epochs a second gives 25 scans an epoch.
            Assert.Equal(25u, a.ScansInEpoch);
            Assert.Equal(3, a.ExamTechInfo.Nchan);
            // Identical XML returns 0, meaning there is nothing to restart.
            Assert.Equal(0, a.SetExamTechInfo(host.TechXml));

            a.StartAnalyzer();
            // 75 floats are 25 scans of 3 channels; the newest scan lands at the buffer's last
            // index, 2499, so channel 0 reads 24 there.
            a.FeedData(75, Scans(0, 25), 0, 0.0);
            Assert.Equal(0, a.SetExamTechInfo(TechXml(new short[] { 0, 2 })));
            Assert.Equal(24f, a.EegBuffer.DataChannels[0].GetData(2499));    // nothing changed: data kept

            // montage change: stopped, reset (data cleared) and started again
            Assert.Equal(1, a.SetExamTechInfo(TechXml(new short[] { 0, 2 }, "Fp1")));
            Assert.Equal(0f, a.EegBuffer.DataChannels[0].GetData(2499));
            Assert.Equal(RunAnalyzerState.Running, a.RunAnalyzerState);

            // checked channels change: channels rebuilt with the new checks
            Assert.Equal(1, a.SetExamTechInfo(TechXml(new short[] { 1 })));
            // Only channel 1 is checked now, so the rebuilt channels mark only Cz as selected.
            Assert.Equal(new[] { false, true, false }, a.EegBuffer.DataChannels.Select(c => c.ChannelInfo.Selected));
            Assert.Equal(RunAnalyzerState.Running, a.RunAnalyzerState);

            // Both patient info setters return 1 and keep the parsed objects.
            Assert.Equal(1, a.SetExamPatientInfo("<ExamPatientInfo/>"));
            Assert.Equal(1, a.SetPatientInfo("<PatientInfo/>"));
            Assert.NotNull(a.ExamPatientInfo);
            Assert.NotNull(a.PatientInfo);
        }

        // Job 2
        [Fact]
        public void StartBuildsTheBufferStopPausesResetClears()
        {
            TestHost host = new TestHost();
            PlugIn a = NewAnalyzer(host);
            Assert.Equal(1, a.StartAnalyzer());
            Assert.Equal(RunAnalyzerState.Running, a.RunAnalyzerState);
            // All three channels exist in the buffer; the checks only mark Fz and Oz as selected.
            Assert.Equal(new[] { "Fz", "Cz", "Oz" }, a.EegBuffer.DataChannels.Select(c => c.ChannelInfo.Name));
            Assert.Equal(new[] { true, false, true }, a.EegBuffer.DataChannels.Select(c => c.ChannelInfo.Selected));
            // Ten seconds at 250 Hz.
            Assert.Equal(2500, a.EegBuffer.SizeInScans);
            // The run button's caption shows the action it would take next.
            Assert.Equal("Pause", Button(a, "btRun").Text);

            a.StopAnalyzer();
            Assert.Equal(RunAnalyzerState.Paused, a.RunAnalyzerState);
            Assert.Equal("Run", Button(a, "btRun").Text);

            // Fed while paused and then cleared by the reset: afterwards the last sample reads 0
            // and no event is left.
            a.FeedData(75, Scans(0, 25), 0, 0.0);
            a.FeedOneEvent(EventXml(10, 0.04, "Tech_Comment", "x"));
            a.ResetAnalyzer();
            Assert.Equal(RunAnalyzerState.Reset, a.RunAnalyzerState);
            Assert.Equal(0f, a.EegBuffer.DataChannels[0].GetData(2499));
            Assert.Equal(0, a.EegEvents.Count);
        }

        // Job 3
        [Fact]
        public void FeedDataFillsTheChannelsMovesTheClockAndDrawsEachEpoch()
        {
            TestHost host = new TestHost();
            PlugIn a = NewAnalyzer(host);
            a.StartAnalyzer();
            a.FeedData(75, Scans(0, 25), 0, 0.0);
            // After 35 scans one epoch boundary (scan 25) has been passed, so there has been one
            // draw.
            a.FeedData(30, Scans(25, 10), 25, 0.1);
            Assert.Equal(1, a.Draws);
            // At 50 scans the second boundary is reached.
            a.FeedData(45, Scans(35, 15), 35, 0.14);
            Assert.Equal(2, a.Draws);
            DataChannel oz = a.EegBuffer.DataChannels[2];
            // Oz's newest sample is channel 2 at scan 49, which is 2049; 50 samples back is scan
            // 0, which is 2000.
            Assert.Equal(2049f, oz.GetData(oz.Size - 1));
            Assert.Equal(2000f, oz.GetData(oz.Size - 50));
            Assert.Equal(49f, a.EegBuffer.DataChannels[0].GetData(oz.Size - 1));
            // The clock counts every scan fed: 25 + 10 + 15.
            Assert.Equal(50, a.EegBuffer.Clock.CurrentScan);
        }

        // Job 4
        [Fact]
        public void FedEventsAreMappedAndStoredOnce()
        {
            TestHost host = new TestHost();
            PlugIn a = NewAnalyzer(host);
            a.StartAnalyzer();
            // 500 scans make 2 s at 250 Hz.
            a.FeedData(1500, Scans(0, 500), 0, 0.0);
            string seizure = EventXml(250, 1.0, "Doctor_Comment", "Seizure onset");
            // The same event sent with a trailing NUL and then without one is stored only once.
            a.FeedOneEvent(seizure + "\0");
            a.FeedOneEvent(seizure);
            // recording resumes at scan 500 at 4 s: a 2 s gap
            a.FeedEvents(Xml(new[] { new EegEvent { scan = 500, time = 4.0, type = "Time_Gap", text = "", source = "" },
                new EegEvent { scan = 600, time = 4.4, type = "Tech_Comment", text = "eyes", source = "tech" } }));

            // Ordered by time before types and sources are checked.
            DataEvent[] evs = a.EegEvents.Events.OrderBy(e => e.DateTime).ToArray();
            // A doctor's seizure comment maps to the Seizure type and a time gap maps to
            // TimeBreak, while a tech comment keeps its type.
            Assert.Equal(new[] { "Seizure", "TimeBreak", "Tech_Comment" }, evs.Select(e => e.type));
            // An empty source becomes EEG exam; a given source is kept.
            Assert.Equal(new[] { "EEG exam", "EEG exam", "tech" }, evs.Select(e => e.source));
            Assert.Equal(Begin.AddSeconds(4.0), evs[1].DateTime);
            // Scan 500 at 250 Hz would be 2 s, but it was recorded at 4 s, so the 2 s gap goes
            // into both body and text.
            Assert.Equal("2", evs[1].body);
            Assert.Equal("Sample: 2", evs[1].text);
            Assert.Single(a.EegBuffer.Clock.TimeBreaks);
            // Scan 600 gives 2.4 s of samples plus the 2 s break, which is 4.4 s.
            Assert.Equal(4.4, a.EegBuffer.Clock.GetElapsedSecondsWithBreaks(600), 6);
        }

        // Job 5
        [Fact]
        public void ToolbarClicksDriveThePlayThroughTheHost()
        {
            TestHost host = new TestHost();
            PlugIn a = NewAnalyzer(host);
            using (Form form = new Form())
            {
                form.Controls.Add(a.RunToolbar);
                form.Show();
                // PerformClick only acts on a visible, enabled button, hence the toolbar is placed
                // on a shown form.
                Action<string> click = name => ((Button)Button(a, name)).PerformClick();

                click("btRun");
                // Run first tells the host which event types to feed, then asks it to play with
                // -1; the host's reply starts the analyzer.
                Assert.Equal(new[] { "types Tech_Comment;Doctor_Comment;Time_Gap", "start -1" }, host.Log);
                Assert.Equal(RunAnalyzerState.Running, a.RunAnalyzerState);
                // Step is disabled while the analyzer is running.
                Assert.False(Button(a, "btStep").Enabled);
                click("btRun");
                Assert.Equal("stop", host.Log.Last());
                Assert.Equal(RunAnalyzerState.Paused, a.RunAnalyzerState);
                click("btRun");
                Assert.Equal("start -1", host.Log.Last());
                click("btRun");
                click("btStep");
                // A step asks the host to play with 10 instead of -1.
                Assert.Equal("start 10", host.Log.Last());
                // The host stops play itself, which pauses the analyzer before Home.
                host.OnStopPlay();
                click("btHome");
                Assert.Equal("goto 0", host.Log.Last());
                // Home sends the host to scan 0 and resets the analyzer.
                Assert.Equal(RunAnalyzerState.Reset, a.RunAnalyzerState);
                click("btEnd");
                // End sends the host to the exam size, 2000 scans.
                Assert.Equal("goto 2000", host.Log.Last());
                // Print preview reaches the plug-in's override instead of the modal dialog.
                click("btPrintPreview");
                Assert.Equal(1, a.Previews);
                a.StartAnalyzer();
                click("btReset");
                Assert.Equal(RunAnalyzerState.Reset, a.RunAnalyzerState);

                // acquisition mode: the review-only buttons go
                a.MainForm = new Form();
                // With 1 as the second argument the analyzer opens in acquisition mode; the open
                // test shows that 0 gives review mode.
                a.OpenAnalyzer(0, 1);
                Assert.Equal(RunAnalyzerMode.Acquisition, a.AnalyzerMode);
                Assert.False(Button(a, "btRun").Visible || Button(a, "btStep").Visible || Button(a, "btHome").Visible || Button(a, "btEnd").Visible);
                Assert.True(Button(a, "btReset").Visible);
                a.CloseAnalyzer();
            }
        }

        // Job 6
        [Fact]
        public void TreeModeRunsThroughTheRootFilterAndRaisesEvents()
        {
            // The host reports scan 500 at 2000 ms, which is where the tree's clock is expected to
            // start.
            TestHost host = new TestHost { Scan = 500, TimeMsec = 2000 };
            PlugIn a = NewAnalyzer(host);
            SpyNode spy = new SpyNode();
            a.UseTree(spy);
            List<DataEvent> raised = new List<DataEvent>();
            a.OnEventGenerated += raised.Add;

            a.StartAnalyzer();
            // Starting the analyzer runs the root node.
            Assert.Equal(DataProcessingState.Running, spy.ProcessingState);
            Assert.Equal(Begin.AddSeconds(2), spy.Clock.StartDateTime);
            a.FeedData(75, Scans(500, 25), 500, 2.0);
            // The root filter receives the fed block unchanged.
            Assert.Equal(Scans(500, 25), spy.Data);

            // Scan 400 lies before the start scan of 500, so no event is raised for it.
            a.FeedOneEvent(EventXml(400, 1.6, "Tech_Comment", "before the start scan"));
            a.FeedOneEvent(EventXml(600, 2.4, "Doctor_Comment", "Corrupted Data"));
            a.FeedEvents(Xml(new[] { new EegEvent { scan = 750, time = 5.0, type = "Time_Gap", text = "", source = "" } }));
            // A doctor's Corrupted Data comment is raised as CorruptedData; scan 750 is 3 s of
            // samples recorded at 5 s, which makes a 2 s break.
            Assert.Equal(new[] { "CorruptedData", "TimeBreak" }, raised.Select(e => e.type));
            Assert.Equal(Begin.AddSeconds(5.0), raised[1].DateTime);
            Assert.Equal("2", raised[1].body);
            Assert.Single(spy.Clock.TimeBreaks);

            a.StopAnalyzer();
            Assert.Equal(DataProcessingState.Paused, spy.ProcessingState);
            a.ResetAnalyzer();
            Assert.Equal(DataProcessingState.Reset, spy.ProcessingState);
        }

        // Buffer mode: the clock stays at the exam's begin, and a reset starts it over and
        // rebuilds the channels of the current exam.
        [Fact]
        public void BufferFollowsTheExamThroughRunsResetsAndChanges()
        {
            TestHost host = new TestHost();
            PlugIn a = NewAnalyzer(host, new short[] { 0, 1 });
            a.StartAnalyzer();
            // a first block at 2 s
            a.FeedData(75, Scans(500, 25), 500, 2.0);
            a.FeedOneEvent(EventXml(600, 2.4, "Tech_Comment", "x"));
            // The event is dated by its own time: Begin plus 2.4 s.
            Assert.Equal(Begin.AddSeconds(2.4), a.EegEvents.Events[0].DateTime);

            a.FeedEvents(Xml(new[] { new EegEvent { scan = 750, time = 4.0, type = "Time_Gap", text = "", source = "" } }));
            Assert.Single(a.EegBuffer.Clock.TimeBreaks);
            // Home resets the clock: breaks are dropped and the clock returns to scan 0.
            a.HomeClick();
            Assert.Empty(a.EegBuffer.Clock.TimeBreaks);
            Assert.Equal(0, a.EegBuffer.Clock.CurrentScan);

            // as many checked channels as before, other ones
            a.StartAnalyzer();
            // The same number of checks on other channels still returns 1 and rebuilds the
            // channels.
            Assert.Equal(1, a.SetExamTechInfo(TechXml(new short[] { 1, 2 })));
            Assert.Equal(new[] { false, true, true }, a.EegBuffer.DataChannels.Select(c => c.ChannelInfo.Selected));

            // another montage: 2 channels at 100 Hz
            Assert.Equal(1, a.SetExamTechInfo(TechXml(new short[] { 0, 1 }, rate: 100, nchan: 2)));
            Assert.Equal(new[] { "Fz", "Cz" }, a.EegBuffer.DataChannels.Select(c => c.ChannelInfo.Name));
            // Ten seconds at 100 Hz.
            Assert.Equal(1000, a.EegBuffer.SizeInScans);
            // 20 floats are 10 scans of 2 channels; channel 1's last value, 20, lands at the
            // buffer's last index.
            a.FeedData(20, new float[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 }, 0, 0.0);
            Assert.Equal(20f, a.EegBuffer.DataChannels[1].GetData(999));
        }

        // Tree mode: the exam info is stored while the tree is reset, Home works before the first
        // start, a start after a break adds it, and Run after a pause resumes with the same clock.
        [Fact]
        public void TreeModeStoresTheExamAddsAStartBreakAndResumes()
        {
            TestHost host = new TestHost { Scan = 2000, TimeMsec = 11000, TechXml = TechXml(new short[] { 0, 2 }) };
            // Built by hand so that the tree is in place before the analyzer first sees the tech
            // XML.
            PlugIn a = new PlugIn { IRunAnalyzerEvents = host };
            a.RunToolbar = new RunToolbar { Analyzer = a };
            host.Analyzer = a;
            SpyNode spy = new SpyNode();
            a.UseTree(spy);
            // In tree mode the first tech info returns 1 and still sets the epoch size.
            Assert.Equal(1, a.SetExamTechInfo(host.TechXml));
            Assert.Equal(25u, a.ScansInEpoch);
            // Home works before any start and sends the host to scan 0.
            a.HomeClick();
            Assert.Equal("goto 0", host.Log.Last());

            // the host is at 11 s, the clock at scan 2000 at 8 s: a 3 s break
            a.StartAnalyzer();
            DataClock clock = a.IDataSource.Clock;
            // Scan 2000 at 250 Hz is 8 s, against the host's 11 s, which gives one 3 s break.
            Assert.Equal(3.0, Assert.Single(clock.TimeBreaks).GapSeconds, 6);
            a.StopAnalyzer();
            a.StartAnalyzer();
            Assert.Equal(DataProcessingState.Running, spy.ProcessingState);
            // Resuming after a pause keeps the same clock object.
            Assert.Same(clock, a.IDataSource.Clock);
        }

        // Job 7
        [Fact]
        public void OpenResizeAndCloseActOnTheMainForm()
        {
            PlugIn a = NewAnalyzer(new TestHost());
            using (Form main = new Form())
            {
                a.MainForm = main;
                // Opening returns 1 and shows the main form as a sizable tool window in review
                // mode.
                Assert.Equal(1, a.OpenAnalyzer(0, 0));
                Assert.True(main.Visible);
                Assert.Equal(FormBorderStyle.SizableToolWindow, main.FormBorderStyle);
                Assert.Equal(RunAnalyzerMode.Review, a.AnalyzerMode);
                Size size = main.Size;
                // Resizing leaves the main form's size as it was.
                a.ResizeAnalyzerWindow();
                Assert.Equal(size, main.Size);
                a.CloseAnalyzer();
                // Closing the analyzer disposes the main form.
                Assert.True(main.IsDisposed);
            }
        }

        // Job 8
        [Fact]
        public void StaticUtilities()
        {
            string pos = null, neg = null;
            // A bipolar name splits on the dash into a positive and a negative electrode, both
            // trimmed.
            Assert.True(EegAnalyzer.ChannelNameToElectrodeNames("Fp1 - F3", ref pos, ref neg));
            Assert.Equal(new[] { "Fp1", "F3" }, new[] { pos, neg });
            // A single name returns false, with the name as the positive electrode and an empty
            // negative one.
            Assert.False(EegAnalyzer.ChannelNameToElectrodeNames("Cz", ref pos, ref neg));
            Assert.Equal(new[] { "Cz", "" }, new[] { pos, neg });
            Assert.Equal(1, EegAnalyzer.GetIndex("Cz", new[] { "Fz", "Cz" }));
            Assert.Equal(-1, EegAnalyzer.GetIndex("Oz", new[] { "Fz", "Cz" }));
            // Read little-endian from the offset, so bytes FE FF give -2.
            Assert.Equal(-2, EegAnalyzer.ReadInt16(new byte[] { 9, 0xFE, 0xFF }, 1));
            Assert.Equal(0x12345678, EegAnalyzer.ReadInt32(new byte[] { 0x78, 0x56, 0x34, 0x12 }, 0));
            // Counts seconds from 1970, so 86401 is one day and one second later.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 1), EegAnalyzer.DateTimeFromSystemTime(86401));

            // All 3-element sets drawn from 1 to 4, in lexicographic order; there are C(4,3) = 4
            // of them, while C(5,2) = 10.
            ArrayList sets = EegAnalyzer.AllCombinations(3, 1, 4);
            Assert.Equal(new[] { "1,2,3", "1,2,4", "1,3,4", "2,3,4" }, sets.Cast<ArrayList>().Select(l => string.Join(",", l.ToArray())));
            Assert.Equal(sets.Count, EegAnalyzer.AllCombinationsNumber(3, 4));
            Assert.Equal(10, EegAnalyzer.AllCombinationsNumber(2, 5));

            TimeMode mode = TimeMode.ElapsedSeconds;
            // 25 h 30 min 15.5 s is 90000 + 1800 + 15.5 s; the colon form switches the mode to
            // time span, and a plain number switches it back to seconds.
            Assert.Equal(91815.5, EegAnalyzer.ElapsedTimeStringToDouble("25:30:15.5", ref mode));
            Assert.Equal(TimeMode.ElapsedTimeSpan, mode);
            Assert.Equal(12.5, EegAnalyzer.ElapsedTimeStringToDouble("12.5", ref mode));
            Assert.Equal(TimeMode.ElapsedSeconds, mode);
            Assert.Equal("0", EegAnalyzer.ElapsedTimeToString(0, TimeMode.ElapsedSeconds));
            // Time span output carries days, so 25 h prints as 1 day and 01 h.
            Assert.Equal("1.01:30:15.5000000", EegAnalyzer.ElapsedTimeToString(91815.5, TimeMode.ElapsedTimeSpan));

            string dir = EegAnalyzer.GetAssemblyDirectory();
            // The analyzer assembly's directory, where its dll lies.
            Assert.True(File.Exists(Path.Combine(dir, "EegAnalyzersB.dll")), dir);
        }

        // Job 9
        [Fact]
        public void ImageBuilderDrawsLabelsGridTracesAndEvents()
        {
            PlugIn a = NewAnalyzer(new TestHost());
            a.StartAnalyzer();
            // 3000 floats are 1000 scans, which is 4 s at 250 Hz, all with value 10.
            a.FeedData(3000, Enumerable.Repeat(10f, 3000).ToArray(), 0, 0.0);    // 4 s of a 10 s buffer
            a.FeedOneEvent(EventXml(500, 2.0, "Tech_Comment", "EV"));
            DataBufferT buffer = a.EegBuffer;

            // first constructor, before any other builder filled the screen sizes
            Bitmap bmp = new Bitmap(400, 200);
            EegImageBuilder b1;
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // First constructor: draws through a bitmap's Graphics into an explicit rectangle.
                b1 = new EegImageBuilder(buffer, g, new Rectangle(0, 0, 400, 200));
                b1.DrawLabelsAndStep();
            }
            AssertDrawn(bmp, b1);

            // twice the units per bit, twice as far from Fz's baseline at a quarter of the height
            Func<int> fzY = () => Enumerable.Range(0, 200).First(y => bmp.GetPixel(b1.EegRectangle.Right - 5, y).ToArgb() == Color.Magenta.ToArgb());
            int y1 = fzY();
            buffer.DataChannels[0].ChannelInfo.UnitsPerBit = 2;
            using (Graphics g = Graphics.FromImage(bmp))
                new EegImageBuilder(buffer, g, new Rectangle(0, 0, 400, 200)).DrawStep();
            // Row 50 is treated as Fz's baseline; doubling the units per bit should double the
            // offset, within 2 pixels.
            Assert.True(y1 > 55);
            Assert.InRange(fzY() - 50, 2 * (y1 - 50) - 2, 2 * (y1 - 50) + 2);

            using (Panel panel = new Panel { Size = new Size(300, 150) })
            {
                // Second constructor: draws into its own bitmap, sized from the panel.
                EegImageBuilder b2 = new EegImageBuilder(new EegImageSettings(), buffer, panel);
                b2.DrawLabelsAndStep();
                AssertDrawn(b2.EegBitmap, b2);
                Bitmap old = b2.EegBitmap;
                // Resize replaces the bitmap and disposes the old one, so reading the old Bitmap's
                // Width throws ArgumentException.
                b2.Resize(new Size(500, 120), Graphics.FromImage(bmp));
                Assert.Throws<ArgumentException>(() => old.Width);    // released
                b2.DrawLabelsAndStep();
                Assert.Equal(new Size(500, 120), b2.EegBitmap.Size);
                AssertDrawn(b2.EegBitmap, b2);
            }
        }

        // Labels dark on the left, grid, magenta traces, and the event text starting at 2 s of
        // the buffer's 0..4 s data at the end of its 10 s: 80 % across the trace area.
        static void AssertDrawn(Bitmap bmp, EegImageBuilder b)
        {
            Rectangle r = b.EegRectangle;
            // True if any pixel in columns x0 to x1-1, at any height, passes the test.
            Func<int, int, Func<Color, bool>, bool> any = (x0, x1, f) =>
                Enumerable.Range(x0, x1 - x0).Any(x => Enumerable.Range(0, bmp.Height).Any(y => f(bmp.GetPixel(x, y))));
            Assert.True(any(0, r.Left, c => c.R < 100 && c.G < 100 && c.B < 100), "labels");
            Assert.True(any(r.Left, r.Right, c => c.ToArgb() == Color.LightGray.ToArgb()), "grid");
            Assert.True(any(r.Left, r.Right, c => c.ToArgb() == Color.Magenta.ToArgb()), "traces");
            // The data fills the buffer's last 4 s, from 6 s to 10 s; the event at 2 s of data
            // therefore sits at 8 s, or 0.8 of the width.
            int evX = r.Left + (int)(0.8 * r.Width);
            Func<Color, bool> blue = c => c.B > 200 && c.R < 150 && c.G < 150;
            Assert.False(any(r.Left, evX, blue), "nothing before the event");
            Assert.True(any(evX, evX + 6, blue), "event text at its time");
        }
    }
}
