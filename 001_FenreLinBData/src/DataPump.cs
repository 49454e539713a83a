/*
 * Runs a worker thread that pulls data epochs from an IDataSupplier and passes them to downstream
 * nodes. RunningState, guarded by a lock, is the only link between the controlling thread and the
 * worker. Start, pause, resume, reset and kill only change that state. The loop polls it, sleeping
 * 100 ms while it is not Running and 10 ms between reads, and leaves on Stopping. Each read
 * forwards data and time breaks, reports the supplier's position to OnGetNextData, and passes on
 * source events in the clock's range that are new by content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace FenreLin.BData
{
	public class DataPump : DataProcessor
	{
		private readonly object stateLock = new object();

		private DataProcessingState m_RunningState;
		protected IDataSupplier m_iDataSupplier;
		private Thread m_Thread;

		public event GetNextDataHandler OnGetNextData;

		/// <summary>
		/// Gets and sets the RunningState property
		/// </summary>
		public DataProcessingState RunningState
		{
			get
			{
				lock (stateLock)
				{
					return m_RunningState;
				}
			}
			set
			{
				lock (stateLock)
				{
					m_RunningState = value;
				}
			}
		}

		public IDataSupplier DataSupplier
		{
			get
			{
				return m_iDataSupplier;
			}
			set
			{
				m_iDataSupplier = value;
			}
		}

		public DataPump(string name)
			: base(name)
		{
		}


		/// <summary>
		/// Returns false and starts nothing when no data source is set. Only the first call, or the
		/// first after KillThread, creates the thread; later calls only set the state back to Running.
		/// </summary>
		public bool StartThread()
		{
			if (m_DataSource == null) return false;

			RunningState = DataProcessingState.Running;
			if (m_Thread == null)
			{
				m_Thread = new Thread(new ThreadStart(ThreadProc));
				m_Thread.Start();
			}

			return true;
		}


		public void PauseThread()
		{
			if (m_Thread != null)
				RunningState = DataProcessingState.Paused;
		}


		public void ResumeThread()
		{
			if (m_Thread != null)
				RunningState = DataProcessingState.Running;
		}


		/// <summary>
		/// Does one read on the calling thread, whether or not the worker exists. Unlike
		/// StartThread, it does not check that a data source is set.
		/// </summary>
		public void Step()
		{
			GetDataFromDataSupplier();
		}

		/// <summary>
		/// The loop treats any state other than Running as idle, so Reset halts reading the same
		/// way Paused does.
		/// </summary>
		public void ResetThread()
		{
			RunningState = DataProcessingState.Reset;
		}

		public void KillThread()
		{
			RunningState = DataProcessingState.Stopping;
			if (m_Thread != null)
			{
				// Blocks until the loop sees Stopping. That can take up to a 100 ms sleep plus any
				// read in progress.
				m_Thread.Join();
				// The worker has ended, so the next StartThread creates a new one.
				m_Thread = null;
			}
		}

		public override bool ProcessData(Object[] oneDataEpoch, uint numberOfScans)
		{
			FeedDataToNodes(oneDataEpoch, numberOfScans);
			AdjustPosition(numberOfScans);
			return true;
		}


		public override bool ProcessData(double[] oneDataEpoch, uint numberOfScans)
		{
			FeedDataToNodes(oneDataEpoch, numberOfScans);
			AdjustPosition(numberOfScans);
			return true;
		}


		public override bool ProcessData(float[] oneDataEpoch, uint numberOfScans)
		{
			FeedDataToNodes(oneDataEpoch, numberOfScans);
			AdjustPosition(numberOfScans);
			return true;
		}

		private void ThreadProc()
		{
			try
			{
				while (RunningState != DataProcessingState.Stopping)
				{
					if (RunningState != DataProcessingState.Running)
					{
						Thread.Sleep(100);
						continue;
					}

					GetDataFromDataSupplier();

					Thread.Sleep(10);
				}
			}
			finally
			{
				// Runs even if a read throws: the exception ends the thread, but m_Thread is still
				// set, so StartThread creates no new thread until KillThread clears it.
				RunningState = DataProcessingState.Stoped;
			}
		}

		private void GetDataFromDataSupplier()
		{
			ArrayList oTimeBreaksList;

			Object[] data = m_iDataSupplier.GetNextData(out oTimeBreaksList);

			if (oTimeBreaksList != null)
				AddTimeBreaks(oTimeBreaksList);

			if (data != null)
			{
				ProcessData(data, m_DataSource.ScansPerEpoch);
			}
			
			if (OnGetNextData != null)
			{
				long position;
				long bufferSize;
				
				m_iDataSupplier.GetPositionAndSize(out position, out bufferSize);

				OnGetNextData(position, bufferSize);
			}

			List<DataEvent> eventList = m_DataSource.Events.EventListInRange(Clock.StartDateTime, Clock.ExamDateTime);

			if (eventList != null)
			{
				eventList = FilterTimeBreaksEvents(eventList);
				List<DataEvent> newEvents = Events.AddEventRangeIfUniqueByContent(eventList);

				if (newEvents != null)
					AddEventsToConsumers(newEvents);
			}

		
		}

		/// <summary>
		/// Drops TimeBreak events at or before the clock start. A TimeBreak with no text gets text
		/// written onto the event, e.g. "TimeBreak 5 sec before " plus its formatted time when body
		/// is 5. Returns null instead of an empty list.
		/// </summary>
		private List<DataEvent> FilterTimeBreaksEvents(List<DataEvent> eventList)
		{
			List<DataEvent> filteredList = new List<DataEvent>();

			foreach (DataEvent oneEvent in eventList)
			{
				if (oneEvent.type == "TimeBreak")
				{
					if (oneEvent.DateTime <= Clock.StartDateTime) continue;

					if (oneEvent.text == null || oneEvent.text == "")
					{
						oneEvent.text = "TimeBreak ";
						oneEvent.text = oneEvent.text + oneEvent.body + " sec";
						oneEvent.text = oneEvent.text + " before " + oneEvent.DateTime.ToString(TimeBreak.TimeBreakTimeFormatString);
					}
				}

				filteredList.Add(oneEvent);
			}
			
			if (filteredList.Count == 0)
				return null;

			return filteredList;
		}
	}
}
