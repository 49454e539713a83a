/*
 * Pairs a DataClock with a DataEvents collection. The copy constructor and Clone both deep-copy
 * through each part's Clone, while the property setters replace a part by reference, so a part
 * that is set stays shared with the caller.
 */
using System;

namespace FenreLin.BData
{
	/// <summary>
    /// Encapsulation class: not a data source, just encapsulate a clock and a DataEvents object
	/// </summary>
    public class DataClockAndEvents : ICloneable
	{
		private DataClock m_clock = new DataClock();
		private DataEvents m_events = new DataEvents();

		public DataClockAndEvents()
		{
		}

		/// <summary>
		/// Throws NullReferenceException if clockAndEvents or either of its parts is null.
		/// </summary>
		public DataClockAndEvents(DataClockAndEvents clockAndEvents)
		{
			m_clock = (DataClock)clockAndEvents.Clock.Clone();
			m_events = (DataEvents)clockAndEvents.Events.Clone();
		}

		#region ICloneable Members
		public object Clone()
		{
			DataClockAndEvents clockAndEvents = new DataClockAndEvents();
		
			clockAndEvents.m_clock = (DataClock) this.m_clock.Clone();
			clockAndEvents.m_events = (DataEvents) this.m_events.Clone();

			return clockAndEvents;
		}
		#endregion

		#region Properties
		public DataClock Clock
		{
			get { return m_clock; }
			set { m_clock = value; }
		}

		public DataEvents Events
		{
			get {return m_events;}
			set {m_events = value;}
		}

		#endregion
	}
}
