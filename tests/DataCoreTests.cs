/*
 * Tests the recording, reading, buffering, clock, event and XML layers of FenreLin.BData against
 * known data. RampSource feeds processing trees with values that name their own source scan and
 * channel (value / 10 is the scan, the remainder the channel), so any value read back shows where
 * it came from. Record builds one recording with a pause that the reader and pump tests then open.
 * Each test builds its tree in the same order: AddNode, set DataSource, run the setup call, then
 * Open or StartProcessing, before stepping or running a thread. The buffer, clock and event tests
 * work on objects in memory, except one event file written to the temp folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FenreLin.BData;
using Xunit;

namespace FenreLin.Tests
{
    /// <summary>
    /// Acquisition stand-in for the tests: a pump whose supplier makes 3 Single channels at
    /// 250 Hz in epochs of 25 scans, value = 10 * scan + channel.
    /// </summary>
    class RampSource : DataPump, IDataSupplier
    {
        /// <summary>
        /// Source scans produced so far; GetNextData advances it once per scan, so after n steps it
        /// is 25 * n, and GetPositionAndSize reports it as the position.
        /// </summary>
        long m_Scan;

        public RampSource() : base("Ramp")
        {
            m_OutgoingChannelInfos = new DataChannelInfo[3];
            for (int c = 0; c < 3; c++)
                m_OutgoingChannelInfos[c] = new DataChannelInfo("Ch" + c, 250, "uV", 1.0, typeof(float));
            // 25 scans at 250 Hz make each Step 0.1 s, so Steps(20) in Record is 2 s and Steps(10)
            // is 1 s.
            m_OutgoingScansPerEpoch = 25;
            Clock.MasterSampleRate = 250;
            // The pump is both its own source and its own supplier, so Step pulls epochs from
            // GetNextData below.
            DataSource = this;
            DataSupplier = this;
        }

        public object[] GetNextData(out ArrayList timeBreaks)
        {
            timeBreaks = null;
            // Scans are interleaved: scan s, channel c sits at s * 3 + c. For example, source scan
            // 1000 gives 10000, 10001 and 10002 for its three channels.
            object[] data = new object[25 * 3];
            for (int s = 0; s < 25; s++, m_Scan++)
                for (int c = 0; c < 3; c++)
                    data[s * 3 + c] = (float)(10 * m_Scan + c);
            return data;
        }

        public bool Live { get { return true; } }
        /// <summary>
        /// Length 0 goes with a live source that has no fixed size.
        /// </summary>
        public void GetPositionAndSize(out long position, out long length) { position = m_Scan; length = 0; }

        /// <summary>
        /// Each Step takes one 25-scan epoch, which is how the test timelines count time.
        /// </summary>
        public void Steps(int epochs) { for (int i = 0; i < epochs; i++) Step(); }
    }

    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own temp folder and Dispose
    /// removes it.
    /// </summary>
    public class RecordingTests : IDisposable
    {
        static readonly DateTime T0 = new DateTime(2020, 1, 1, 10, 0, 0);
        /// <summary>
        /// Format "N" gives 32 hex digits without dashes, so parallel tests never share a folder.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "fenrelin-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Directory.Delete throws on a missing folder, and a test may end before anything was
            // written.
            if (Directory.Exists(m_Dir)) Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Records 2 s, an event, 1 s, a 1 s pause, 0.4 s, an event, 0.6 s: 1000 scans written
        /// (source scans 0-749 and 1000-1249).
        /// </summary>
        string Record(bool writeFromStart)
        {
            // With writeFromStart: 20 epochs are written (file scans 0-499), then a Mark at 2 s
            // (scan 500) and 10 more epochs (to 749). Writing then stops for 10 epochs (source
            // 750-999, 1 s) and resumes for 4 epochs (source 1000-1099 as file 750-849). "After"
            // falls at file scan 850, and 6 epochs end at 999. Without it, the first 4 epochs
            // (source 0-99) go unwritten, so every written scan is shifted by 100.
            RampSource source = new RampSource();
            DataWriter writer = new DataWriter("exam");
            source.AddNode(writer);
            writer.DataSource = source;
            // The writer takes its channel layout from the source and must be set up before Open.
            writer.SetupFromDataSource();
            // FileMode.Create makes exam.data, exam.info and exam.events in m_Dir, which the first
            // test checks.
            Assert.True(writer.Open(m_Dir, "exam", FileMode.Create));

            if (writeFromStart) writer.StartWriting();
            source.StartProcessing(T0);
            // The 100 unwritten scans give the 0.4 s leading break and the first written value
            // 1000 (10 * 100) that the second test expects.
            if (!writeFromStart) { source.Steps(4); writer.StartWriting(); }
            source.Steps(20);
            // At this point the clock stands at scan 500, T0 + 2 s, where the first test finds the
            // Mark.
            writer.AddEvent(new DataEvent(writer.Clock.ExamDateTime, "Mark", new[] { "Ch1" }));
            source.Steps(10);
            // The 10 epochs stepped while writing is stopped become the 1 s time break that
            // StartWriting records.
            writer.StopWriting();
            source.Steps(10);
            writer.StartWriting();
            source.Steps(4);
            writer.GenerateEvent("After");
            source.Steps(6);
            // Resetting the tree also closes the writer, which the next assert checks.
            source.ResetProcessing(DateTime.Now);
            Assert.False(writer.Opened);
            return Path.Combine(m_Dir, "exam.data");
        }

        [Fact]
        public void RecordingWithAPauseReadsBackWithItsDataEventsAndTimeBreak()
        {
            // recorded where the decimal point is a comma and the time separator a dot, read here
            CultureInfo culture = (CultureInfo)CultureInfo.GetCultureInfo("de-DE").Clone(), here = Thread.CurrentThread.CurrentCulture;
            // GetCultureInfo returns a read-only culture, so it is cloned before the separator is
            // changed. A comma decimal point with a dot time separator makes culture-formatted
            // text differ from the invariant form.
            culture.DateTimeFormat.TimeSeparator = ".";
            Thread.CurrentThread.CurrentCulture = culture;
            string dataPath;
            // The finally restores the thread culture even if Record throws, so the reading below
            // runs under the original culture.
            try { dataPath = Record(true); }
            finally { Thread.CurrentThread.CurrentCulture = here; }
            Assert.True(File.Exists(Path.Combine(m_Dir, "exam.info")));
            Assert.True(File.Exists(Path.Combine(m_Dir, "exam.events")));

            DataReader reader = new DataReader("exam", 1.0);
            Assert.True(reader.Open(dataPath), reader.ErrorMessage);
            Assert.Equal(T0, reader.Clock.StartDateTime);
            Assert.Equal(1000, reader.SizeInScans());

            // The 1 s pause gives the only break. Its DateTime is the resume time: 750 scans (3 s)
            // plus the 1 s gap gives T0 + 4 s.
            TimeBreak tb = Assert.Single(reader.Clock.TimeBreaks);
            Assert.Equal(T0.AddSeconds(4), tb.DateTime);
            Assert.Equal(1.0, tb.GapSeconds);

            DataEvent[] events = reader.Events.Events;
            // The pause is also stored as a TimeBreak event, and the events come back ordered by
            // time.
            Assert.Equal(new[] { "Mark", "TimeBreak", "After" }, Array.ConvertAll(events, e => e.type));
            Assert.Equal("Ch1", events[0].channels[0]);
            // T0 + 2 s at 250 Hz with no break before it gives scan 500.
            Assert.Equal(500, reader.Clock.DateTimeToScan(events[0].DateTime));
            // the event after the pause is 0.4 s (100 scans) after the resume at scan 750
            Assert.Equal(T0.AddSeconds(4.4), events[2].DateTime);
            // DateTimeToScan removes the gap: (4.4 s - 1 s) * 250 = 850.
            Assert.Equal(850, reader.Clock.DateTimeToScan(events[2].DateTime));

            // by time: the scan at the resume is the first written after the pause (source scan 1000)
            Assert.True(reader.Goto(T0.AddSeconds(4)));
            // Goto leaves CurrentScan on the target, and ReadToBuffer moves it past the scans read
            // (750 + 250 = 1000).
            Assert.Equal(750, reader.Clock.CurrentScan);
            Assert.True(reader.ReadToBuffer(250));
            // Buffer index 0 is file scan 750, which is source scan 1000; channel 2 gives 10002.
            Assert.Equal(10000f + 2, reader.Buffer.DataChannels[2].GetData(0));
            Assert.Equal(1000, reader.Clock.CurrentScan);

            // by scan, across the break
            Assert.True(reader.Goto(600));
            // File scans 600-849 are read in one piece across the break: index 0 is source 600
            // (6001 on channel 1), and index 150 is file 750, which is source 1000 (10001).
            Assert.True(reader.ReadToBuffer(250));
            Assert.Equal(6000f + 1, reader.Buffer.DataChannels[1].GetData(0));
            Assert.Equal(10000f + 1, reader.Buffer.DataChannels[1].GetData(150));

            // a blank line after the last scan ends the data like the end of the file
            File.AppendAllText(dataPath, Environment.NewLine);
            // Only file scans 900-999 remain, yet the read still returns true.
            Assert.True(reader.Goto(900));
            Assert.True(reader.ReadToBuffer(250));
            // Index 99 is file scan 999, source 1249, which gives 12490 on channel 0; index 100
            // lies past the data and reads as 0.
            Assert.Equal(12490f, reader.Buffer.DataChannels[0].GetData(99));
            Assert.Equal(0f, reader.Buffer.DataChannels[0].GetData(100));
            reader.Close();

            // the way ExamComponentCreator finds the data file beside the .info
            DataReader infoReader = new DataReader("");
            // The reader is built with an empty name and only reads the .info file here.
            Assert.True(infoReader.ReadInfo(Path.Combine(m_Dir, "exam.info")));
            // Path.ChangeExtension swaps ".info" for the extension stored in the info, which must
            // give back the data file's path.
            Assert.Equal(dataPath, Path.ChangeExtension(Path.Combine(m_Dir, "exam.info"), infoReader.DataFormatInfo.DataFileExtension));
        }

        [Fact]
        public async Task RecordingWhoseWritingStartsLaterOpensWithALeadingBreak()
        {
            string dataPath = Record(false);
            DataReader reader = new DataReader("exam", 1.0);
            // a rejected break shows a message box, so the open runs with a bounded wait
            Task<bool> open = Task.Run(() => reader.Open(dataPath));
            // WhenAny returns the first task to finish; if it is the 10 s delay, Open is taken as
            // hung and the assert fails with the message.
            Assert.True(open == await Task.WhenAny(open, Task.Delay(10000)), "DataReader.Open did not return");
            Assert.True(await open);
            // One break is the 0.4 s before writing began, the other the 1 s pause.
            Assert.Equal(2, reader.Clock.TimeBreaks.Length);
            // The leading gap puts file scan 0 at 0.4 s after the start.
            Assert.Equal(T0.AddSeconds(0.4), reader.Clock.ScanToDateTime(0));
            Assert.True(reader.Goto(0) && reader.ReadToBuffer(250));
            // File scan 0 is source scan 100, so channel 0 holds 1000.
            Assert.Equal(1000f, reader.Buffer.DataChannels[0].GetData(0));
            reader.Close();
        }

        [Fact]
        public void ProcessingTreeStreamsARecordingIntoARecordAndACopy()
        {
            string dataPath = Record(true);
            DataReader reader = new DataReader("exam", 0);
            Assert.True(reader.Open(dataPath));

            // The pump reads epochs from the reader, which acts as both its source and its
            // supplier; SetupFromReader takes the layout from the open file.
            DataReaderPump pump = new DataReaderPump("exam");
            pump.DataSource = reader;
            pump.DataSupplier = reader;
            pump.SetupFromReader();
            DataRecord record = new DataRecord("exam", 10.0);
            pump.AddNode(record);
            record.DataSource = pump;
            record.SetupFromDataSource();
            // A second child of the same pump writes a copy under m_Dir/copy, which is read back
            // at the end.
            DataWriter copy = new DataWriter("exam");
            pump.AddNode(copy);
            copy.DataSource = pump;
            copy.SetupFromDataSource();
            Assert.True(copy.Open(Path.Combine(m_Dir, "copy"), "exam", FileMode.Create));
            copy.StartWriting();

            // Starting the pump passes the Running state down to both children, and pause and
            // resume below pass down the same way.
            pump.StartProcessing(reader.Clock.StartDateTime);
            Assert.Equal(DataProcessingState.Running, record.ProcessingState);
            Assert.Equal(DataProcessingState.Running, copy.ProcessingState);
            // One step runs on the test thread before the pump's thread takes over.
            pump.Step();
            pump.PauseProcessing(pump.Clock.ExamDateTime);
            Assert.Equal(DataProcessingState.Paused, record.ProcessingState);
            Assert.Equal(DataProcessingState.Paused, copy.ProcessingState);
            pump.ResumeProcessing(pump.Clock.ExamDateTime);
            Assert.Equal(DataProcessingState.Running, copy.ProcessingState);

            // the rest runs on the pump's thread until the reader reaches the end of the file
            Assert.True(pump.StartThread());
            // The loop polls at most 500 times at 20 ms, about 10 s, until the record holds all
            // 1000 file scans.
            for (int i = 0; i < 500 && record.Clock.CurrentScan < 1000; i++)
                System.Threading.Thread.Sleep(20);
            pump.KillThread();
            // "Stoped" is the state's name as the enum spells it.
            Assert.Equal(DataProcessingState.Stoped, pump.RunningState);

            // The record's clock carries the pause through: 1000 scans are 4 s plus the 1 s gap,
            // giving T0 + 5 s, and the last scan is source 1249 (12490 on channel 0).
            Assert.Equal(1000, record.Clock.CurrentScan);
            Assert.Single(record.Clock.TimeBreaks);
            Assert.Equal(12490f, record.Buffer.DataChannels[0].GetData(record.Buffer.SizeInScans - 1));
            Assert.Equal(T0.AddSeconds(5), record.Clock.ExamDateTime);

            // Reset closes the copy writer in the same way Record's reset closes its writer.
            pump.ResetProcessing(pump.Clock.ExamDateTime);
            Assert.Equal(DataProcessingState.Reset, record.ProcessingState);
            Assert.False(copy.Opened);
            reader.Close();

            DataReader copyReader = new DataReader("exam", 1.0);
            Assert.True(copyReader.Open(Path.Combine(m_Dir, "copy", "exam.data")), copyReader.ErrorMessage);
            Assert.Equal(1000, copyReader.SizeInScans());
            Assert.Equal(T0.AddSeconds(4), Assert.Single(copyReader.Clock.TimeBreaks).DateTime);
            // The copy keeps the Mark, TimeBreak and After events of the source recording.
            Assert.Equal(3, copyReader.Events.Count);
            Assert.True(copyReader.Goto(T0.AddSeconds(4)) && copyReader.ReadToBuffer(250));
            // T0 + 4 s is the resume, source scan 1000, so channel 0 reads 10000.
            Assert.Equal(10000f, copyReader.Buffer.DataChannels[0].GetData(0));
            copyReader.Close();
        }

        [Fact]
        public void PumpThreadRunsAgainAfterItsKillAndANodeWithoutASourceResets()
        {
            RampSource source = new RampSource();
            DataPump below = new DataPump("below");   // added with no data source of its own
            source.AddNode(below);
            source.StartProcessing(T0);
            // Two runs check that a killed pump thread can start again; each run waits at most 500
            // × 10 ms for the child's scan to move.
            for (int run = 0; run < 2; run++)
            {
                long scan = below.Clock.CurrentScan;
                Assert.True(source.StartThread());
                for (int i = 0; i < 500 && below.Clock.CurrentScan == scan; i++)
                    Thread.Sleep(10);
                source.KillThread();
                Assert.True(below.Clock.CurrentScan > scan);
            }

            // Reset and restart still reach the child even though it has no DataSource set.
            source.ResetProcessing(T0);
            Assert.Equal(DataProcessingState.Reset, below.ProcessingState);
            source.StartProcessing(T0);
            Assert.Equal(DataProcessingState.Running, below.ProcessingState);
        }
    }

    public class DataBufferTests
    {
        [Fact]
        public void BufferKeepsTheNewestScansAndGivesSelectedChannels()
        {
            // 1.0 s at 4 Hz gives a 4-scan buffer with 3 channels. The 15 values are 5 scans of 3,
            // so the first scan (1, 2, 3) is dropped: channel 0 holds 4, 7, 10, 13.
            DataBufferT buffer = new DataBufferT(1.0, 4, 3, typeof(double));
            buffer.AddData(new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 }, 5);
            Assert.Equal(4.0, buffer.DataChannels[0].GetData(0));   // oldest of the last four
            Assert.Equal(13.0, buffer.DataChannels[0].GetData(3));
            buffer.DataChannels[2].ChannelInfo.Selected = true;
            // Channels are selected in the order 2 then 0, but the result below comes back in
            // channel order.
            buffer.DataChannels[0].ChannelInfo.Selected = true;

            DataChannelInfo[] infos;
            // Scans 1 and 2 of the buffer are (7, 8, 9) and (10, 11, 12); channels 0 and 2 give 7,
            // 9, 10, 12, scan by scan.
            object[] data = buffer.GetDataFromSelectedChannels(1, 2, false, out infos);
            Assert.Equal(new[] { "0", "2" }, Array.ConvertAll(infos, i => i.Name));
            Assert.Equal(new object[] { 7.0, 9.0, 10.0, 12.0 }, data);

            buffer.DataChannels[0].ChannelInfo.Selected = false;
            buffer.DataChannels[2].ChannelInfo.Selected = false;
            // With nothing selected the result is null; passing true takes all 4 scans × 3
            // channels = 12 values regardless of selection.
            Assert.Null(buffer.GetDataFromSelectedChannels(0, 1, false, out infos));
            Assert.Equal(12, buffer.GetDataFromSelectedChannels(0, 4, true, out infos).Length);
        }

        [Fact]
        public void SlowerChannelKeepsEveryNthScan()
        {
            // The fast channel runs at the 4 Hz master rate and the slow one at 2 Hz, so over 1 s
            // the slow channel holds 2 samples.
            DataBuffer buffer = new DataBuffer("b", "Seconds", 1.0, new[] {
                new DataChannelInfo("fast", 4, typeof(int)), new DataChannelInfo("slow", 2, typeof(int)) }, false);
            // Values come in master-scan pairs (fast, slow); the slow channel keeps only scans 0
            // and 2, giving 100 and 102.
            buffer.AddData(new int[] { 0, 100, 1, 101, 2, 102, 3, 103 }, 4);
            Assert.Equal(2, buffer.DataChannels[1].Size);
            Assert.Equal(new object[] { 100, 102 }, new[] { buffer.DataChannels[1].GetData(0), buffer.DataChannels[1].GetData(1) });

            // saved, each master scan gives the slow channel's sample at that time
            MemoryStream stream = new MemoryStream();
            // Column 2 is the slow channel after the time and fast columns. Each slow sample
            // repeats until the next one: 100, 100, 102, 102 under the "slow" header.
            buffer.SaveToAsciiFile(stream);
            // Trim drops the last line break, and TrimEnd('\r') below lets both line-ending styles
            // pass.
            string[] lines = System.Text.Encoding.UTF8.GetString(stream.ToArray()).Trim().Split('\n');
            Assert.Equal(new[] { "slow", "100", "100", "102", "102" }, Array.ConvertAll(lines, l => l.TrimEnd('\r').Split('\t')[2]));
        }

        [Fact]
        public void SaveToAsciiFileWritesTimeAndChannelColumns()
        {
            DataBuffer buffer = new DataBuffer("Seconds", 1.0, 2, 2, typeof(double));
            buffer.MasterSampleRate = 2;
            buffer.AddData(new object[] { 1.5, -1.0, 2.5, -2.0 }, 2);
            MemoryStream stream = new MemoryStream();
            buffer.SaveToAsciiFile(stream);
            string[] lines = System.Text.Encoding.UTF8.GetString(stream.ToArray()).Trim().Split('\n');
            Assert.Equal("Seconds\t0\t1", lines[0].TrimEnd('\r'));
            // The expected text is built with the current culture's ToString, as the writer
            // formats it, and -2.0 prints as "-2".
            Assert.Equal((0.5).ToString() + "\t" + (2.5).ToString() + "\t-2", lines[2].TrimEnd('\r'));
        }

        [Fact]
        public void ReviewPointerAndOverrun()
        {
            // 4 scans at 4 Hz, so each scan is 0.25 s; the channel's overrun is routed to the
            // buffer, which raises OnOverrun.
            DataBufferT buffer = new DataBufferT(1.0, 4, 1, typeof(double));
            List<int> overruns = new List<int>();
            buffer.OnOverrun += overruns.Add;
            buffer.DataChannels[0].OnDataChannelOverrun += buffer.ChannelOverrun;

            buffer.AddData(new double[] { 1, 2, 3 }, 3);
            // 3 unreviewed scans × 0.25 s = 0.75 s; moving the pointer 0.5 s (2 scans) leaves 1
            // scan, 0.25 s.
            Assert.Equal(0.75, buffer.GetNonReviewedDataAmountSec());
            buffer.IncreaseReviewPointer(0.5);
            Assert.Equal(0.25, buffer.GetNonReviewedDataAmountSec());
            buffer.AddData(new double[] { 4, 5 }, 2);
            Assert.False(buffer.Overrun);
            // After six writes the 4-slot ring holds 5, 6, 3, 4, and the write position has
            // reached the review position (slot 2).
            buffer.AddData(new double[] { 6 }, 1);   // acquisition catches up with the review pointer
            Assert.True(buffer.Overrun);
            Assert.Equal(new[] { 0 }, overruns);
            // The value at the review pointer is the 3 written third.
            Assert.Equal(3.0, buffer.DataChannels[0].GetDataForReview(0));

            buffer.Reset();
            Assert.False(buffer.Overrun);
            Assert.Equal(0.0, buffer.DataChannels[0].GetData(0));

            DataBufferT shorts = new DataBufferT(1.0, 4, 1, typeof(short));
            shorts.AddData(new object[] { (short)7 }, 1);
            shorts.Reset();
            // Reset fills a short channel with short zeros, so the element type is kept.
            Assert.Equal((short)0, shorts.DataChannels[0].GetData(3));
        }

        [Fact]
        public void BufferScansMapToExamScansThroughTheClock()
        {
            // 2 s at 250 Hz makes 500 scans. With the exam at scan 1000 the buffer holds exam
            // scans 500-999, so 1100 maps to 600 and buffer 400 to 900.
            DataBufferT buffer = new DataBufferT(2.0, 250, 1, typeof(double));
            buffer.Clock.StartDateTime = new DateTime(2020, 1, 1, 10, 0, 0);
            buffer.Clock.CurrentScan = 1000;
            Assert.Equal(500, buffer.SizeInScans);
            Assert.Equal(600, buffer.ExamScanToBuffer(1100));
            Assert.Equal(900, buffer.BufferScanToExam(400));
            // Buffer scan 250 is exam scan 750, which is 3 s after the start.
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 3), buffer.BufferScanToDateTime(250));
        }
    }

    public class DataClockTests
    {
        static readonly DateTime T0 = new DateTime(2020, 1, 1, 10, 0, 0);

        [Fact]
        public void ScanToDateTimeAndBackGivesTheSameScan()
        {
            DataClock clock = new DataClock();
            clock.StartDateTime = new DateTime(2020, 1, 1, 10, 0, 0);
            clock.MasterSampleRate = 250;
            Assert.Equal(7, clock.DateTimeToScan(clock.ScanToDateTime(7)));
        }

        [Fact]
        public void TimeBreaksShiftTimesAfterThem()
        {
            DataClock clock = new DataClock(T0, 250);
            // Each break is dated at the end of its gap, so data time and wall time differ by the
            // gaps before a scan.
            clock.AddTimeBreak(T0.AddSeconds(15), 5);      // samples 0-2499 cover 0-10 s, then 5 s gap
            clock.AddTimeBreak(T0.AddSeconds(22), 2);      // 2500-3749 cover 15-20 s

            Assert.Equal(T0.AddSeconds(9), clock.ScanToDateTime(2250));
            Assert.Equal(T0.AddSeconds(15), clock.ScanToDateTime(2500));
            // 4000 scans are 16 s of data plus the 5 s and 2 s gaps, giving 23 s.
            Assert.Equal(T0.AddSeconds(23), clock.ScanToDateTime(4000));
            Assert.Equal(4000, clock.DateTimeToScan(T0.AddSeconds(23)));
            Assert.Equal(2500, clock.DateTimeToScan(T0.AddSeconds(12)));   // inside a gap: where it began
            clock.CurrentScan = 3000;
            // Scan 3000 is 12 s of data; only the first break lies before it, so the wall-clock
            // time is 17 s.
            Assert.Equal(17.0, clock.ExamElapsedSecondsWithBreaks);
            Assert.Equal(12.0, clock.ExamElapsedSecondsWithNoBreaks);
            Assert.Equal(3000, clock.ElapsedSecondsWithBreaksToScan(17.0));

            Assert.Single(clock.TimeBreaksInRange(T0.AddSeconds(15), T0.AddSeconds(22)));
            // A break at the range's start counts but one at its end does not, and an empty result
            // is null, not an empty array.
            Assert.Null(clock.TimeBreaksInRange(T0.AddSeconds(16), T0.AddSeconds(22)));

            // only breaks later than the last one are merged
            ArrayList merged = clock.MergeTimeBreaks(new ArrayList {
                new TimeBreak(clock, T0.AddSeconds(20), 1), new TimeBreak(clock, T0.AddSeconds(30), 3) });
            // The break at 20 s comes before the last break (22 s) and is dropped, so only the one
            // at 30 s is added.
            Assert.Equal(T0.AddSeconds(30), ((TimeBreak)Assert.Single(merged)).DateTime);
            Assert.Equal(3, clock.TimeBreaks.Length);
        }

        [Fact]
        public void AddTimeBreakIfNeededAddsTheDifference()
        {
            DataClock clock = new DataClock(T0, 100);
            clock.CurrentScan = 200;
            // 200 scans at 100 Hz are exactly 2 s, so no gap is needed.
            Assert.Null(clock.AddTimeBreakIfNeeded(T0.AddSeconds(2)));
            TimeBreak tb = clock.AddTimeBreakIfNeeded(T0.AddSeconds(5));
            Assert.Equal(3.0, tb.GapSeconds);
            Assert.Equal(T0.AddSeconds(5), clock.ExamDateTime);
            // The event body is the gap in seconds as text.
            Assert.Equal("3", tb.CreateEvent().body);
        }
    }

    public class DataEventsTests
    {
        static readonly DateTime T0 = new DateTime(2020, 1, 1, 10, 0, 0);

        static DataEvents Sample()
        {
            DataEvents events = new DataEvents();
            // The Note at 30 s has "Mark" in its text, which the text searches below use.
            events.AddEvent(new DataEvent(T0.AddSeconds(10), "Mark", new[] { "C3" }, "test", "first mark"));
            events.AddEvent(new DataEvent(T0.AddSeconds(20), "TimeBreak"));
            events.AddEvent(new DataEvent(T0.AddSeconds(30), "Note", null, "test", "a Mark in text"));
            return events;
        }

        [Fact]
        public void AddingByContentKeepsOneOfEachAndSorts()
        {
            DataEvents events = Sample();
            // The source and text differ, yet the event counts as the same: equal time, type and
            // channels make a duplicate.
            Assert.False(events.AddEventIfUniqueByContent(new DataEvent(T0.AddSeconds(10), "Mark", new[] { "C3" }, "other", "other text")));
            Assert.True(events.AddEventIfUniqueByContent(new DataEvent(T0.AddSeconds(10), "Mark", new[] { "C4" })));

            List<DataEvent> added = events.AddEventRangeIfUniqueByContent(new List<DataEvent> {
                new DataEvent(T0.AddSeconds(20), "TimeBreak"), new DataEvent(T0.AddSeconds(5), "Early") });
            // The TimeBreak repeats one already held, so only the new event is added and returned,
            // and sorting places it first.
            Assert.Equal("Early", Assert.Single(added).type);
            Assert.Equal("Early", events.Events[0].type);
            Assert.Null(events.AddEventRangeIfUniqueByContent(new List<DataEvent> { new DataEvent(T0.AddSeconds(5), "Early") }));
            // The three sample events plus the C4 Mark and Early make five.
            Assert.Equal(5, events.Count);
        }

        [Fact]
        public void EventsAreFoundByRangeTypeTextAndClosestTime()
        {
            DataEvents events = Sample();
            // The second match string also finds the Note whose text holds "Mark"; with the range
            // ending at 30 s that Note drops out, since the end is excluded.
            Assert.Equal(2, events.FindEventsOfTypeInRange("Mark", "Mark", T0, T0.AddSeconds(31)).Length);
            Assert.Single(events.FindEventsOfTypeInRange("Mark", "Mark", T0, T0.AddSeconds(30)));
            // From 10 s up to 30 s gives the Mark and the TimeBreak; the Note at the end is
            // excluded.
            Assert.Equal(2, events.EventListInRange(T0.AddSeconds(10), T0.AddSeconds(30)).Count);
            Assert.Single(events.EventListOfTypeInRange(T0, T0.AddSeconds(40), "Note", false));
            Assert.Equal(2, events.EventListOfTypeInRange(T0, T0.AddSeconds(40), null, true).Count);
            Assert.Null(events.EventListInRange(T0.AddSeconds(31), T0.AddSeconds(40)));

            Assert.Equal(1, events.GetIndexOfClosestEvent(T0.AddSeconds(22)));
            // 15 s is equally far from 10 s and 20 s; the tie goes to the earlier event, index 0.
            Assert.Equal(0, events.GetIndexOfClosestEvent(T0.AddSeconds(15)));
            Assert.Equal(-1, new DataEvents().GetIndexOfClosestEvent(T0));
        }

        [Fact]
        public void UserTypesDecideWhatCombineTakes()
        {
            DataEvents target = new DataEvents();
            target.AddUserEventType(new EventType("Hidden", false));
            // A type with the same name counts as a duplicate whatever its flag.
            Assert.False(target.AddUserEventTypeIfUniqueByContent(new EventType("Hidden", true)));
            Assert.Throws<ArgumentException>(() => target.AddUserEventType("Hidden", Color.Red));
            // An unknown name gives back the shared UnspecifiedEventType object.
            Assert.Same(target.UnspecifiedEventType, target.GetUserEventType("Unknown"));

            DataEvents source = Sample();
            source.AddUserEventType(new EventType("Note", Color.Green));
            source.AddEvent(new DataEvent(T0.AddSeconds(1), "Hidden"));
            Assert.True(target.Combine(source));
            // Three of the source's four events are taken, and the Note type brings its green
            // colour with it.
            Assert.Equal(3, target.Count);
            Assert.Equal(Color.Green, ((SolidBrush)target.GetUserEventType("Note").GraphElement.TextBrush).Color);
            // Combining again adds nothing and returns false.
            Assert.False(target.Combine(source));
        }

        [Fact]
        public void EventsSaveAndLoadThroughXmlHelper()
        {
            string path = Path.Combine(Path.GetTempPath(), "fenrelin-events-" + Guid.NewGuid().ToString("N") + ".xml");
            DataEvents events = Sample();
            events.EventList[0].body = "body";
            // 12345 ticks checks that time below a second survives the file.
            events.EventList[0].DateTime = T0.AddTicks(12345);
            XmlHelper helper = new XmlHelper(typeof(DataEvents));
            try
            {
                helper.SaveToFile(events, path);
                DataEvents loaded = (DataEvents)helper.LoadFromFile(path);
                Assert.Equal(3, loaded.Count);
                for (int i = 0; i < 3; i++)
                    Assert.True(loaded.Events[i].IsTheSameAs(events.Events[i]));
                Assert.Equal("first mark", loaded.Events[0].text);
                Assert.Equal("test", loaded.Events[2].source);
            }
            finally
            {
                File.Delete(path);
            }
            // Once the file is deleted, loading gives an empty DataEvents, and truncated XML gives
            // null.
            Assert.Equal(0, ((DataEvents)helper.LoadFromFile(path)).Count);
            Assert.Null(helper.DeserializeFromString("<Events><Event"));
            Assert.Equal(3, ((DataEvents)helper.DeserializeFromString(helper.SerializeToString(events))).Count);
        }
    }

    /// <summary>
    /// xUnit runs tests in the same collection one at a time, not in parallel with each other.
    /// </summary>
    [Collection("WinForms")]
    public class XmlGraphicsTests
    {
        public class Style
        {
            public XmlFont Font;
            public XmlColor Named;
            public XmlColor Custom;
            public XmlPen Pen;
            public XmlSolidBrush Brush;
        }

        [Fact]
        public void FontColorPenAndBrushSurviveXml()
        {
            Style style = new Style
            {
                Font = new XmlFont(new Font(FontFamily.GenericSansSerif, 9.5f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point)),
                Named = new XmlColor(Color.Gold),
                Custom = new XmlColor(Color.FromArgb(128, 1, 2, 3)),
                Pen = new XmlPen(new Pen(Color.Red, 2.5f)),
                Brush = new XmlSolidBrush(new SolidBrush(Color.FromArgb(4, 5, 6))),
            };
            XmlHelper helper = new XmlHelper(typeof(Style));
            Style back = (Style)helper.DeserializeFromString(helper.SerializeToString(style));

            Font font = back.Font.ToFont();
            Assert.Equal(FontFamily.GenericSansSerif.Name, font.FontFamily.Name);
            Assert.Equal(9.5f, font.Size);
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, font.Style);
            Assert.Equal(GraphicsUnit.Point, font.Unit);
            Assert.Equal(Color.Gold, back.Named.ToColor());
            // A colour made from ARGB values has no name, so it is stored by value with an empty
            // name.
            Assert.Equal("", back.Custom.name);
            Assert.Equal(Color.FromArgb(128, 1, 2, 3), back.Custom.ToColor());
            Pen pen = back.Pen.ToPen();
            Assert.Equal(Color.Red, pen.Color);
            Assert.Equal(2.5f, pen.Width);
            // The brush colour is compared by ARGB only, so it does not depend on the restored
            // colour's name state.
            Assert.Equal(Color.FromArgb(4, 5, 6).ToArgb(), back.Brush.ToSolidBrush().Color.ToArgb());
        }
    }
}
