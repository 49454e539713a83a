using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace FenreLin.BData
{
	/// <summary>
	/// The analysis half of an <see cref="ExamComponent"/>, beside its <see cref="Navigator"/>.
	/// It joins the nodes into a chain: a DataReaderPump pulling from its own DataReader on the
	/// navigator's file -> Filter -> DataRecord, whose view is shown in its DataGraphT.
	/// The default Filter passes the data through; a derived analyzer replaces it.
	/// </summary>
	public class Analyzer
	{
		public enum States { Unknown }
		public enum AState { reset, analysis }

		#region Members
		private ExamComponent		m_ExamComponent;
		private DataReader			m_AnalReader;
		private DataReaderPump		m_AnalReaderPump;
		private INode				m_Filter;
		private DataRecord			m_AnalRecord;
		private DataGraphT			m_DataGraph;
		private AnalToolbar			m_AnalToolbar;
		private AState				m_State = AState.reset;
		private bool				m_ThreadStarted;
		#endregion

		public Analyzer(ExamComponent examComponent)
		{
			m_ExamComponent = examComponent;
			string name = examComponent.Settings.Name;
			double buffLenSec = examComponent.Settings.BuffLenSec;

			m_AnalReader = new DataReader(name, buffLenSec);
			m_AnalReaderPump = new DataReaderPump(name);
			m_Filter = new DataReaderPump(name);
			m_AnalRecord = new DataRecord(name, buffLenSec);

			m_DataGraph = new DataGraphT(examComponent);
			m_DataGraph.Title.Text = name;
			m_DataGraph.ColorSchema = new DataGraphColorSchema(new Color[]
				{Color.Black, Color.Red, Color.Green, Color.Blue});

			m_AnalToolbar = new AnalToolbar();
			m_AnalToolbar.Analyzer = this;
			m_DataGraph.Toolbar = m_AnalToolbar;
		}

		#region Public accessors
		public string Name
		{
			set
			{
				m_AnalReader.Name = value;
				m_AnalReaderPump.Name = value;
				m_Filter.Name = value;
				m_AnalRecord.Name = value;
			}
		}

		public ExamComponent ExamComponent
		{
			get { return m_ExamComponent; }
			set { m_ExamComponent = value; }
		}

		public DataGraphT DataGraph
		{
			get { return m_DataGraph; }
		}

		public AnalToolbar AnalToolbar
		{
			get { return m_AnalToolbar; }
		}

		public DataReaderPump AnalReaderPump
		{
			get { return m_AnalReaderPump; }
		}

		/// <summary>
		/// The node between the reader pump and the record; a derived analyzer sets its own.
		/// </summary>
		public INode Filter
		{
			get { return m_Filter; }
			set { m_Filter = value; }
		}

		public DataRecord AnalRecord
		{
			get { return m_AnalRecord; }
		}

		public DataBufferView View
		{
			get { return m_AnalRecord.BufferView; }
		}

		public AState State
		{
			get { return m_State; }
		}

		public SortedList<string, EventType> UserEventTypes
		{
			set { m_AnalRecord.Events.UserEventTypes = value; }
		}
		#endregion

		/// <summary>
		/// Opens the navigator's file for the analysis and joins the chain; returns false when the
		/// navigator has no file open.
		/// </summary>
		public bool SetupDataGraph(DataGraphSettings graphSettings, bool drawGraph)
		{
			string filePath = m_ExamComponent.Navigator.Reader.FilePath;
			if (filePath == null || !m_AnalReader.Open(filePath))
				return false;

			m_AnalReaderPump.DataSource = m_AnalReader;
			m_AnalReaderPump.DataSupplier = m_AnalReader;
			m_AnalReaderPump.SetupFromReader();
			m_AnalReaderPump.AddNode(m_Filter);
			m_Filter.DataSource = m_AnalReaderPump;
			// The default pass-through filter takes the pump's clock; the record copies it below.
			if (m_Filter is DataReaderPump)
				((DataReaderPump)m_Filter).SetupFromReader();
			m_Filter.AddNode(m_AnalRecord);
			m_AnalRecord.DataSource = (IDataSource)m_Filter;
			m_AnalRecord.SetupFromDataSource();

			m_DataGraph.SuspendDrawing();
			m_DataGraph.DataBufferView = m_AnalRecord.BufferView;
			m_DataGraph.ApplySettings(graphSettings, false);
			m_DataGraph.SetZoom(graphSettings.DefaultZoom);
			m_DataGraph.EventsListControl.Clear();
			m_DataGraph.EventsListControl.LinkDataGraph(m_DataGraph);
			m_DataGraph.ResumeDrawing();
			if (drawGraph)
				m_DataGraph.RefreshDataGraph();
			return true;
		}

		/// <summary>
		/// Adds a node fed by this analyzer's filter.
		/// </summary>
		public void AddNode(INode node)
		{
			node.DataSource = (IDataSource)m_Filter;
			m_Filter.AddNode(node);
		}

		/// <summary>
		/// Brings this analyzer's filter to the processing state of the given node.
		/// </summary>
		public void SetFilterState(INode node)
		{
			DateTime dateTime = node.Clock.ExamDateTime;
			if (node.ProcessingState == DataProcessingState.Reset)
			{
				m_Filter.ResetProcessing(dateTime);
				return;
			}
			m_Filter.StartProcessing(dateTime);
			if (node.ProcessingState == DataProcessingState.Paused)
				m_Filter.PauseProcessing(dateTime);
		}

		#region Analysis control
		public void StartAnalysis(DateTime dateTime)
		{
			if (!m_AnalReader.Opened)
				return;
			m_AnalReader.Goto(dateTime);
			m_AnalReaderPump.StartProcessing(dateTime);
			m_ThreadStarted |= m_AnalReaderPump.StartThread();
			m_State = AState.analysis;
		}

		public void PauseAnalysis()
		{
			m_AnalReaderPump.PauseThread();
			m_AnalReaderPump.PauseProcessing(m_AnalReaderPump.Clock.ExamDateTime);
		}

		public void ResumeAnalysis()
		{
			m_AnalReaderPump.ResumeProcessing(m_AnalReaderPump.Clock.ExamDateTime);
			m_AnalReaderPump.ResumeThread();
		}

		public void ResetAnalysis()
		{
			m_AnalReaderPump.ResetThread();
			m_AnalReaderPump.ResetProcessing(m_AnalReaderPump.Clock.ExamDateTime);
			m_AnalRecord.Buffer.Reset();
			m_DataGraph.RefreshDataGraph();
			m_State = AState.reset;
		}

		/// <summary>
		/// Stops the pump thread and closes the reader. The pump draws through Control.Invoke, so
		/// the messages are pumped while it winds down.
		/// </summary>
		public void Close()
		{
			if (m_ThreadStarted)
			{
				m_AnalReaderPump.RunningState = DataProcessingState.Stopping;
				while (m_AnalReaderPump.RunningState != DataProcessingState.Stoped)
				{
					Application.DoEvents();
					Thread.Sleep(10);
				}
				m_AnalReaderPump.KillThread();
				m_ThreadStarted = false;
			}
			if (m_AnalReader.Opened)
				m_AnalReader.Close();
			m_State = AState.reset;
		}
		#endregion
	}
}
