/*
 * Describes a recording's format for XML serialization: the master sample rate, scan and epoch
 * sizes, channel descriptions, the data source and file extension, and the start time. DataSource
 * is a plain pair of public fields. CreateReader hands the whole description to a new DataReader.
 */
using System;
using System.Xml.Serialization;

namespace FenreLin.BData
{
	public class DataSource
	{
		public string Name;
		public string FileExtension;
	}

	public class DataFormatInfo
	{	
		#region NESTED CLASSES
		/// <summary>
		/// Selects the timestamp stored with each scan: none, an absolute date and time, or elapsed
		/// seconds.
		/// </summary>
		public enum IncludeTimeWithEachScanMode
		{
			None,
			DateTime,
			ElapsedSeconds
		};
		#endregion
	
		#region *** MEMBERS ***
		/// <summary>
		/// These start empty rather than null, but Navigator.Open still checks RecordName for both.
		/// </summary>
		private string	m_FormatName = "";
		private string	m_RecordName = "";
		private double	m_MasterSampleRate;
		private uint	m_ScansPerEpoch;
		private uint	m_BytesPerScan;
		private DataChannelInfo[] m_ChannelInfos;
		private string m_dataFileExtension = "data"; 
		private DataSource m_DataSource = new DataSource();

		private System.DateTime m_StartDateTime;
		private IncludeTimeWithEachScanMode m_IncludeTimeWithEachScan;

		private bool m_Live;
		#endregion
		
		#region *** PUBLIC ACCESSORS ***
		public string FormatName
		{
			get	{ return m_FormatName; }
			set { m_FormatName = value; }
		}

		public string RecordName
		{
			get { return m_RecordName; }
			set { m_RecordName = value; }
		}


		public double MasterSampleRate
		{
			get { return this.m_MasterSampleRate; }
			set { this.m_MasterSampleRate = value; }
		}

		public uint ScansPerEpoch
		{
			get { return this.m_ScansPerEpoch; }
			set { this.m_ScansPerEpoch = value; }
		}

		public uint BytesPerScan
		{
			get { return this.m_BytesPerScan; }
			set { this.m_BytesPerScan = value; }
		}

		public string DataFileExtension
		{
			get {return m_dataFileExtension; }
			set {m_dataFileExtension = value; }
		}

		public DataSource DataSource
		{
			get { return m_DataSource; }
			set { m_DataSource = value; }
		}

		/// <summary>
		/// Not serialized directly; StartDateTimeString carries the value in a fixed invariant
		/// format.
		/// </summary>
		[XmlIgnore]
		public DateTime StartDateTime
		{
			get { return this.m_StartDateTime; }
			set { this.m_StartDateTime = value; }
		}

		public string StartDateTimeString
		{
			get
			{
				// Seven fractional digits keep full tick precision, so the value parses back
				// unchanged apart from its Kind.
				return m_StartDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				// Written and parsed with the invariant culture, so it round-trips between machines
				// whatever their calendar and time separator.
				m_StartDateTime = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		public IncludeTimeWithEachScanMode IncludeTimeWithEachScan
		{
			get { return this.m_IncludeTimeWithEachScan; }
			set { this.m_IncludeTimeWithEachScan = value; }
		}

		public DataChannelInfo[] ChannelInfos
		{
			get { return m_ChannelInfos; }
			set { m_ChannelInfos = value; }
		}

		public bool Live
		{
			get { return m_Live; }
			set { m_Live = value; }
		}
		#endregion

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor.
		/// </summary>
		public DataFormatInfo()
		{
		}

		#region *** DATAREADER ROUTINES ***
		public DataReader CreateReader()
		{
			return new DataReader(this);
		}
		#endregion
	}
}
