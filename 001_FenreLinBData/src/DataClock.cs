/*
 * Converts between scan indices at a fixed master sample rate and wall-clock times for a recording
 * that may pause. Each TimeBreak in an insertion-ordered list marks the moment recording resumed
 * (its DateTime) and how long the pause lasted (GapSeconds), so scans count only recorded time
 * while "with breaks" times include the pauses. ScanToDateTime and DateTimeToScan walk the breaks
 * in list order, which assumes they were added in increasing time, and the elapsed-time,
 * GetDateTime and Exam* members build on them. CurrentScan is the position the Exam* properties
 * report.
 */
using System;
using System.Collections;

namespace FenreLin.BData
{
	/// <summary>
	/// class containes info about the exam start date/time, master sample rate ...
	/// </summary>
	public class DataClock:ICloneable
	{
		#region Variables
		private DateTime m_StartDateTime							= DateTime.MinValue;
		private double m_MasterSampleRate;
		private long m_CurrentScan;
		/// <summary>
		/// Breaks in the order added; the conversions below treat list order as time order.
		/// </summary>
		private ArrayList m_TimeBreaks							= null;	// list of TimeBreak objects

		#endregion

		#region Properties
		public DateTime StartDateTime		{ get { return this.m_StartDateTime; } set { this.m_StartDateTime = value; } }
		public double MasterSampleRate		{ get { return this.m_MasterSampleRate; } set { this.m_MasterSampleRate = value; } }
		public long CurrentScan				{ get { return this.m_CurrentScan; } set { this.m_CurrentScan = value; } }
		/// <summary>
		/// Each access copies the list into a new array, so the conversion loops copy it again on
		/// every step.
		/// </summary>
		public TimeBreak [] TimeBreaks		{ get { return (TimeBreak [])this.m_TimeBreaks.ToArray(typeof(TimeBreak)); } }
		public ArrayList TimeBreaksList	{ get { return this.m_TimeBreaks; } }
		public TimeBreak LastTimeBreak
		{
			get
			{ 
				// Null when there are no breaks; MergeTimeBreaks then compares against
				// StartDateTime instead.
				if(this.m_TimeBreaks.Count==0)
					return null;
				return (TimeBreak)this.m_TimeBreaks[this.m_TimeBreaks.Count-1]; 
			}
		}
		public double ExamElapsedSecondsWithBreaks { get { return this.GetElapsedSecondsWithBreaks(this.m_CurrentScan); } }
		public double ExamElapsedSecondsWithNoBreaks { get { return this.GetElapsedSecondsWithNoBreaks(this.m_CurrentScan); } }
		public DateTime ExamDateTime { get { return this.GetDateTime(this.m_CurrentScan); } }
		#endregion

		#region Methods
		public DataClock()
		{
			this.m_StartDateTime		= DateTime.MinValue;
			this.m_MasterSampleRate		= 0.0;
			this.m_CurrentScan			= 0;
			this.m_TimeBreaks			= new ArrayList();
		}
		
		public DataClock(DateTime startDateTime, double masterSampleRate)
		{
			this.m_StartDateTime		= startDateTime;
			this.m_MasterSampleRate		= masterSampleRate;
			this.m_CurrentScan			= 0;
			this.m_TimeBreaks			= new ArrayList();
		}

		/// <summary>
		/// Keeps StartDateTime and MasterSampleRate; only the position and the breaks are cleared.
		/// </summary>
		public void Reset()
		{
			this.m_CurrentScan			= 0;
			this.m_TimeBreaks.Clear();
		}

		public void AddTimeBreak(TimeBreak timeBreak)
		{
			this.m_TimeBreaks.Add(timeBreak);
		}

		public void AddTimeBreak(DateTime dateTime, double gapSeconds)
		{
			TimeBreak timeBreak		= new TimeBreak(this, dateTime, gapSeconds);
			this.m_TimeBreaks.Add(timeBreak);
		}

		public void AddTimeBreak(long scan, double elapsedTimeWithBreaks)
		{
			// The gap is the given elapsed time minus what the clock currently maps the scan to.
			// Example at 250 Hz with no breaks: scan 1000 maps to 4 s, and if 10 s have really
			// passed a break is added at start + 10 s with a 6 s gap.
			DateTime dt				= this.StartDateTime.AddSeconds(elapsedTimeWithBreaks);
			double gapSec			= elapsedTimeWithBreaks - GetElapsedSecondsWithBreaks(scan);
			TimeBreak timeBreak		= new TimeBreak(this, dt, gapSec);
			this.m_TimeBreaks.Add(timeBreak);
		}

