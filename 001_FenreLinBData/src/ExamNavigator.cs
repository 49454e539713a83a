namespace FenreLin.BData
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Navigates through the data of an exam.
	/// </summary>
	public class ExamNavigator
	{
		private DataReader m_Reader;
		private ExamComponent m_ExamComponent;

		private NavToolbar m_NavToolbar;
		private AnalToolbar m_AnalToolbar;

		private DataProcessingState m_PlayingState = DataProcessingState.Reset;
		private System.Threading.Thread m_Thread = null;

		/// <summary>
		/// True, if analysis state is on, False otherwise.
		/// </summary>
		private bool m_AnalysisState = false;

		/// <summary>
		/// True, if analysis state is on, False otherwise.
		/// </summary>
		public bool AnalysisState 
		{
			get { return m_AnalysisState; }
			set { m_AnalysisState = value; }
		}

		/// <summary>
		/// The exam component, which the navigator belongs to.
		/// </summary>
		public ExamComponent ExamComponent
		{
			get { return m_ExamComponent; }
		}

		/// <summary>
		/// Data reader, responsible for reading exam data.
		/// </summary>
		public DataReader Reader 
		{
			get
			{		
				return m_Reader;
			}
			set
			{
				m_Reader = value;

				// Setting the reader recreates both toolbars, replacing any set through the
				// NavToolbar or AnalToolbar properties.
				m_NavToolbar = new NavToolbar();
				m_NavToolbar.Size = new Size(100, 40);
				m_NavToolbar.ExamNavigator = this;

				m_AnalToolbar = new AnalToolbar();
				m_AnalToolbar.Size = new Size(72, 15);
				m_AnalToolbar.ExamNavigator = this;
			}
		}

		/// <summary>
		/// Navigation toolbar of the exam component.
		/// </summary>
		public NavToolbar NavToolbar 
		{
			set { m_NavToolbar = value; }
			get { return m_NavToolbar; }
		}

		/// <summary>
		/// Analysis toolbar of the exam component.
		/// </summary>
		public AnalToolbar AnalToolbar
		{
			set {m_AnalToolbar = value; }
			get {return m_AnalToolbar; }
		}

		/// <summary>
		/// Retrieves the current playing state.
		/// </summary>
		public DataProcessingState PlayingState
		{
			get {
				return m_PlayingState;
			}
		}

		/// <summary>
		/// Default navigator constructor.
		/// </summary>
		/// <param name="examComponent">Exam component, which this navigator belongs to.</param>
		/// <param name="name">Navigator name.</param>
		public ExamNavigator(ExamComponent examComponent, string name)
		{
			m_ExamComponent = examComponent;
		}

		/// <summary>
		/// Go to exam begin.
		/// </summary>
		public void Home()
		{	
			// Reads from the start enough scans to fill the buffer up to its begin time line scan.
			long sizeLeft = m_Reader.Buffer.SizeInScans - m_Reader.Buffer.BeginTimeLineScan;
			GotoAndRead(0, (ulong)sizeLeft);
		}

		/// <summary>
		/// Go to exam end.
		/// </summary>
		public void End()
		{			
			// When the view cannot fit before the exam end, nothing happens.
			long sizeLeft = m_Reader.SizeInScans() - m_Reader.Buffer.EndTimeLineScan;
			if(sizeLeft<0)
				return;
			GotoAndRead((ulong)sizeLeft, (ulong)m_Reader.Buffer.DataBufferView.SizeInScans);
		}

		/// <summary>
		/// Move left.
		/// </summary>
		public void Left()
		{
			MoveLeftAndDraw(m_Reader.Buffer.DataBufferView.SizeInScans / 10);
		}

		/// <summary>
		/// Page left.
		/// </summary>
		public void PageLeft()
		{
			MoveLeftAndDraw(m_Reader.Buffer.DataBufferView.SizeInScans);
		}

		/// <summary>
		/// Move right.
		/// </summary>
		public void Right()
		{			
			// A step is a tenth of the view width, while a page is a whole view.
			ReadAndDraw((ulong)m_Reader.Buffer.DataBufferView.SizeInScans / 10);
		}

		/// <summary>
		/// Page right.
		/// </summary>
		public void PageRight()
		{
			ReadAndDraw((ulong)m_Reader.Buffer.DataBufferView.SizeInScans);
		}

		/// <summary>
		/// Go to particular scan.
		/// </summary>
		/// <param name="scan">The scan to go.</param>
		public void GotoScan(long scan)
		{			
			// The read starts early by the buffer scans before the time line, so the chosen scan
			// lands on the time line. For example, scan 2000, buffer 1000 and time line 300 give a
			// start of 1300.
			long gotoScan = scan - (m_Reader.Buffer.SizeInScans - m_Reader.Buffer.TimeLineScan);
			long readScansLength = m_Reader.Buffer.SizeInScans;
			// Near the exam start the read begins at 0 and is shortened by the same amount.
			if(gotoScan<0)
			{
				readScansLength+=gotoScan;
				gotoScan = 0;
			}
			GotoAndRead((ulong)gotoScan, (ulong)readScansLength);
		}

		/// <summary>
		/// Play.
		/// </summary>
		public void Play()
		{			
			StartPlay();
			this.NavToolbar.SetPlayState();
		}

		/// <summary>
		/// Pause.
		/// </summary>
		public void Pause()
		{			
			PausePlay();
			this.NavToolbar.SetPauseState();
		}

		/// <summary>
		/// Stop.
		/// </summary>
		public void Stop()
		{			
			StopPlay();
			this.NavToolbar.SetResetState();
		}

		/// <summary>
		/// Switch to navigation state.
		/// </summary>
		public void SwitchToNavigation()
		{            
			// Navigation resumes at the analysis clock's current scan.
			GotoAndRead(m_ExamComponent.AnalRecord.Clock.CurrentScan, (ulong)m_Reader.Buffer.SizeInScans);
			m_ExamComponent.SetNavigationView();
		}

		/// <summary>
		/// Switch to analysis state.
		/// </summary>
		public void SwitchToAnalysis()
		{			
			m_ExamComponent.SetAnalysisView();			

		}


		#region -------------------------------- Private Methods --------------------------------

		private bool StartPlay()
		{						
			m_PlayingState = DataProcessingState.Running;			
			// Playback is paced by its own thread, and each step reads and draws on the toolbar's
			// UI thread. A play thread that is still running goes on.
			if(m_Thread != null && m_Thread.IsAlive)
				return true;
			m_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProc));
			m_Thread.Start();
			return true;
		}
		
		private void PausePlay()
		{	
			if(m_Thread==null)
				return;
			m_PlayingState = DataProcessingState.Paused;
			while(m_Thread.ThreadState == System.Threading.ThreadState.Running)
			{
				System.Threading.Thread.Sleep(10);
			}
			return;
		}

		private void StopPlay()
		{			
			m_PlayingState = DataProcessingState.Reset;
		}

		private void ThreadProc()
		{						
			// The do-while always plays at least one step. Pause and Stop only change the state,
			// so the thread finishes after its current step; the step runs on the UI thread, so
			// navigation never reads beside it.
			do
			{
				m_NavToolbar.Invoke(new MethodInvoker(PlayOneTime));
				System.Threading.Thread.Sleep(10);
			}
			while(m_PlayingState == DataProcessingState.Running);

		}

		private void PlayOneTime()
		{
			uint scansToRead = (uint)m_Reader.Buffer.DataBufferView.SizeInScans;
					
			if(ReadAndDraw(scansToRead))
			{
				// On reaching the end, playback leaves the Running state, so the loop in
				// ThreadProc ends and the toolbar shows the reset state.
				m_PlayingState = DataProcessingState.Paused;
				m_NavToolbar.SetResetState();
			}
		}

		private bool ReadAndDraw(ulong scansToRead)
		{
			bool res = false;
			// With the clock at or past the exam size nothing is read, and the end counts as
			// reached.
			if((ulong)m_Reader.SizeInScans() <= m_Reader.Clock.CurrentScan)
				return true;

			// Scans still available: those past the reader clock in the exam, plus those already
			// in the buffer after the end of its time line.
			ulong sizeWithoutBuffer = (ulong)m_Reader.SizeInScans() - m_Reader.Clock.CurrentScan;
			ulong restScansToRead = sizeWithoutBuffer 
				+ (ulong)m_Reader.Buffer.SizeInScans - (ulong)m_Reader.Buffer.EndTimeLineScan;
			// A request beyond what remains is clamped, and true is returned to report that the
			// exam end has been reached.
			if(scansToRead>restScansToRead) 
			{
				scansToRead =  restScansToRead;			
				res = true;
			}

			m_Reader.ReadToBuffer((uint)scansToRead);
			m_Reader.Buffer.DataBufferView.DataGraph.InvokeDrawData();
			// The slider follows the exam scan under the time line after each read.
			NavToolbar.PositionTrackBar.Value = (long)m_Reader.Buffer.TimeLineExamScan;
			return res;
		}


		/// <summary>
		/// Moves some scan position left and prepares to draw.
		/// </summary>
		/// <param name="scansToMoveLeft">Number of scans to move left.</param>
		private void MoveLeftAndDraw(long scansToMoveLeft)
		{		
			long scansToRead = m_Reader.Buffer.SizeInScans;
			ulong offset = 0;

			// With enough scans before the clock, the read starts one buffer plus the move
			// earlier. For example, clock 5000, move 100 and buffer 1000 give offset 3900 and a
			// read of 1000.
			if((ulong)(scansToMoveLeft + scansToRead)<=m_Reader.Clock.CurrentScan)
			{
				offset = m_Reader.Clock.CurrentScan - (ulong)(scansToMoveLeft + scansToRead); 
			}
			else  
			{
				// Otherwise the read starts at 0 and is shortened by the shortfall. For example,
				// clock 600, move 100 and buffer 1000 give -500, so 500 scans are read.
				long scansStartOffset = ((long)m_Reader.Clock.CurrentScan)-(scansToMoveLeft + scansToRead); 
				offset = 0;
				scansToRead+=scansStartOffset;
				
				// The shortened read is never less than the view size minus the view's begin time
				// line scan.
				if(scansToRead < m_Reader.Buffer.DataBufferView.SizeInScans - m_Reader.Buffer.DataBufferView.BeginTimeLineScan) 
					scansToRead = m_Reader.Buffer.DataBufferView.SizeInScans - m_Reader.Buffer.DataBufferView.BeginTimeLineScan;
				m_Reader.Buffer.Reset();		
			}
			m_Reader.Goto(offset);			
			m_Reader.ReadToBuffer((uint)scansToRead);
			m_Reader.Buffer.DataBufferView.DataGraph.InvokeDrawData();			
			NavToolbar.PositionTrackBar.Value = (long)m_Reader.Buffer.TimeLineExamScan;
		}

		private void GotoAndRead(ulong scanToGo, ulong scansToRead)
		{			
			// Goto is skipped when the clock is already at the target.
			if(m_Reader.Clock.CurrentScan!=scanToGo)
			{
				m_Reader.Goto(scanToGo);
			}

			// A read shorter than the buffer resets the buffer first, while a full-size read does
			// not.
			if(scansToRead < (ulong)m_Reader.Buffer.SizeInScans )
				m_Reader.Buffer.Reset();
			m_Reader.ReadToBuffer((uint)scansToRead);
			m_Reader.Buffer.DataBufferView.DataGraph.InvokeDrawData();			
			NavToolbar.PositionTrackBar.Value = (long)m_Reader.Buffer.TimeLineExamScan;
		}
		#endregion
	}
}
