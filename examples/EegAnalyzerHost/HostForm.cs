/*
 * Plays a recording file into an EegAnalyzer the way a host program would. The constructor opens
 * the data file, builds the exam tech info XML and converts the file's events. It then wires the
 * analyzer to this form for callbacks and to a RunToolbar, and sends the exam, exam-patient and
 * patient info. After OnStartPlay, a timer feeds one block of scans per tick through FeedBlock,
 * along with events of the types OnSetEventsToFeed chose. Feeding continues until the file ends or
 * the requested block count runs out, and the text view is rebuilt after each block and each
 * logged callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using EegAnalyzersB;
using EegAnalyzersB.Interfaces;
using FenreLin.BData;

namespace EegAnalyzerHost
{
	/// <summary>
	/// Does the host program's part for an EegAnalyzer: answers its callbacks, sends it the
	/// exam information of a recording and, while it plays, feeds it the recording block by
	/// block with its events. The window shows the analyzer's toolbar and what it holds.
	/// </summary>
	public class HostForm : Form, IRunAnalyzerEvents
	{
		private DataReader m_reader;
		private EegAnalyzer m_analyzer;
		private RunToolbar m_toolbar;
		private Timer m_timer = new Timer();
		private Label m_view = new Label();
		private ListBox m_log = new ListBox();

		private string m_techInfoXml;
		private List<EegEvent> m_events = new List<EegEvent>();
		/// <summary>
		/// Filled by OnGetNextEegEventReset and emptied one event at a time by OnGetNextEegEvent.
		/// </summary>
		private Queue<EegEvent> m_nextEvents = new Queue<EegEvent>();
		/// <summary>
		/// Starts empty, so no events are fed with the data until OnSetEventsToFeed names their
		/// types.
		/// </summary>
		private string[] m_eventTypesToFeed = new string[0];
		private int m_nchan;
		private uint m_scansPerBlock;
		private long m_position;	// next exam scan to feed
		private int m_epochsLeft;	// blocks still to feed; -1 feeds to the end
		/// <summary>
		/// Total scans fed so far; unlike m_position, OnGotoScan does not move it.
		/// </summary>
		private long m_scansFed;

		public HostForm(string infoPath)
		{
			Text = "EegAnalyzer host - " + Path.GetFileName(infoPath);
			ClientSize = new Size(640, 480);

			// the recording: DataReader opens the data file and finds .info and .events beside it
			m_reader = new DataReader("");
			// Throws when the data file cannot be opened, so the rest of the form can assume an
			// open reader.
			if (!m_reader.Open(Path.ChangeExtension(infoPath, ".data")))
				throw new IOException(infoPath + ": " + m_reader.ErrorMessage);
			m_nchan = m_reader.NumberOfChannels;
			m_scansPerBlock = m_reader.ScansPerEpoch;
			m_techInfoXml = Serialize(BuildExamTechInfo());
			foreach (DataEvent de in m_reader.Events.Events)
				m_events.Add(ToEegEvent(de));

			// the analyzer, its callbacks and its toolbar
			m_analyzer = new EegAnalyzer();
			m_analyzer.Name = "EegAnalyzer";
			m_analyzer.IRunAnalyzerEvents = this;
			m_toolbar = new RunToolbar();
			m_toolbar.Analyzer = m_analyzer;
			m_analyzer.RunToolbar = m_toolbar;

			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Height = m_toolbar.Height + 4;
			top.Controls.Add(m_toolbar);
			m_log.Dock = DockStyle.Bottom;
			m_log.Height = 140;
			m_view.Dock = DockStyle.Fill;
			m_view.BackColor = SystemColors.Window;
			m_view.Font = new Font(FontFamily.GenericMonospace, 9);
			Controls.Add(m_view);
			Controls.Add(m_log);
			Controls.Add(top);

			// One tick per block at real-time pace, with the fraction of a millisecond dropped: 50
			// scans per block at 250 Hz gives 1000 * 50 / 250 = 200 ms.
			m_timer.Interval = (int)(1000 * m_scansPerBlock / m_reader.Clock.MasterSampleRate);
			m_timer.Tick += delegate { FeedBlock(); };

			// Initializes, opens, then sends the info; the tech info XML sent here is the same
			// string OnGetExamTechInfo returns later.
			m_analyzer.InitializeAnalyzer();
			m_analyzer.OpenAnalyzer(0, 0);
			m_analyzer.SetExamTechInfo(m_techInfoXml);
			m_analyzer.SetExamPatientInfo(Serialize(new ExamPatientInfo()));
			m_analyzer.SetPatientInfo(Serialize(new PatientInfo()));
			ShowAnalyzer();
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The timer stops first so that no further tick calls FeedBlock on the analyzer and
			// reader closed below.
			m_timer.Stop();
			m_analyzer.CloseAnalyzer();
			m_analyzer.ReleaseAnalyzer();
			m_reader.Close();
			base.OnFormClosed(e);
		}

		private ExamTechInfo BuildExamTechInfo()
		{
			DataChannelInfo[] infos = m_reader.ChannelInfos;
			ExamTechInfo info = new ExamTechInfo();
			info.BeginDateTime = m_reader.Clock.StartDateTime;
			info.sampleRate = m_reader.Clock.MasterSampleRate;
			// Truncates: 256 Hz with 50-scan blocks gives 5 epochs per second, not 5.12.
			info.epochsPerSecond = (int)(info.sampleRate / m_scansPerBlock);
			info.examSizeScan = (uint)m_reader.SizeInScans();
			info.Nchan = infos.Length;
			info.channels = new Channel[infos.Length];
			info.chChecked = new Int16[infos.Length];
			for (int i = 0; i < infos.Length; i++)
			{
				info.channels[i] = new Channel();
				info.channels[i].name = infos[i].Name;
				info.channels[i].sampleRate = infos[i].SampleRate;
				info.channels[i].uvPerBit = infos[i].UnitsPerBit;
				// Every channel is marked checked, and each entry holds its own channel index.
				info.chChecked[i] = (Int16)i;
			}
			return info;
		}

		// A recording's time break is the host's Time_Gap event; its other marks are technician
		// comments.
		private EegEvent ToEegEvent(DataEvent de)
		{
			EegEvent ev = new EegEvent();
			// The event's position becomes both a scan index and seconds since the recording's
			// start.
			ev.scan = (uint)m_reader.Clock.DateTimeToScan(de.DateTime);
			ev.time = (de.DateTime - m_reader.Clock.StartDateTime).TotalSeconds;
			bool gap = (de.type == "TimeBreak");
			ev.type = gap ? "Time_Gap" : "Tech_Comment";
			// Gaps keep their text, or the type when there is none; other events become "type:
			// text", or just the type when the text is null.
			ev.text = gap || de.text == null ? (de.text ?? de.type) : de.type + ": " + de.text;
			ev.source = de.source ?? "";
			return ev;
		}

		private static string Serialize(object o)
		{
			StringWriter sw = new StringWriter();
			new XmlSerializer(o.GetType()).Serialize(sw, o);
			return sw.ToString();
		}

		// Feeds the next block of scans with the events that fall in it.
		private void FeedBlock()
		{
			// One object slot per value, with scansPerBlock scans of nchan values each; ReadData
			// returns the number of scans it actually read.
			object[] raw = new object[m_scansPerBlock * m_nchan];
			long n = m_reader.ReadData(raw, m_scansPerBlock);
			// Nothing left to read, so feeding stops as it would after OnStopPlay.
			if (n == 0)
			{
				StopFeeding();
				return;
			}
			// Events are chosen by the half-open scan range [scan, scan + n) and by type, so a
			// 100-scan block from scan 400 passes events at scans 400 through 499.
			uint scan = (uint)m_position;
			List<EegEvent> events = m_events.FindAll(ev => ev.scan >= scan && ev.scan < scan + n
				&& Array.IndexOf(m_eventTypesToFeed, ev.type) != -1);
			if (events.Count > 0)
				m_analyzer.FeedEvents(Serialize(events.ToArray()));

			float[] data = new float[n * m_nchan];
			for (int i = 0; i < data.Length; i++)
				data[i] = Convert.ToSingle(raw[i]);
			// The first argument is the value count, n * nchan, not the scan count. The time
			// passed is the clock's elapsed seconds at the block's first scan.
			m_analyzer.FeedData(data.Length, data, scan, m_reader.Clock.GetElapsedSecondsWithBreaks(scan));
			m_position += n;
			m_scansFed += n;
			// A short read means the file ended. Otherwise a positive m_epochsLeft counts down and
			// stops feeding at zero, while 0 or -1 never stops feeding here.
			if (n < m_scansPerBlock || (m_epochsLeft > 0 && --m_epochsLeft == 0))
				StopFeeding();
			ShowAnalyzer();
		}

		private void StopFeeding()
		{
			m_timer.Stop();
			m_analyzer.StopAnalyzer();
			ShowAnalyzer();
		}

		private void Log(string s)
		{
			// Inserted at index 0, so the newest entry shows first.
			m_log.Items.Insert(0, s);
			ShowAnalyzer();
		}

		private void ShowAnalyzer()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Analyzer: " + m_analyzer.GetAnalyzerName() + "  state " + m_analyzer.RunAnalyzerState
				+ "  mode " + m_analyzer.AnalyzerMode);
			sb.AppendLine("Position: scan " + m_position + " of " + m_reader.SizeInScans()
				+ "   scans fed " + m_scansFed + "   scans in epoch " + m_analyzer.ScansInEpoch);
			DataBufferT buffer = m_analyzer.EegBuffer;
			if (buffer == null)
				sb.AppendLine("EEG buffer: none (made when the analyzer starts)");
			else
			{
				sb.AppendLine("EEG buffer: " + buffer.SizeInSec + " s, " + buffer.SizeInScans + " scans, clock at scan "
					+ buffer.Clock.CurrentScan + " (" + buffer.Clock.GetElapsedSecondsWithBreaks().ToString("0.00") + " s)");
				foreach (DataChannel ch in buffer.DataChannels)
					sb.AppendLine(string.Format("  {0,-4} {1,-10} latest {2,8:0.000} {3}", ch.ChannelInfo.Name,
						ch.ChannelInfo.Selected ? "selected" : "", Convert.ToDouble(ch.GetData(ch.Size - 1)), ch.ChannelInfo.Units));
				sb.AppendLine("Time breaks: " + buffer.Clock.TimeBreaks.Length);
			}
			DataEvents events = m_analyzer.EegEvents;
			sb.AppendLine("Events: " + (events == null ? 0 : events.Count));
			if (events != null)
				foreach (DataEvent de in events.Events)
					sb.AppendLine("  " + de.DateTime.ToString("HH:mm:ss.fff") + "  " + de.type + "  " + de.text + "  [" + de.source + "]");
			m_view.Text = sb.ToString();
		}

		#region IRunAnalyzerEvents

		public void OnGetExamTechInfo(out string examTechInfoXmlString)
		{
			examTechInfoXmlString = m_techInfoXml;
		}

		public void OnGetExamPatientInfo(out string examPatientInfoXmlString)
		{
			examPatientInfoXmlString = Serialize(new ExamPatientInfo());
		}

		public void OnGetPatientInfo(out string patientInfoXmlString)
		{
			patientInfoXmlString = Serialize(new PatientInfo());
		}

		public void OnStartPlay(int nEpoch, short feedMode)
		{
			// The analyzer is started before the timer, so the first tick feeds a started
			// analyzer; nEpoch becomes the block count, and feedMode is only logged.
			m_analyzer.StartAnalyzer();
			m_epochsLeft = nEpoch;
			m_timer.Start();
			Log("OnStartPlay(" + nEpoch + ", " + feedMode + ")");
		}

		public void OnStopPlay()
		{
			StopFeeding();
			Log("OnStopPlay()");
		}

		public void OnGotoScan(uint scan)
		{
			// Clamped so that the feed position never passes the recording's size.
			m_position = Math.Min(scan, m_reader.SizeInScans());
			m_reader.Goto(m_position);
			Log("OnGotoScan(" + scan + ")");
		}

		public void OnGetPosition(out uint scan, out double timeMsec)
		{
			scan = (uint)m_position;
			// The host reports the time in milliseconds, derived from the same clock FeedBlock
			// uses for its seconds.
			timeMsec = 1000.0 * m_reader.Clock.GetElapsedSecondsWithBreaks(m_position);
		}

		public void OnSetEventsToFeed(string eventTypes)
		{
			// Types are separated by semicolons and must match the types ToEegEvent produces, such
			// as Time_Gap or Tech_Comment.
			m_eventTypesToFeed = eventTypes.Split(';');
			Log("OnSetEventsToFeed(" + eventTypes + ")");
		}

		public void OnGiveFocusToClient()
		{
			Activate();
		}

		public void OnSetActionsList(string actions)
		{
			Log("OnSetActionsList(" + actions + ")");
		}

		public void OnEegEventDetected(string eegEventXml)
		{
			Log("OnEegEventDetected: " + eegEventXml);
		}

		public void OnEegEventsDelete(string eventTypes, uint scanFrom, uint scanTo)
		{
			Log("OnEegEventsDelete(" + eventTypes + ", " + scanFrom + ", " + scanTo + ")");
		}

		public void OnGetNextEegEventReset(string eventTypes, uint scanFrom, uint scanTo)
		{
			string[] types = eventTypes.Split(';');
			// Unlike FeedBlock's range, scanTo is inclusive here; the queue replaces any events
			// still left from an earlier reset.
			m_nextEvents = new Queue<EegEvent>(m_events.FindAll(ev => ev.scan >= scanFrom && ev.scan <= scanTo
				&& Array.IndexOf(types, ev.type) != -1));
		}

		public void OnGetNextEegEvent(out string eventStringXml)
		{
			// Returns an empty string once the queue is exhausted, which tells the caller there
			// are no more events.
			eventStringXml = m_nextEvents.Count > 0 ? Serialize(m_nextEvents.Dequeue()) : "";
		}

		public void OnGetSelectionScans(out string selectionScansStr)
		{
			selectionScansStr = "";
		}

		public void OnSetSelectionScans(string selectionScansStr)
		{
			Log("OnSetSelectionScans(" + selectionScansStr + ")");
		}

		public void OnSetupClient(string setupStr)
		{
			Log("OnSetupClient(" + setupStr + ")");
		}

		#endregion
	}
}