		// timeBreaks - list of new time breaks
		// returns the time breaks that are later than the last one known to this data clock and were added to it
		public System.Collections.ArrayList MergeTimeBreaks(System.Collections.ArrayList timeBreaks)
		{
			System.Collections.ArrayList outList = new System.Collections.ArrayList();

			foreach(TimeBreak tb in timeBreaks)
			{
				// Each input break is compared with the newest break held, which includes ones
				// just added here. Only strictly later breaks are kept and returned, so duplicates
				// and out-of-order entries are dropped.
				DateTime dt = this.LastTimeBreak != null ? this.LastTimeBreak.DateTime : this.StartDateTime;
				if(tb.DateTime <= dt)
				{
					continue;
				}
				else
				{
					this.AddTimeBreak(tb);
					outList.Add(tb);
				}
			}

			return outList;
		}

		public bool IsItTimeBreak(long scan, double examTimeSecWithBreaks)
		{
			// Tolerance for a break: one scan, 0.004 s at 250 Hz.
			double sec					= 1.0 / this.MasterSampleRate;
			double scanSec				= this.GetElapsedSecondsWithBreaks(scan);
			// True only when the given time runs ahead of the clock's own time for the scan by
			// more than one scan period; an earlier time never counts as a break.
			return (examTimeSecWithBreaks - scanSec > sec);
		}

		public DateTime ScanToDateTime(long scan)
		{
			DateTime dt = this.StartDateTime;
			// With no rate, every scan maps to the start time, and the divisions below are never
			// reached.
			if(this.MasterSampleRate == 0.0)
				return dt;

			long scanElapsed = 0;
			for(int iTimeBreak=0; iTimeBreak<this.TimeBreaks.Length; iTimeBreak++)
			{
				TimeBreak tb = TimeBreaks[iTimeBreak];
				// The gap start is when recording stopped: a break at start + 30 s with a 10 s gap
				// stopped at start + 20 s.
				DateTime gapStart = tb.DateTime.AddSeconds(-tb.GapSeconds);
				TimeSpan ts = gapStart - dt;
				// Scans recorded in the segment before this gap. Example: start 10:00:00, 250 Hz,
				// break at 10:00:30 with a 10 s gap gives 5000 scans; scan 6000 passes it, dt
				// jumps to 10:00:30, and the result is 10:00:30 + 1000 / 250 s = 10:00:34.
				long sc = (long)Math.Round(ts.TotalSeconds * this.MasterSampleRate);
				// Strict compare: a scan equal to the segment's end count maps to the break's
				// resume time, not to the gap start.
				if(scanElapsed + sc > scan)
					break;
				dt = tb.DateTime;
				scanElapsed += sc;
			}

			return dt.AddSeconds((scan-scanElapsed) / this.MasterSampleRate);
		}

		public long DateTimeToScan(DateTime dateTime)
		{
			long scan = 0;
			DateTime dt = this.StartDateTime;
			for(int iTimeBreak=0; iTimeBreak<this.TimeBreaks.Length; iTimeBreak++)
			{
				TimeBreak tb	= TimeBreaks[iTimeBreak];
				DateTime tbDt	= tb.DateTime;
				DateTime gapStart	= tb.DateTime.AddSeconds(-tb.GapSeconds);
				if(dateTime < tbDt)
				{
					// A time inside a gap is clamped to the gap start, so with the break above
					// 10:00:25 gives scan 5000, the same as 10:00:30.
					if(dateTime > gapStart)
						dateTime = gapStart;
					break;
				}

				TimeSpan ts = gapStart - dt;
				scan		+= (long)Math.Round(ts.TotalSeconds * this.MasterSampleRate);
				dt			= tb.DateTime;
			}

			// Adds the time after the last passed break; 10:00:34 gives 5000 + 4 × 250 = 6000.
			scan			+= (long)Math.Round((dateTime-dt).TotalSeconds * this.MasterSampleRate);

			return scan;
		}

