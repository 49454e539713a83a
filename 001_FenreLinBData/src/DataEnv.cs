/*
 * Navigates a recorded file offline. A Navigator owns a DataReader, whose time buffer holds a
 * window of the recording, together with the DataGraphT that shows that window and a NavToolbar
 * that Open creates. Every move becomes a target date and time handled by GotoDateTime, which
 * converts it to an exam scan, clamps it to the recording, reads forward or seeks and rereads,
 * then redraws and moves the trackbar. Play runs a worker thread that keeps invoking a page-right
 * step on the graph's UI thread until the state leaves Running. Linked exam components are moved
 * to the same time while this navigator is blocked, so their own syncing does not move it again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
using FenreLin.EegControls;
using System.Threading;

namespace FenreLin.BData
{
	/// <summary>
	/// Non real time navigation over vaious types of recordings
	/// Used masterSampleRate for calculations
	/// </summary>

	 public class Navigator
	 {
		 #region Members
		 private DataReader			m_Reader;
		 private DataGraphT			m_DataGraph;
		 private ExamComponent		m_ExamComponent;
		 private NavToolbar			m_NavToolbar;

		 /// <summary>
		 /// Written by the UI calls and by PlayOneTime, and read by the play loop to decide whether
		 /// to continue.
		 /// </summary>
		 private DataProcessingState	m_PlayingState;
		 private Thread				m_Thread;
		 private int					m_PlayDelayMilliseconds;
		 private bool				m_AnalysisState;
		 /// <summary>
		 /// Set only inside SyncLinkedComponents; while it is true, GotoDateTime does nothing and
		 /// returns false.
		 /// </summary>
		 private bool				m_NavigationBlocked;
		 private string				m_ErrorMessage;		 
		 #endregion

		 #region Public accessors
		 public string Name
		 {
			 set
			 {
				 Reader.Name = value;
			 }
		 }

		 /// <summary>
		 /// Sleep between play steps; it is 0 until set.
		 /// </summary>
		 public int PlayDelayMilliseconds
		 {
			 get { return m_PlayDelayMilliseconds; }
			 set { m_PlayDelayMilliseconds = value; }
		 }

		 public string ErrorMessage
		 {
			 get { return m_ErrorMessage; }
		 }

		 /// <summary>
		 /// Graph component for review only. Analysis off.
		 /// </summary>
		 public bool AnalysisState
		 {
			 get { return m_AnalysisState; }
			 set
			 {
				 m_AnalysisState = value;

				 if (NavToolbar != null)
					 NavToolbar.btAnalysis.Visible = value;
			 }
		 }

		 public ExamComponent ExamComponent
		 {
			 get { return m_ExamComponent; }
		 }

		 public DataReader Reader
		 {
			 get { return m_Reader; }
		 }

		 public DataGraphT DataGraph
		 {
			 get { return m_DataGraph; }
			 set { m_DataGraph = value; }
		 }

		 public NavToolbar NavToolbar
		 {
			 get { return m_NavToolbar; }
			 set { m_NavToolbar = value; }
		 }

		 public DataProcessingState PlayingState
		 {
			 get { return m_PlayingState; }
		 }

		 //*** Buffer properties
		 public DataBufferView View
		 {
			 get
			 {
				 if (Reader != null && Reader.Buffer != null && Reader.Buffer.DataBufferView != null)
					 return Reader.Buffer.DataBufferView;
				 else return null;
			 }
		 }

		 public string Directory
		 {
			 get
			 {
				 if (Reader.FilePath == null)
					 return null;
				 return Path.GetDirectoryName(Reader.FilePath);
			 }
		 }
		 #endregion

		 public Navigator(ExamComponent examComponent)
		 {
			 //***Exam settings
			 m_ExamComponent = examComponent;

			 //***Create new DataReader and DataGraph
			 m_Reader = new DataReader(this.m_ExamComponent.Settings.Name, this.m_ExamComponent.Settings.BuffLenSec);
			 m_DataGraph = new DataGraphT(m_ExamComponent);
			 m_DataGraph.Title.Text = m_ExamComponent.Settings.Name;
			 m_DataGraph.ColorSchema = new DataGraphColorSchema(new Color[]
				{Color.Black, Color.Red, Color.Green, Color.Blue});
			 m_DataGraph.Navigator = this;

			 // NavToolbar is still null here because Open creates it, so SetupDataGraph assigns
			 // the toolbar again.
			 m_DataGraph.Toolbar = NavToolbar;
		 }

		 /// <summary>
		 /// Needs a reader with a buffer and returns false without one. Drawing is suspended while
		 /// settings, zoom, the events list and the view centre change, and the graph is redrawn
		 /// only when drawGraph is true.
		 /// </summary>
		 public bool SetupDataGraph(DataGraphSettings graphSettings, bool drawGraph)
		 {
			 if (m_DataGraph == null) return false;
			 if (Reader.Buffer == null) return false;

			 m_DataGraph.SuspendDrawing();

			 m_DataGraph.DataBufferView = Reader.Buffer.DataBufferView;

			 m_DataGraph.Toolbar = NavToolbar;
			 if (m_DataGraph.Toolbar != null) m_DataGraph.Toolbar.Visible = true;

			 m_DataGraph.ApplySettings(graphSettings, false);
			 m_DataGraph.SetZoom(graphSettings.DefaultZoom);

			 m_DataGraph.EventsListControl.Clear();
			 m_DataGraph.EventsListControl.LinkDataGraph(this.DataGraph);
			 m_DataGraph.EventsListControl.UpdateEventsList();
			 m_DataGraph.EventsListControl.RedrawEventsList();

			 if (View != null)
				 View.MoveCenter();

			 m_DataGraph.ResumeDrawing();

			 if (drawGraph)
				 m_DataGraph.RefreshDataGraph();
			 return true;
		 }

		 /// <summary>
		 /// On failure, ErrorMessage holds the reader's message with a prefix. On success, a new
		 /// toolbar is made whose trackbar spans the recording in scans, and the graph title
		 /// becomes the record name when one is given.
		 /// </summary>
		 public bool Open(string filePath)
		 {
			 if (!m_Reader.Open(filePath))
			 {
				 m_ErrorMessage = "NavReader: " + Reader.ErrorMessage;
				 return false;
			 }

			 m_NavToolbar = new NavToolbar();

			 m_NavToolbar.Size = new Size(100, 40);
			 m_NavToolbar.Navigator = this;
			 m_NavToolbar.PositionTrackBar.Minimum = 0;
			 m_NavToolbar.PositionTrackBar.Maximum = m_Reader.SizeInScans();

			 if (m_Reader.DataFormatInfo.RecordName != null &&
				 m_Reader.DataFormatInfo.RecordName != "")
			 {
				 m_DataGraph.Title.Text = m_Reader.DataFormatInfo.RecordName;
			 }
			 return true;
		 }

		 public void Close()
		 {
			 if (!m_Reader.Opened) return;

			 // The play thread draws through Control.Invoke, so messages are pumped while it ends.
			 StopPlay();
			 while (m_Thread != null && m_Thread.IsAlive)
			 {
				 Application.DoEvents();
				 Thread.Sleep(10);
			 }
			 m_Reader.Close();

			 // The toolbar is dropped, and a later Open creates a new one.
			 m_NavToolbar = null;
		 }

		#region Public moving operations
		 public void Home()
		 {
			 GotoDateTime(m_Reader.Clock.StartDateTime);
		 }

		 public void End()
		 {
			 // Targets the time of the last scan; GotoDateTime clamps it to the recording.
			 DateTime endDateTime = m_Reader.Clock.ScanToDateTime(m_Reader.SizeInScans());
			 GotoDateTime(endDateTime);
		 }
		 
		 public void Left()
		 {
			 // Steps back a tenth of the visible width, e.g. 100 scans for a 1000-scan view;
			 // PageLeft steps a whole view.
			 long timeLineExamScan = m_Reader.Buffer.TimeLineExamScan - m_Reader.Buffer.DataBufferView.SizeInScans / 10;
			 DateTime dt = m_Reader.Clock.ScanToDateTime(timeLineExamScan);
			 GotoDateTime(dt);
		 }

		 public void PageLeft()
		 {
			 long timeLineExamScan = m_Reader.Buffer.TimeLineExamScan - m_Reader.Buffer.DataBufferView.SizeInScans;
			 DateTime dt = m_Reader.Clock.ScanToDateTime(timeLineExamScan);
			 GotoDateTime(dt);
		 }

		 public void Right()
		 {
			 long timeLineExamScan = m_Reader.Buffer.TimeLineExamScan + m_Reader.Buffer.DataBufferView.SizeInScans / 10;
			 DateTime dt = m_Reader.Clock.ScanToDateTime(timeLineExamScan);
			 GotoDateTime(dt);
		 }

		 /// <summary>
		 /// Returns true once the end of the recording is reached, which makes PlayOneTime stop
		 /// playing.
		 /// </summary>
		 public bool PageRight()
		 {
			 long timeLineExamScan = m_Reader.Buffer.TimeLineExamScan + m_Reader.Buffer.DataBufferView.SizeInScans;
			 DateTime dt = m_Reader.Clock.ScanToDateTime(timeLineExamScan);
			 return GotoDateTime(dt);
		 }

		 public bool GotoDateTime(DateTime dateTime)
		 {
			 //if no file or playing then skip
			 if (m_NavigationBlocked || m_Reader.Buffer == null)
				return false;

			 // The view is centred first, so the current position read next is taken after that
			 // move.
			 m_Reader.Buffer.DataBufferView.MoveCenter();

			 long timeLineExamScanCurrent = m_Reader.Buffer.TimeLineExamScan;
			 long timeLineExamScanToGo = m_Reader.Clock.DateTimeToScan(dateTime);
			 // A time outside the recording goes to its nearest end; one past the end has ended.
			 bool ended = timeLineExamScanToGo > m_Reader.SizeInScans();
			 timeLineExamScanToGo = Math.Max(0, Math.Min(m_Reader.SizeInScans(), timeLineExamScanToGo));

			 if (timeLineExamScanToGo > timeLineExamScanCurrent)	//moving right
			 {
				 // A forward move reads only the difference onto the end of the buffer. When the
				 // jump is longer than the buffer, the reader first skips the surplus and then
				 // reads one full buffer, e.g. with a 2500-scan buffer and a 4000-scan jump it
				 // goes to CurrentScan + 1500 and reads 2500.
				 long sizeInScans = timeLineExamScanToGo - timeLineExamScanCurrent;

				 long scansBeyondBuffer = (sizeInScans - m_Reader.Buffer.SizeInScans);
				 if (scansBeyondBuffer > 0)								// destination is too far for one read operartion 
				 {										// we need to read file in two times
					 if (!m_Reader.Goto(m_Reader.Clock.CurrentScan + scansBeyondBuffer)) 
						return false;

					 sizeInScans = m_Reader.Buffer.SizeInScans;

				 }

				 ended |= ReadAndDraw(sizeInScans);
			 }
			 else if (timeLineExamScanToGo < timeLineExamScanCurrent)	//moving left
			 {
				 // The target becomes the reader position from which a buffer read ends there. A
				 // negative value means the target lies in the first buffer's span, so the read
				 // starts at 0 and is shortened by that amount, e.g. -400 with a 2500-scan buffer
				 // reads 2100.
				 long sizeInScans = (timeLineExamScanToGo - m_Reader.Buffer.TimeLineScan);

				 // The reader already stands where this read would leave it, so nothing is reread
				 // and false is returned.
				 if (sizeInScans + m_Reader.Buffer.SizeInScans == m_Reader.Clock.CurrentScan)
					return false;

				 long readSize = m_Reader.Buffer.SizeInScans;
				 if (sizeInScans < 0)
				 {
					 readSize = m_Reader.Buffer.SizeInScans + sizeInScans;
					 sizeInScans = 0;
				 }

				 if (!GotoReadAndDraw(
					 sizeInScans /*Position*/,
					 readSize) /*Read size*/)
						return false;
			 }

			 // Linked components follow only when the sync flag that matches the current play
			 // state is set.
			 if ((m_DataGraph.SyncedWithLinked && m_PlayingState != DataProcessingState.Running) ||
				 (m_DataGraph.SyncedWithLinkedWhilePlaying && m_PlayingState == DataProcessingState.Running)
				)
			 {
				 SyncLinkedComponents();
			 }

			 if (GotoDateTimeCallback != null)
				 GotoDateTimeCallback(dateTime);

			 // True means the target lay past the end or the forward read reached it.
			 return ended;
		 }

		 public void SyncLinkedComponents()
		 {
			 if (m_Reader.Buffer == null) return;

			 DateTime dt = m_Reader.Buffer.TimeLineDateTime;
			 // Blocks this navigator while the linked ones move, so any sync from them back into
			 // it returns at once.
			 m_NavigationBlocked = true;
			 foreach (ExamComponent comp in ExamComponent.LinkedComponents)
			 {
				 if (comp.Navigator.Reader.Opened)
					 comp.Navigator.GotoDateTime(dt); 
			 }
			 m_NavigationBlocked = false;
		 }

		 
		 #endregion

		 #region Play procedures

		 /// <summary>
		 /// Play, Pause and Stop change the state and then the toolbar, so they need the toolbar
		 /// that Open creates.
		 /// </summary>
		 public void Play()
		 {
			 StartPlay();
			 NavToolbar.SetPlayState();
		 }

		 public void Pause()
		 {
			 PausePlay();
			 NavToolbar.SetPauseState();
		 }

		 public void Stop()
		 {
			 StopPlay();
			 NavToolbar.SetResetState();
		 }
	
		 private bool StartPlay()
		 {
			 m_PlayingState = DataProcessingState.Running;
			 // A play thread that is still running goes on; a second one would step twice as fast.
			 if (m_Thread != null && m_Thread.IsAlive)
				 return true;
			 m_Thread = new Thread(new ThreadStart(ThreadProc));
			 m_Thread.Start();

			 return true;
		 }

		 private void PausePlay()
		 {
			 // Sets Paused, then waits as long as the play thread is in the Running thread state.
			 if (m_Thread == null) return;

			 m_PlayingState = DataProcessingState.Paused;
			 while (m_Thread.ThreadState == ThreadState.Running)
			 {
				 System.Threading.Thread.Sleep(10);
			 }
		 }

		 private void StopPlay()
		 {
			 // Only changes the state; the play thread sees it after its current sleep and exits,
			 // and Close waits for that.
			 m_PlayingState = DataProcessingState.Reset;
		 }

		 /// <summary>
		 /// Runs on a worker thread that paces the play: each step (PageRight, which reads, draws
		 /// and moves the toolbar) runs on the graph's UI thread, one at a time with navigation.
		 /// The loop ends when the state leaves Running.
		 /// </summary>
		 private void ThreadProc()
		 {
			 do
			 {
				 m_DataGraph.Invoke(new MethodInvoker(PlayOneTime));
				 System.Threading.Thread.Sleep(m_PlayDelayMilliseconds);

			 } while (m_PlayingState == DataProcessingState.Running);
		 }

		 private void PlayOneTime()
		 {
			 // At the end, play is paused and the toolbar reset. Linked components sync here only
			 // if SyncedWithLinked is on, because during play GotoDateTime syncs them only when
			 // the while-playing flag is set.
			 if (PageRight())
			 {
				m_PlayingState = DataProcessingState.Paused;
				m_NavToolbar.SetResetState();

				if (m_DataGraph.SyncedWithLinked) SyncLinkedComponents();
			 }
		 }	
		 #endregion

		 #region Read-Draw routines

		 private bool GotoReadAndDraw(long scanToGo, long scansToRead)
		 {
			 // Seeks only when the reader is elsewhere. A read shorter than the buffer resets the
			 // buffer's channels first, because it will not overwrite every scan.
			 if (m_Reader.Clock.CurrentScan != scanToGo)
			 {
				 if (!m_Reader.Goto(scanToGo)) 
					 return false;
			 }

			 if (scansToRead < m_Reader.Buffer.SizeInScans)
			 {
				 m_Reader.Buffer.Reset();
			 }
				 
			 m_Reader.ReadToBuffer((uint)scansToRead);

			 m_Reader.Buffer.DataBufferView.DataGraphHelper.DataGraphT.InvokeDrawData();
			 m_NavToolbar.PositionTrackBar.Value = m_Reader.Buffer.TimeLineExamScan;

			 return true;
		 }

		 private bool ReadAndDraw(long scansToRead)
		 {
			 bool ended = false;

			 // Caps the read at the scans left in the file plus the buffer space past the end
			 // timeline scan, and reaching the cap reports the end. For example, 300 scans left, a
			 // 2500-scan buffer and an end timeline at 2000 allow at most 800. A read of zero
			 // returns without drawing.
			 long scansToEnd = m_Reader.SizeInScans() - m_Reader.Clock.CurrentScan;
			 long maxScansToRead = scansToEnd + m_Reader.Buffer.SizeInScans - m_Reader.Buffer.EndTimeLineScan;

			 if (scansToRead > maxScansToRead) 
			 {
                 scansToRead = maxScansToRead;
				 ended = true;
			 }

			 if (scansToRead == 0) return ended;

			 m_Reader.ReadToBuffer((uint)scansToRead);

			 m_DataGraph.InvokeDrawData();
			 m_NavToolbar.PositionTrackBar.Value = m_Reader.Buffer.TimeLineExamScan;
			 return ended;
		 }

		 private bool MoveLeftAndDraw(long scansToMoveLeft)
		 {
			 // Moves the reader back so that a full-buffer read ends scansToMoveLeft before the
			 // current scan, e.g. current 10000, move 1000 and buffer 2500 go to 6500. Near the
			 // start it goes to 0 and shortens the read by the overshoot. The read is kept at
			 // least as long as the part of the view from its begin timeline scan, and the buffer
			 // is reset.
			 long scansToRead = m_Reader.Buffer.SizeInScans;
			 long scanToGo;

			 if (scansToMoveLeft + scansToRead <= m_Reader.Clock.CurrentScan)
			 {
				 scanToGo = m_Reader.Clock.CurrentScan - (scansToMoveLeft + scansToRead);
			 }
			 else
			 {
				 long scansStartOffset = m_Reader.Clock.CurrentScan  - (scansToMoveLeft + scansToRead);
				 scanToGo = 0;
				 scansToRead += scansStartOffset;
				 if (scansToRead < m_Reader.Buffer.DataBufferView.SizeInScans - m_Reader.Buffer.DataBufferView.BeginTimeLineScan)
					 scansToRead = m_Reader.Buffer.DataBufferView.SizeInScans - m_Reader.Buffer.DataBufferView.BeginTimeLineScan;

				 m_Reader.Buffer.Reset();
			 }

			 if (!m_Reader.Goto(scanToGo))
				 return false;

			 this.m_Reader.ReadToBuffer((uint)scansToRead);

			 m_Reader.Buffer.DataBufferView.DataGraphHelper.DataGraphT.InvokeDrawData();
			 m_NavToolbar.PositionTrackBar.Value = m_Reader.Buffer.TimeLineExamScan;

			 return true;
		 }
		 #endregion

		 #region Delegates
		 /// <summary>
		 /// Called with the requested time at the end of every GotoDateTime that was not blocked or
		 /// stopped early.
		 /// </summary>
		 public GotoDateTimeDelegate GotoDateTimeCallback;
		 #endregion
	 }
}
