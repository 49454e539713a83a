/*
 * Base for nodes that record incoming data. Derived writers supply opening, closing and the
 * writing of data and events, while this class decides when to write. Each feed call advances the
 * position through AdjustPosition but writes only while IsWriting is on, so a paused recording
 * keeps time. StopWriting marks where a gap begins, and StartWriting turns that gap into a clock
 * time break and a matching event. Changes to the node's events are written out through
 * WriteEvents.
 */
using System;
using System.IO;
using System.Collections.Generic;


namespace FenreLin.BData
{
	public abstract class DataWriterBase : NodeImpl
	{
		#region Members
		/// <summary>
		/// MinValue means no gap is pending.
		/// </summary>
		protected DateTime m_gapStartDateTime = DateTime.MinValue;
		protected Exception m_Exception;
		protected bool m_isWriting;

		#endregion

		#region Public accessors
		public int NumberOfChannels
		{
			// Read from the upstream source's channel infos, so a source must be connected.
			get { return m_DataSource.ChannelInfos.Length; }
		}

		public Exception Exception
		{
			get { return m_Exception;  }
		}

		public bool IsWriting
		{
			get { return m_isWriting; }
		}
		#endregion

		public DataWriterBase(String name)
			:
			base(name)
		{
			Events.OnEventsChanged += new EventsChangedHandler(Events_OnEventsChanged);
		}

		public abstract bool Opened { get; }
		public abstract bool Open(string examPath, string filesRootName, FileMode fileMode);
		public abstract void Close();
		public abstract void WriteData(object[] data, uint numberOfScans);
		public abstract void WriteData(double[] data, uint numberOfScans);
		public abstract void WriteData(float[] data, uint numberOfScans);
		public abstract void WriteEvent(DataEvent e);
		public abstract void WriteEvents(List<DataEvent> eventsList);
		public abstract void UpdateFormatInfo();

		public virtual void SetupFromDataSource()
		{
			// Copies the master rate from the upstream clock; overrides may set up more.
			m_Clock.MasterSampleRate = m_DataSource.Clock.MasterSampleRate;
		}

		public void StartWriting()
		{
			m_isWriting = true;
			// With no gap pending, only the flag changes.
			if (m_gapStartDateTime == DateTime.MinValue) return;
			//add break
			double totalSecondsInBreak = (Clock.ExamDateTime - m_gapStartDateTime).TotalSeconds;
			// The break length is the clock time since the gap began, so stopping 30 s before this
			// call gives a 30-second break at the current exam time.
			TimeBreak timeBreak = new TimeBreak(Clock, Clock.ExamDateTime, totalSecondsInBreak);
			Clock.AddTimeBreak(timeBreak);
			// The break now covers the scans that came in while not writing, so the scan count goes
			// back to the scans written; otherwise the paused time would be counted twice.
			Clock.CurrentScan = Clock.DateTimeToScan(timeBreak.DateTime);

			//add event
			AddEvent(timeBreak.CreateEvent());

			// Cleared so that a second StartWriting without a stop adds no break.
			m_gapStartDateTime = DateTime.MinValue;
		}

		public void StopWriting()
		{
			m_isWriting = false;
			m_gapStartDateTime = Clock.ExamDateTime;
		}

		public override bool FeedData(object[] oneDataEpoch, uint numberOfScans)
		{
			// Returns false only when the writer is not open; otherwise the position advances by
			// numberOfScans whether or not data was written.
			if (!Opened) return false;

			if (m_isWriting)
			{
                WriteData(oneDataEpoch, numberOfScans);
			}
			
			AdjustPosition(numberOfScans);
			return true;
		}

		public override bool FeedData(double[] oneDataEpoch, uint numberOfScans)
		{
			if (!Opened) return false;
			if (m_isWriting)
			{
				WriteData(oneDataEpoch, numberOfScans);
			}
			AdjustPosition(numberOfScans);
			return true;
		}

		public override bool FeedData(float[] oneDataEpoch, uint numberOfScans)
		{
			if (!Opened) return false;
			if (m_isWriting)
			{
				WriteData(oneDataEpoch, numberOfScans);
			}
			AdjustPosition(numberOfScans);
			return true;
		}

		public override void AddEvent(DataEvent ev)
		{
			// Ignored while closed; otherwise the event is stored in the list and then written.
			if (!Opened) return;
			Events.AddEvent(ev);
			WriteEvent(ev);
		}

		public override bool AddEvents(List<DataEvent> events)
		{
			// After the base accepts the events, the whole event list is written, not only the new
			// ones.
			if (!base.AddEvents(events)) return false;
			WriteEvents(Events.EventList);
			return true;
		}

		public override void StartProcessing(DateTime dateTime)
		{
			if (!Opened) return;
			base.StartProcessing(dateTime);
			// If processing starts while not writing, a gap begins now; the format info is updated
			// either way.
			if (!m_isWriting)
			{
				m_gapStartDateTime = this.Clock.ExamDateTime;
			}
				UpdateFormatInfo();
		}

		public override void PauseProcessing(DateTime dateTime)
		{
			if (!Opened) return;
			base.PauseProcessing(dateTime);
		}

		public override void ResetProcessing(DateTime dateTime)
		{
			if (!Opened) return;
			base.ResetProcessing(dateTime);
			// A reset also closes the writer.
			this.Close();
		}

		void Events_OnEventsChanged(List<DataEvent> eventsList)
		{
			// Hooked to the node's events in the constructor.
			WriteEvents(eventsList);
		}
	}
}