		public long ElapsedSecondsWithBreaksToScan(double examTimeSecWithBreaks)
		{
			// Double.MaxValue is a sentinel for "no end" and maps to Int64.MaxValue, as in
			// SecondsToScans.
			if(examTimeSecWithBreaks == Double.MaxValue)
				return Int64.MaxValue;

			DateTime dt = this.StartDateTime.AddSeconds(examTimeSecWithBreaks);
			return DateTimeToScan(dt);
		}

		public double GetElapsedSecondsWithNoBreaks(long scan)
		{
			return scan / this.MasterSampleRate;
		}

		public double GetElapsedSecondsWithNoBreaks()
		{
			return this.CurrentScan / this.MasterSampleRate;
		}

		public double GetElapsedSecondsWithBreaks(long scan)
		{
			return (this.ScanToDateTime(scan) - this.StartDateTime).TotalSeconds;
		}

		public double GetElapsedSecondsWithBreaks()
		{
			return GetElapsedSecondsWithBreaks(this.m_CurrentScan);
		}

		public long SecondsToScans(double sec)
		{
			// Unlike DateTimeToScan, this ignores breaks and truncates rather than rounds.
			if(sec == Double.MaxValue)
				return Int64.MaxValue;
			else
				return (Int64)(sec * this.m_MasterSampleRate);
		}

		public double ScansToSeconds(long scans)
		{
			return ScansToSeconds(scans, this.m_MasterSampleRate);
		}

		public double ScansToSeconds(long scans, double sampleRate)
		{
			return (double)scans / sampleRate;
		}

		public DateTime GetDateTime(double examTimeSecWithBreaks)
		{
			return this.StartDateTime.AddSeconds(examTimeSecWithBreaks);
		}

		public DateTime GetDateTime(long scan)
		{
			// Non-negative scans go through the break-aware conversion.
			if(scan >= 0)
				return this.m_StartDateTime.AddSeconds(GetElapsedSecondsWithBreaks(scan));

			// Negative scans are placed before the start by the plain rate; below
			// DateTime.MinValue AddSeconds would throw, so an unset start is returned as is.
			if(this.m_StartDateTime == DateTime.MinValue)
				return this.m_StartDateTime;

			return this.m_StartDateTime.AddSeconds(ScansToSeconds(scan));
		}

		/// <summary>
		/// Adds a new break at the date / time if it differs from the current exam date / time.
		/// </summary>
		public TimeBreak AddTimeBreakIfNeeded(DateTime timeStamp)
		{
			// A start of DateTime.MaxValue is taken as unset, and the first time stamp becomes the
			// start.
			if(this.StartDateTime == DateTime.MaxValue)
			{
				this.StartDateTime = timeStamp;
			}

			DateTime dt = this.ExamDateTime;
			// Compares the stamp with the time of CurrentScan. Example: clock at 10:00:34, stamp
			// 10:00:40 adds and returns a break with a 6 s gap; an earlier stamp gives a negative
			// gap, and an equal one adds nothing.
			if(timeStamp != dt)
			{
				double sec = (timeStamp-dt).TotalSeconds;
				TimeBreak tb  = new TimeBreak(this, timeStamp, sec);
				this.AddTimeBreak(tb);
				return tb;
			}

			return null;
		}

		/// <summary>
		/// returns time breaks that are in the specified date / time range, or null if there are none
		/// </summary>
		public ArrayList TimeBreaksInRange(DateTime startDateTime, DateTime endDateTime)
		{
			ArrayList times = new ArrayList();
			foreach(TimeBreak tb in this.TimeBreaksList)
			{
				// Half-open range: a break exactly at endDateTime is excluded.
				if(startDateTime <= tb.DateTime && tb.DateTime < endDateTime)
				{
					times.Add(tb);
				}
			}

			// Callers get null, not an empty list, when nothing matches.
			if(times.Count == 0)
				times = null;

			return times;
		}

		public object Clone()
		{
			DataClock clone		= new DataClock();
			clone.m_StartDateTime = this.m_StartDateTime;
			clone.m_MasterSampleRate = this.m_MasterSampleRate;
			clone.m_CurrentScan = this.m_CurrentScan;
			// ArrayList.Clone is shallow: the clone has its own list but shares the TimeBreak
			// objects.
			clone.m_TimeBreaks = (ArrayList)m_TimeBreaks.Clone();
			return clone;
		}
		#endregion
	}
}
