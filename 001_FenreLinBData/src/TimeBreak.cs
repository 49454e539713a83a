using System;


namespace FenreLin.BData
{
	//
	// TimeBreake class
	//	class contains
	//		DateTime
	//		gap in seconds before DateTime
	//		Clock
	//

	public class TimeBreak
	{
		private DataClock m_Clock;
		private DateTime m_DateTime;
		private double m_GapSeconds;

		public static string TimeBreakTimeFormatString
		{
			get { return s_TimeBreakTimeFormatString; }
			set { s_TimeBreakTimeFormatString = value; }
		}
		/// <summary>
		/// Shared by all instances. Changing it affects the text of every event created later.
		/// </summary>
		private static string s_TimeBreakTimeFormatString = "HH:mm:ss.fff";

		public double GapSeconds
		{
			get { return m_GapSeconds; }
			set { m_GapSeconds = value; }
		}

		public DateTime DateTime
		{
			get { return m_DateTime; }
		}

		public TimeBreak(DataClock clock, DateTime dateTime, double gapSeconds)
		{
			m_Clock = clock;
			m_DateTime = dateTime;
			m_GapSeconds = gapSeconds;
		}

		public DataEvent CreateEvent()
		{
			// Builds an event of type "TimeBreak" at the time that follows the gap. The body holds
			// the gap in seconds as plain text, in the invariant culture.
			DataEvent e = new DataEvent(DateTime, "TimeBreak");
			e.body = m_GapSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
			e.text =
				"TimeBreak " +
				e.body + " sec" +
				" before " + DateTime.ToString(s_TimeBreakTimeFormatString);
			return e;
		}
	}
}
