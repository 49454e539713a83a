/*
 * Specialises the data buffer for time, with seconds as the unit and a DataClock that supplies
 * both the master sample rate and the current exam scan. The buffer holds the last SizeInScans
 * scans before the clock's current scan, so buffer scan b maps to exam scan b + CurrentScan -
 * SizeInScans and back again. The timeline properties combine this mapping with the view's
 * FromScan offset. The clock must be set before any member that reads it is used.
 */
using System;

namespace FenreLin.BData
{
	public class DataBufferT : DataBuffer
	{
		private DataClock		m_Clock;
		private DataEvents		m_Events;
        
		#region Buffer properties
		public double SizeInSec
		{
			get
			{
				return SizeInUnits;
			}
		}

		public DataClock Clock
		{
			get { return m_Clock; }
			set { m_Clock = value; }
		}

		public DataEvents Events
		{
			get { return m_Events; }
			set { m_Events = value; }
		}


		public double ExamElapsedSecondsWithBreaks
		{
			get
			{
				return m_Clock.GetElapsedSecondsWithBreaks();
			}
		}

		public long ExamScan
		{
			get
			{
				return m_Clock.CurrentScan;
			}
		}

		/// <summary>
		/// Takes the rate from the clock instead of the base field, so SizeInScans follows the
		/// clock too.
		/// </summary>
		public override double MasterSampleRate
		{
			get
			{
				return m_Clock.MasterSampleRate;
			}
		}

		/// <summary>
		/// Converts between the view's offset from its FromScan and a position in buffer scans. The
		/// getter gives 0 when there is no view, but the setter needs one.
		/// </summary>
		public long TimeLineScan
		{
			get 
			{
				if (m_DataBufferView == null) return 0;
				return m_DataBufferView.FromScan + m_DataBufferView.TimeLineScan;
			}

			set
			{
				m_DataBufferView.TimeLineScan = (value - m_DataBufferView.FromScan);
			}
		}


		public DateTime TimeLineDateTime
		{
			get 
			{
				return m_Clock.ScanToDateTime(TimeLineExamScan);
			}

			set
			{
				TimeLineExamScan = (m_Clock.DateTimeToScan(value));
			}
		}

		/// <summary>
		/// For example, a timeline at buffer scan 200, a clock at 10000 and a 2500-scan buffer give
		/// exam scan 7700.
		/// </summary>
		public long TimeLineExamScan
		{
			get
			{
				return TimeLineScan + m_Clock.CurrentScan - SizeInScans;
			}

			set
			{
				TimeLineScan = (value - m_Clock.CurrentScan + SizeInScans);
			}
		}

		public long BeginTimeLineScan
		{
			get 
			{
				if (m_DataBufferView == null) return 0;
				return m_DataBufferView.FromScan + m_DataBufferView.BeginTimeLineScan;
			}
		}

		public long EndTimeLineScan
		{
			get 
			{
				if (m_DataBufferView == null) return 0;
				return m_DataBufferView.FromScan + m_DataBufferView.EndTimeLineScan;
			}
		}
		#endregion
		

		#region Buffer methods

		public DataBufferT(double sizeInSec)
			: base(sizeInSec, "Seconds")			
		{
		}

		public DataBufferT(string name, double sizeInSec)
			: base(name, sizeInSec, "Seconds")
		{
		}
 
		/// <summary>
		/// The clock is created before the channels are built because SizeInScans reads the clock's
		/// rate.
		/// </summary>
		public DataBufferT(double sizeInSec, double sampleRate, int nchan, System.Type elementType)
			: base(sizeInSec, "Seconds")
		{
			Clock = new DataClock(DateTime.Now, sampleRate);

			for (int i = 0; i < nchan; i++)
			{
				DataChannel newDataChannel = 
					new DataChannel(SizeInScans, i, new DataChannelInfo(i.ToString(), sampleRate,elementType));

				DataChannels.Add(newDataChannel);
			}
		}

		public double GetNonReviewedDataAmountSec()
		{
			return base.GetNonReviewedDataAmountUnits();
		}

		public long ExamScanToBuffer(long examScan)
		{
			return examScan - m_Clock.CurrentScan + this.SizeInScans;
		}

		public long BufferScanToExam(long bufferScan)
		{
			return bufferScan + m_Clock.CurrentScan - this.SizeInScans;
		}

		public long ExamScanToBeReviewed(int chanIndex)
		{
			DataChannel dch = DataChannels[chanIndex];
			// The acquisition pointer runs ahead of the review pointer in a ring of dch.Size
			// scans. Adding Size before the modulo keeps the result non-negative after a wrap,
			// e.g. size 1000, acquisition 50 and review 900 give 150.
			long scansNotReviewed = (dch.AcqPointer - dch.ReviewPointer + dch.Size) % dch.Size;

			return m_Clock.CurrentScan - scansNotReviewed;
		}

		public DateTime BufferScanToDateTime(long bufferScan)
		{
			return m_Clock.ScanToDateTime(BufferScanToExam(bufferScan));
		}
		#endregion
	}
}
