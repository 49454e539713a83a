/*
 * Records acquired scans as text: each scan becomes one comma-separated line in the data file,
 * optionally prefixed by a date-time or elapsed-seconds stamp, while the DataFormatInfo descriptor
 * and the base class's Events are serialized as XML into sibling .info and .events files. Open
 * remembers the directory and root name, lets OpenFileStreams delete old files and open all three
 * streams, wraps them in writers and writes the first .info. The .info file is rewritten from its
 * start whenever the descriptor is saved again (after the first scan fixes BytesPerScan, and on
 * UpdateFormatInfo), and .events is rewritten on each event call. File-level failures are kept in
 * m_Exception and reported through bool results rather than thrown, and Close releases writers
 * before streams, which makes Opened false.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenreLin.BData
{
	//====================
	// DataWriter
	//====================

	public class DataWriter : DataWriterBase
	{
		/// <summary>
		/// Invariant-culture stamp used in DateTime mode, a fixed 19 characters wide.
		/// </summary>
		static string s_dataDateTimeFormatString = "yyyy-MM-dd HH:mm:ss";
		/// <summary>
		/// Elapsed seconds padded to eleven integer digits and three decimals, e.g. 12.5 becomes
		/// 00000000012.500, so the stamp keeps a 15-character width for values below 10^11.
		/// </summary>
		static string s_elapsedSecondsFormatString = "00000000000.000";
		/// <summary>
		/// Two-section format: the positive section starts with a space where the negative one has
		/// a minus sign, so 1.5 gives " 1.500000000000000E+000" and -1.5 gives
		/// "-1.500000000000000E+000"; each finite value takes 23 characters, so scan lines keep one
		/// length.
		/// </summary>
		static string s_dataFormatString = " 0.000000000000000E+000;-0.000000000000000E+000";

		//--------------------
		// DataFormatInfo


		public DataFormatInfo DataFormatInfo
		{
			get { return m_DataFormatInfo; }
		}

		//--------------------
		// Opened

		public override bool Opened
		{
			// Tracks only the data stream; Close and a failed OpenFileStreams set it to null.
			get { return !(m_dataFileStream == null); }
		}

		/// <summary>
		/// Single descriptor serialized to .info; construct, UpdateDataFormatInfo, UpdateFormatInfo
		/// and the first WriteData line change it in place.
		/// </summary>
		DataFormatInfo m_DataFormatInfo = new DataFormatInfo();

		//--------------------
		// DataFilesInfo


		protected FileStream m_dataFileStream;
		protected FileStream m_infoFileStream;
		protected FileStream m_eventsFileStream;

		/// <summary>
		/// Created by Open once the streams exist; every write through them is followed by Flush,
		/// so no buffered text is pending when WriteFormatInfo or WriteEvents seek their stream
		/// back to 0.
		/// </summary>
		StreamWriter m_dataStreamWriter;
		StreamWriter m_infoStreamWriter;
		StreamWriter m_eventsStreamWriter;

		/// <summary>
		/// Kept from Open so WriteCustomInfoXml can place extra files beside the data, info and
		/// events files.
		/// </summary>
		string m_examDirectory;
		string m_filesRootName;

		//--------------------
		// Constructor, Destructor


		public DataWriter(string name)
			: base(name)
		{
			// Uses ".data" as the data file extension; the other constructor accepts any
			// extension, which OpenFileStreams appends to the root name.
			construct(".data");
		}

		public DataWriter(string name, string dataFileExt)
			: base(name)
		{
			construct(dataFileExt);
		}

		private void construct(string dataFileExt)
		{
			// FormatName is serialized into every .info file along with the extension.
			m_DataFormatInfo.FormatName = "FenreLin.BData.Text";
			m_DataFormatInfo.DataFileExtension = dataFileExt;
		}

		//--------------------
		// WriteCustomInfoXml()

		public bool WriteCustomInfoXml(object info, Type infoType, XmlAttributeOverrides attrOverrides, string ext)
		{
			// Needs an open recording, since the target name comes from the directory and root
			// name stored by Open; e.g. root "exam1" and ext ".custom" give "exam1.custom" in that
			// directory.
			if (!Opened) return false;

			string baseFileName = Path.Combine(m_examDirectory, m_filesRootName);
			string cusInfoFileName = baseFileName + ext;

			FileStream cusInfoFileStream = null;
			StreamWriter cusInfoStreamWriter = null;

			m_Exception = null;

			try
			{
				// Deleting first means a shorter new document leaves no bytes of an older one
				// behind.
				if (File.Exists(cusInfoFileName))
				{
					File.Delete(cusInfoFileName);
				}

				cusInfoFileStream = new FileStream(cusInfoFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				cusInfoStreamWriter = new StreamWriter(cusInfoFileStream);

				// The overrides let the caller rename or suppress serialized members of infoType
				// without changing that type.
				XmlSerializer serializer = new XmlSerializer(infoType, attrOverrides);
				serializer.Serialize(cusInfoStreamWriter, info);
			}
			catch (Exception exception)
			{
				m_Exception = exception;
			}

			// Cleanup runs after the catch on both paths, so the file is released whether or not
			// serialization succeeded; the result then reflects only whether an exception was
			// recorded.
			if (cusInfoStreamWriter != null)
			{
				cusInfoStreamWriter.Flush();
				cusInfoStreamWriter.Close();
			}

			if (cusInfoFileStream != null)
			{
				cusInfoFileStream.Close();
			}

			return m_Exception == null;
		}

		//--------------------
		// SetupFromDataSource()

		public override void SetupFromDataSource()
		{
			base.SetupFromDataSource();
			// This only changes the in-memory descriptor; it reaches disk at the next
			// WriteFormatInfo, so running setup before Open puts it into the first .info.
			UpdateDataFormatInfo();
		}

		//--------------------
		// Open(), Close()


		public override bool Open(string examDirectory, string filesRootName, FileMode fileMode)
		{
			m_examDirectory = examDirectory;
			m_filesRootName = filesRootName;

			// On failure m_Exception holds the cause and no writers are created, so Opened stays
			// false.
			if (!OpenFileStreams(examDirectory, filesRootName, fileMode))
			{
				return false;
			}

			m_dataStreamWriter = new StreamWriter(m_dataFileStream);
			m_infoStreamWriter = new StreamWriter(m_infoFileStream);
			m_eventsStreamWriter = new StreamWriter(m_eventsFileStream);

			// write format info file (.info)

			WriteFormatInfo();

			return true;
		}


		public override void Close()
		{
			// Writers are closed first so their buffered text reaches the files; CloseFileStreams
			// then closes and nulls the stream fields, which makes Opened false.
			if (m_dataStreamWriter != null)
			{
				m_dataStreamWriter.Close();
				m_dataStreamWriter = null;
			}

			if (m_infoStreamWriter != null)
			{
				m_infoStreamWriter.Close();
				m_infoStreamWriter = null;
			}

			if (m_eventsStreamWriter != null)
			{
				m_eventsStreamWriter.Close();
				m_eventsStreamWriter = null;
			}

			CloseFileStreams();
		}

		//--------------------
		// WriteData()


		public override void WriteData(object[] data, uint numberOfScans)
		{
			Type type = data[0].GetType();
			double dblValue;

			// data is scan-major: with 2 channels, scan 0 reads data[0] and data[1], scan 1 reads
			// data[2] and data[3]; dataIndex runs across scans, so data must hold at least
			// numberOfScans * NumberOfChannels values.
			int dataIndex = 0;

			for (long scan = 0; scan < numberOfScans; ++scan)
			{
				string text = "";

				DataFormatInfo.IncludeTimeWithEachScanMode includeTimeWithEachScan = m_DataFormatInfo.IncludeTimeWithEachScan;

				if (includeTimeWithEachScan != DataFormatInfo.IncludeTimeWithEachScanMode.None)
				{
					// Absolute scan number for the clock: with CurrentScan 1000, the third scan of
					// this block is 1002.
					long scanNumber = Clock.CurrentScan + scan;

					if (includeTimeWithEachScan == DataFormatInfo.IncludeTimeWithEachScanMode.DateTime)
					{
						text += Clock.GetDateTime(scanNumber).ToString(s_dataDateTimeFormatString, System.Globalization.CultureInfo.InvariantCulture);
					}
					else if (includeTimeWithEachScan == DataFormatInfo.IncludeTimeWithEachScanMode.ElapsedSeconds)
					{
						text += Clock.GetElapsedSecondsWithBreaks(scanNumber).ToString(s_elapsedSecondsFormatString, System.Globalization.CultureInfo.InvariantCulture);
					}

					// This comma separates the stamp from channel 0, so stamped lines have one
					// more field than there are channels.
					text += ",";
				}

				for (int ch = 0; ch < NumberOfChannels; ++ch)
				{
					if (ch != 0)
					{
						text += ",";
					}

					dblValue = Convert.ToDouble(data[dataIndex]);
					text += dblValue.ToString(s_dataFormatString, System.Globalization.CultureInfo.InvariantCulture);

					dataIndex++;
				}

				m_dataStreamWriter.WriteLine(text);
				// Flushing each line pushes it to the file at once instead of leaving it in the
				// writer's buffer.
				m_dataStreamWriter.Flush();

				// BytesPerScan 0 means not yet measured; the first line sets it and rewrites .info
				// once. E.g. DateTime stamp with 2 channels: 19 + 1 + 23 + 1 + 23 = 67 characters
				// plus a 2-character NewLine gives 69; the text is ASCII, so characters equal
				// bytes.
				if (DataFormatInfo.BytesPerScan == 0)
				{
					DataFormatInfo.BytesPerScan = (UInt32)(text.Length + m_dataStreamWriter.NewLine.Length);

					WriteFormatInfo();
				}
			}
		}

		public override void WriteData(double[] data, uint numberOfScans)
		{
			// Boxes each value so the object[] overload does all formatting.
			object[] localdata = new object[data.Length];

			for (int i = 0; i < data.Length; ++i)
			{
				localdata[i] = data[i];
			}

			WriteData(localdata, numberOfScans);

		}

		public override void WriteData(float[] data, uint numberOfScans)
		{
			object[] localdata = new object[data.Length];

			for (int i = 0; i < data.Length; ++i)
			{
				localdata[i] = data[i];
			}

			WriteData(localdata, numberOfScans);
		}

		//--------------------
		// WriteEvent()

		public override void WriteEvent(DataEvent e)
		{
			// The event argument is not used here; the whole Events collection is serialized
			// again.
			WriteEvents();
		}

		//--------------------
		// WriteEvents()

		public override void WriteEvents(List<DataEvent> eventsList)
		{
			WriteEvents();
		}

		//--------------------
		// UpdateFormatInfo()


		public override void UpdateFormatInfo()
		{
			// Copies the clock's start time into the descriptor and rewrites .info.
			DataFormatInfo.StartDateTime = Clock.StartDateTime;
			WriteFormatInfo();
		}

		//--------------------
		// OpenFileStreams(), CloseFileStreams()


		protected bool OpenFileStreams(string examDirectory, string filesRootName, FileMode dataFileMode)
		{
			// filesRootName becomes the full path without extension, to which each file's
			// extension is appended.
			filesRootName = Path.Combine(examDirectory, filesRootName);

			string dataFileName = filesRootName + m_DataFormatInfo.DataFileExtension;
			string infoFileName = filesRootName + ".info";
			string eventsFileName = filesRootName + ".events";

			m_Exception = null;

			try
			{
				if (!Directory.Exists(examDirectory))
				{
					Directory.CreateDirectory(examDirectory);
				}

				// Existing files with these names are deleted so each recording begins with empty
				// files.
				if (File.Exists(dataFileName))
				{
					File.Delete(dataFileName);
				}

				if (File.Exists(infoFileName))
				{
					File.Delete(infoFileName);
				}

				if (File.Exists(eventsFileName))
				{
					File.Delete(eventsFileName);
				}

				// Only the data stream uses the caller's FileMode; info and events always use
				// OpenOrCreate, and events lets other handles read only.
				m_dataFileStream = new FileStream(dataFileName, dataFileMode, FileAccess.Write, FileShare.ReadWrite);
				m_infoFileStream = new FileStream(infoFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
				m_eventsFileStream = new FileStream(eventsFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);

				return true;
			}
			catch (Exception exception)
			{
				m_Exception = exception;

				// Fields are nulled so Opened reports false after a failure.
				m_dataFileStream = null;
				m_infoFileStream = null;
				m_eventsFileStream = null;

				return false;
			}
		}

		protected void CloseFileStreams()
		{
			if (m_dataFileStream != null)
			{
				m_dataFileStream.Close();
				m_dataFileStream = null;
			}

			if (m_infoFileStream != null)
			{
				m_infoFileStream.Close();
				m_infoFileStream = null;
			}

			if (m_eventsFileStream != null)
			{
				m_eventsFileStream.Close();
				m_eventsFileStream = null;
			}
		}

		//====================
		// Helper Methods
		//====================


		//--------------------
		// WriteFormatInfo()

		protected virtual bool WriteFormatInfo()
		{
			// Returns false when closed or when serialization throws, keeping the exception in
			// m_Exception.
			if (!Opened) return false;

			// Serialization restarts at offset 0, overwriting the previous descriptor in place.
			m_infoFileStream.Seek(0, SeekOrigin.Begin);

			XmlSerializer serializer = new XmlSerializer(typeof(DataFormatInfo));

			try
			{
				serializer.Serialize(m_infoStreamWriter, m_DataFormatInfo);
			}
			catch (Exception exception)
			{
				m_Exception = exception;
				return false;
			}

			m_infoStreamWriter.Flush();
			return true;
		}

		//--------------------
		// WriteEvents()

		protected bool WriteEvents()
		{
			if (!Opened) return false;

			// Same rewrite-from-start as the info file; a failed serialize records the exception
			// and returns false.
			m_eventsFileStream.Seek(0, SeekOrigin.Begin);

			XmlSerializer serializer = new XmlSerializer(typeof(DataEvents));

			try
			{
				serializer.Serialize(m_eventsStreamWriter, Events);
			}
			catch (Exception exception)
			{
				m_Exception = exception;
				return false;
			}

			m_eventsStreamWriter.Flush();
			return true;
		}

		//--------------------
		// UpdateDataFormatInfo()

		protected void UpdateDataFormatInfo()
		{
			// Copies channel infos, record name, master sample rate and scans per epoch into the
			// descriptor; it reads DataSource and Clock, so both must be set.
			DataFormatInfo.ChannelInfos = DataSource.ChannelInfos;

			// copy in properties derived from DataWriter
			DataFormatInfo.RecordName = this.Name;
			DataFormatInfo.MasterSampleRate = this.Clock.MasterSampleRate;
			DataFormatInfo.ScansPerEpoch = this.DataSource.ScansPerEpoch;
		}


	}
}
