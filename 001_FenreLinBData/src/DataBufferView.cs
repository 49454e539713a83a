using System;
using System.Collections.Generic;

namespace FenreLin.BData
{
	/// <summary>
	/// RAW data is contained in DataBuffer.m_Buffer.
	/// This is array of byte arrays, one element per channel
	/// Channel array contains samples samples are allinged to byte 
	/// boundaries. To achieve align samples need to be shifted for max value of samples 
	/// for one channel (DataFormatInfo.MaxSampleLenBytes, which is maximal number of bytes 
	/// required to represent one sample for one channel). 
	/// That enables addressing each sample independently. Because of this sample for one channel are
	/// not continous in array BUT are regularly alligned.
	/// DataBuffer.SizeInScans is size of the buffer.
	/// </summary>
	public class DataBufferView
	{
		#region members
			private DataGraphHelper m_DataGraphHelper = null;				// associated data graph helper
			private DataBuffer m_DataBuffer = null;		// associated buffer
			private long m_FromScan;
			private long m_SizeInScans;
			private List<DataChannel> m_Channels;
			private double m_TimeLinePosition;
			double m_BeginTimeLinePosition;
			private double m_EndTimeLinePosition;
		#endregion
		#region properties
			public DataGraphHelper DataGraphHelper
				{ get { return m_DataGraphHelper; } set { m_DataGraphHelper = value; } }
			public DataBuffer DataBuffer { get { return m_DataBuffer; } }
			public long SizeInScans				// Number of scans/samples per channel
				{ get { return m_SizeInScans; } }
			public double SampleRate
				{ get { return m_DataBuffer.MasterSampleRate; } }
			public double SizeInUnits
				{ get { return (double)SizeInScans / SampleRate; } }
			/// <summary>
			/// Buffer start plus FromScan in seconds, e.g. start 0, FromScan 512 at 256 Hz gives
			/// 2.0.
			/// </summary>
			public double StartValue			// Start time is buffer start time+from time 
				{ get { return m_DataBuffer.StartValue + ((double)m_FromScan / SampleRate); } }
			public long FromScan
				{ get { return m_FromScan; }  set { m_FromScan = value; } }
			/// <summary>
			/// TimeLinePosition is a percentage of the view width, 0 to 100.
			/// </summary>
			public double TimeLinePosition
			{ get { return m_TimeLinePosition; }
			  set { if (value != m_TimeLinePosition) m_TimeLinePosition = value; } }
			public long TimeLineScan			// Time line scan is measured from view beginning
			{ get { return (long)((m_TimeLinePosition / 100.0) * m_SizeInScans); }
			  set { TimeLinePosition = ((double)value * 100.0) / m_SizeInScans; } }
			public long BeginTimeLineScan			// Time line scan is measured from view beginning
			{ get { return (long)((m_BeginTimeLinePosition / 100.0) * m_SizeInScans); } }
			public long EndTimeLineScan			// Time line scan is measured from view beginning
			{ get { return (long)((m_EndTimeLinePosition / 100.0) * m_SizeInScans); } }
			public List<DataChannel> Channels { get { return m_Channels; } }
			public long TimeLineBufferScan { get { return ViewScanToBuffer(TimeLineScan); } }
			/// <summary>
			/// Buffer size over view size; 2.0 shows half the buffer.
			/// </summary>
			public double Zoom
			{
				get
				{
					if (m_DataBuffer != null)
						return  (double)m_DataBuffer.SizeInScans / m_SizeInScans;
					else
						return 1.0;
				}
				set
				{
					if (m_DataBuffer == null) return;
					// Keeps the buffer scan under the time line fixed while zooming.
					long scan = m_FromScan + TimeLineScan;
					m_SizeInScans = (int)(m_DataBuffer.SizeInScans / value);
					// At least two scans are kept so the view never collapses.
					if (m_SizeInScans < 2) m_SizeInScans = 2;
					if (m_SizeInScans > m_DataBuffer.SizeInScans)
					{
						m_SizeInScans = m_DataBuffer.SizeInScans;
						m_FromScan = 0;
					}
					else
					{
						m_FromScan = (int)(scan - TimeLineScan);
						if (m_FromScan < 0) m_FromScan = 0;
						if (m_FromScan + m_SizeInScans > m_DataBuffer.SizeInScans)
							m_FromScan = (int)(m_DataBuffer.SizeInScans - m_SizeInScans);
					}
				}
			}
		#endregion
		#region construction
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="dataBuffer"> Buffer associated with this class</param>
			public DataBufferView(DataBuffer dataBuffer)
			{
				m_DataBuffer = dataBuffer;
				// The buffer keeps a back reference, so one buffer has one view at a time.
				m_DataBuffer.DataBufferView = this;
				m_Channels = new List<DataChannel>();
				m_Channels.AddRange(m_DataBuffer.DataChannels);
				m_FromScan = 0;
				m_SizeInScans = m_DataBuffer.SizeInScans;
				// Time line starts at the view centre.
				m_TimeLinePosition = 50.0;
				m_BeginTimeLinePosition = 50.0;
				m_EndTimeLinePosition = 50.0;
			}
		#endregion
		#region methods
			// Navigation
		public long ViewScanToBuffer(long viewScan) { return viewScan + m_FromScan; }
		public long BufferScanToView(long bufferScan) { return bufferScan - m_FromScan; }
			public void MoveHome() { m_FromScan = 0; }
			public void MoveEnd() { m_FromScan = m_DataBuffer.SizeInScans - m_SizeInScans; }
			/// <summary>
			/// Centres the view, e.g. buffer 1000 and view 200 gives FromScan 400.
			/// </summary>
			public void MoveCenter() { m_FromScan = (m_DataBuffer.SizeInScans - m_SizeInScans) / 2; }
			/// <summary>
			/// Clamps to the valid range and returns false when clamping was needed.
			/// </summary>
			public bool MoveToBufferScan(long scan)
			{
				if (scan < 0)
				{
					m_FromScan = 0;
					return false;
				}
				if (scan > DataBuffer.SizeInScans - SizeInScans)
				{
					m_FromScan = DataBuffer.SizeInScans - SizeInScans;
					return false;
				}
				m_FromScan = scan;
				return true;
			}
			/// <summary>
			/// Converts a buffer scan to seconds from the buffer StartValue.
			/// </summary>
			public double GetUnitValue(long bufferScan)
			{ return m_DataBuffer.StartValue + ((double)bufferScan / SampleRate); }
		#endregion
	}
}
