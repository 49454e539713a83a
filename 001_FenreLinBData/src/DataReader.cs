/*
 * Loads a recorded parameter from a data file and two XML side files that share its base name,
 * reached on disk or over HTTP, HTTPS or FTP. Open runs in a fixed order: ReadInfo deserializes
 * the .info file into DataFormatInfo and checks its record name, and InitializeFromInfo builds the
 * clock, clears the events and creates a DataBufferT with one DataChannel per channel. ReadEvents
 * then merges the .events file and turns TimeBreak events into clock time breaks, and only then is
 * the data stream opened. Samples are read as comma-separated text, one scan per line, into a flat
 * object array. ReadToBuffer pushes that array into the buffer and GetNextData hands it out one
 * epoch at a time, both advancing the shared clock.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

namespace FenreLin.BData
{
	/// <summary>
	/// Class to read data from an external file and store it in a
	/// DataBuffer. The file contains info about the type of the
	/// data parameter.
	/// </summary>
	public class DataReader : IDataSource, IDataSupplier, INavigate
	{
        private DataFormatInfo m_DataFormatInfo;
		private string m_Name;
		private string m_ErrorMessage;
        private string m_FilePath;
        private BinaryReader m_dataBinaryReader;
        private StreamReader m_dataStreamReader;
        private long m_fileLength = 0;

		/// <summary>
		/// Buffer length in seconds; 0 or less, as the first two constructors leave it, sizes the
		/// buffers to one epoch.
		/// </summary>
		private double m_BufferLengthInSeconds;
        /// <summary>
        /// Scratch array reused by every read, in scan-major order with NumberOfChannels boxed
        /// values per scan.
        /// </summary>
        private Object[] m_RawDataBuffer;

        private DataBufferT m_Buffer = null;
		private DataEvents m_Events = new DataEvents();
		private DataClock m_Clock = null;

        public event EventsChangedHandler OnEventsChanged;
        public event TimeBreaksChangedHandler OnTimeBreaksChanged;

		public DataReader(DataFormatInfo info)
		{
            m_DataFormatInfo = info;
            m_Name = info.RecordName;
			m_Clock = new DataClock();
		}

        public DataReader(string name)
        {
            m_Name = name;
            m_Clock = new DataClock();
        }

        public DataReader(string name, double buffLenInSec)
		{
			m_BufferLengthInSeconds = buffLenInSec;
			m_Name = name;
			m_Clock = new DataClock();
		}

        public bool Open(string filePath)
        {
            // Read the info
            //
            bool success = false;

            m_FilePath = filePath;
            
            // The info must load first, because InitializeFromInfo and every later step read
            // m_DataFormatInfo.
            success = ReadInfo(m_FilePath);
            if (!success)
                return success;

            // Initialize
            //
            InitializeFromInfo();

            // Read the events
            //
            try
            {
                // Runs after InitializeFromInfo has reset the events and set the clock start, so
                // time breaks are checked against this recording. A time break that fails
                // validation throws ReadDataException, which is shown to the user here.
                success = ReadEvents(m_FilePath);
                if (!success)
                    return success;
            }
            catch( ReadDataException e )
            {
                MessageBox.Show(e.Message, Application.ProductName);
                return false;
            }

            // Open the data reader
            //
            StreamReader dataStreamReader = OpenStream(m_FilePath, null, out m_fileLength);
            if (dataStreamReader == null)
                return false;
            // Both readers wrap the same base stream and share its position; ReadData and Goto use
            // the StreamReader.
            m_dataBinaryReader = new BinaryReader(dataStreamReader.BaseStream);
            m_dataStreamReader = new StreamReader(dataStreamReader.BaseStream);

            return true;
        }

        public static bool IsWebFile(string location)
        {
            // Matches the scheme prefix case-sensitively, with forward slashes or backslashes.
            return location.StartsWith("http://") || location.StartsWith(@"http:\\")
                || location.StartsWith("https://") || location.StartsWith(@"https:\\")
                || location.StartsWith("ftp://") || location.StartsWith(@"ftp:\\");
        }

        private bool IsWebFile()
        {
            return IsWebFile(m_FilePath);
        }

        private StreamReader OpenStream(string location, string ext, out long fileLength)
        {
            fileLength = 0;

            if (IsWebFile(location))
                return OpenWebStream(location, ext, out fileLength);
            else
                return OpenLocalStream(location, ext, out fileLength);
        }

        private StreamReader OpenLocalStream(string location, string ext, out long fileLength)
        {
            fileLength = 0;
            string filePath = location;

            // ext replaces the extension, so dir\rec.dat with .info opens dir\rec.info.
            if (ext != null)
            {
                string fileName = Path.GetFileNameWithoutExtension(location);
                string dir = Path.GetDirectoryName(location);
                filePath = Path.Combine(dir, fileName + ext);
            }

            FileStream fs = null;
            try
            {
                // FileShare.ReadWrite lets the file open while another process still has it open
                // for writing.
                fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fileLength = fs.Length;
                return new StreamReader(fs);
            }
            catch( Exception e )
            {
                m_ErrorMessage = e.Message;
                if (fs != null)
                    fs.Close();
                // A failure returns null with the exception message in ErrorMessage and fileLength
                // 0.
                return null;
            }
        }

        private StreamReader OpenWebStream(string location, string ext, out long fileLength)
        {
            fileLength = 0;
            Uri uri = new Uri(location);

            if (ext != null)
            {
                string fileName = Path.GetFileNameWithoutExtension(location);
                // Resolved relative to the location, so the side file is looked up in the same
                // directory as the data file with its extension replaced.
                uri = new Uri(uri, fileName + ext);
            }

            StreamReader sr = null;
            Encoding encoding = System.Text.Encoding.GetEncoding("utf-8");
            Stream stream = null;

            try
            {
                if (location.StartsWith("http://") || location.StartsWith("https://"))
                {
                    HttpWebRequest httpRequest = (HttpWebRequest)System.Net.WebRequest.Create(uri);
                    // Redirects are not followed.
                    httpRequest.AllowAutoRedirect = false;
                    HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                    // ContentLength is the size the server reports and is -1 when the server sends
                    // none; GetPositionAndSize and SizeInScans use it as the file length.
                    fileLength = httpResponse.ContentLength;
                    stream = httpResponse.GetResponseStream();
                }
                else if (location.StartsWith("ftp://"))
                {
                    FtpWebRequest ftpRequest = (FtpWebRequest)System.Net.WebRequest.Create(uri);
                    FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                    fileLength = ftpResponse.ContentLength;
                    stream = ftpResponse.GetResponseStream();
                }

                sr = new StreamReader(stream, encoding);

                return sr;
            }
            catch (Exception e)
            {
                m_ErrorMessage = e.Message;
                if (sr != null)
                    sr.Close();
                return null;
            }
        }

        public void Close()
        {
            // Closes the base stream shared by both readers; needs a successful Open first,
            // because m_dataStreamReader is null until then.
            Stream fs = m_dataStreamReader.BaseStream;
            if (fs != null)
                fs.Close();
        }

		public bool ReadInfo(string filePath)
		{
            long infoFileLength;
            Object obj = ReadObjectFromXmlFile(filePath, ".info", typeof(DataFormatInfo), out infoFileLength);

            if (obj == null)
                return false;

            m_DataFormatInfo = (DataFormatInfo)obj;

            // A substring test: the record name only has to contain this reader's name.
            if (m_DataFormatInfo.RecordName.IndexOf(m_Name) == -1)
            {
                // The info is not about a compatible parameter
                //
                m_ErrorMessage = "File:\n'" + filePath + "'\nis not of '" + m_Name + "' type.";
                return false;
            }
        
			return true;
		}

		public void AddDataSourceEventsConsumer(IDataSourceEventsConsumer iConsumer)
		{
			// Each call adds the handlers again, so a consumer registered twice is notified twice.
			OnEventsChanged += new EventsChangedHandler(iConsumer.EventsChanged);
			OnTimeBreaksChanged += new TimeBreaksChangedHandler(iConsumer.TimeBreaksChanged);
		}

		/// <summary>
		/// Returns null on an open or deserialization failure, with ErrorMessage set. fileLength
		/// reports the side file's size, or 0 when the file could not be opened.
		/// </summary>
		private Object ReadObjectFromXmlFile(string filePath, string ext, Type type, out long fileLength)
		{
			Object obj = null;
            fileLength = -1;

			StreamReader sr = OpenStream(filePath, ext, out fileLength);
			if(sr == null)
				return null;
			
			try
			{
				XmlSerializer xmlSerialiser = new XmlSerializer(type);
				obj = xmlSerialiser.Deserialize(sr);
			}
			catch(Exception e)
			{
				m_ErrorMessage = e.Message;
				if(sr != null)
					sr.Close();
				return null;
			}

			if(sr != null)
				sr.Close();

			return obj;
		}

		private bool ReadEvents(string filePath)
		{
            long fileLength;
			DataEvents dataEvents = (DataEvents)ReadObjectFromXmlFile(filePath, ".events", typeof(DataEvents), out fileLength);

            // A missing or empty .events file gives length 0 and counts as success with no events.
            if (fileLength == 0)
                return true;

			if(dataEvents == null)
				return false;

			// Only events whose content is not already present are added, but subscribers receive
			// the whole list, not just the new events.
			List<DataEvent> lastAddedEvents = m_Events.AddEventRangeIfUniqueByContent(dataEvents.EventList);
			if (lastAddedEvents != null && OnEventsChanged != null)
				OnEventsChanged(m_Events.EventList);

			// UpdateTimeBreaks can throw ReadDataException, which Open catches.
			if (UpdateTimeBreaks() && OnTimeBreaksChanged != null)
                OnTimeBreaksChanged(m_Clock.TimeBreaksList);

			return true;
		}

        private bool UpdateTimeBreaks()
        {
            bool somethingNew = false;

            // Goes over every event on each call and relies on the LastTimeBreak check to skip
            // breaks already converted.
            foreach (DataEvent e in Events.Events)
            {
                if (e.type != "TimeBreak")
                    continue;

                // Skip old Time Breaks
                if (Clock.LastTimeBreak != null && e.DateTime <= Clock.LastTimeBreak.DateTime)
                    continue;

                double gap = 0.0;
                try
                {
                    // The gap in seconds is read from the event body in the invariant culture. If
                    // that fails, the number after "Sample: " in the text, up to the next space,
                    // is parsed in the current culture; for "Sample: 12.5 s" that gives 12.5. If
                    // neither applies, the gap stays 0, and a failed fallback parse propagates out
                    // of this method.
                    gap = Double.Parse(e.body, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    int sampleIndex = e.text.IndexOf("Sample: ", StringComparison.OrdinalIgnoreCase);
                    if (sampleIndex != -1)
                        gap = Double.Parse(e.text.Substring(sampleIndex + "Sample: ".Length).Split(' ')[0]);
                }

                // The gap ends at the event time: a break logged at time t with a gap of 20 began
                // at t − 20 s.
                DateTime start = e.DateTime.AddSeconds(-gap);
                DateTime last = Clock.LastTimeBreak != null ? Clock.LastTimeBreak.DateTime : Clock.StartDateTime;
                
                // Verify that the start is after the last Time Break; a first gap may start at the
                // exam start (writing began after the recording started)
                if (start < last || (start == last && Clock.LastTimeBreak != null))
                {
                    string message = "TimeBreak event is not valid: " +
                        "\nDateTime: " + e.DateTime.ToString() +
                        "\nGap: " + gap.ToString() + " seconds" +
                        "\nLast TimeBreak DateTime is " + last.ToString() + "\n";
                    throw new ReadDataException(this, message);
                }

                Clock.AddTimeBreak(new TimeBreak(m_Clock, e.DateTime, gap));
                somethingNew = true;
            }

            return somethingNew;
        }

		private void InitializeFromInfo()
		{
			int nChannels = m_DataFormatInfo.ChannelInfos.Length;
			uint scansPerEpoch = m_DataFormatInfo.ScansPerEpoch;

			// Example: 2.5 s at a master rate of 256 Hz gives 640 scans, and with 4 channels a raw
			// array of 2560 values.
			int nScansBuffer = m_BufferLengthInSeconds <= 0 ? (int)scansPerEpoch : 
															 (int)Math.Ceiling(m_BufferLengthInSeconds * m_DataFormatInfo.MasterSampleRate);
			m_RawDataBuffer = new Object[nScansBuffer*nChannels];

			// Clock initialization
			//
			m_Clock.Reset();
			// Set before ReadEvents runs, whose time-break check compares against StartDateTime
			// when no break exists yet.
			m_Clock.StartDateTime = m_DataFormatInfo.StartDateTime;
			m_Clock.MasterSampleRate = m_DataFormatInfo.MasterSampleRate;

            // Reset events according the new start date time
            //
            Events.Reset();

			m_Buffer = new DataBufferT(m_Name, m_BufferLengthInSeconds);
            // The buffer shares this reader's clock and events instances, so later updates made
            // here are seen by the buffer.
            m_Buffer.Clock = Clock;
            m_Buffer.Events = Events;

			for (int i = 0; i < m_DataFormatInfo.ChannelInfos.Length; i++)
			{
				// Each channel is sized to the buffer's scan count and keeps its index and info
				// from the format.
				DataChannel dataChannel = new DataChannel(m_Buffer.SizeInScans, i, m_DataFormatInfo.ChannelInfos[i]);
				m_Buffer.AddDataChannel(dataChannel);
			}

            DataBufferView bufferView = new DataBufferView(m_Buffer);
		}

		/// <summary>
		/// Reads text lines of comma-separated values, one scan per line. When a line has extra
		/// leading fields, the last NumberOfChannels values are taken. Returns the number of scans
		/// read, fewer at end of file or at a blank or short line. Numbers are read in the
		/// invariant culture, as DataWriter writes them. A malformed number makes Double.Parse
		/// throw a FormatException, which is not a ReadDataException.
		/// </summary>
		public long ReadData(Object[] dataArray, long scansToRead)
		{
			int index = 0;
			for(int i=0; i<scansToRead; i++)
			{
                string s = m_dataStreamReader.ReadLine();
                if (s == null)
					return i;

                string[] valuesStr = s.Split(',');
                int offset = valuesStr.Length - NumberOfChannels;
                if (offset < 0 || s.Trim().Length == 0)
                    return i;
                for (int k = 0; k < NumberOfChannels; k++)
                {
                    // Values are stored scan-major: scan s, channel k goes to s × NumberOfChannels
                    // + k, so dataArray must hold scansToRead × NumberOfChannels entries. Example:
                    // a line "t,a,b" with 2 channels has offset 1 and yields a and b.
                    double value = Double.Parse(valuesStr[k+offset], System.Globalization.CultureInfo.InvariantCulture);
                    // Converted to each channel's element type so the boxed value matches that
                    // channel's ElementType.
                    dataArray[index++] = Convert.ChangeType(value, ChannelInfos[k].ElementType);
                }
			}

			return scansToRead;
		}

		public bool ReadToBuffer(long scansToRead)
		{
			long count = 0;
			
			try
			{
				count = ReadData(m_RawDataBuffer, scansToRead);
			}
			catch(ReadDataException e)
			{
				MessageBox.Show(e.Message, Application.ProductName);
			}
			finally 
			{
				// Fill with zeros the rest of the RawDataBuffer
				//
				if(count < scansToRead)
				{
					// The finally block runs on any exception, so padding and the buffer update
					// happen even when parsing fails. Padding starts after the last full scan:
					// with 3 of 5 scans read and 2 channels, entries 6 to 9 are set to zero.
					long pos = count * NumberOfChannels;
					for(long i=count; i<scansToRead; i++)
					{
						for(int j=0; j<NumberOfChannels; j++)
						{
							m_RawDataBuffer[pos] = Convert.ChangeType(0.0, ChannelInfos[j].ElementType);
							pos++;
						}
					}
				}

				// The buffer always receives scansToRead scans, and the clock always advances by
				// that many, whether they were read or padded; scansToRead must fit in the raw
				// array sized by InitializeFromInfo.
				Buffer.AddData(m_RawDataBuffer, scansToRead);
				Clock.CurrentScan += scansToRead;
			}

			// Returns true even at end of file; a short read shows only as the zero padding.
			return true;
		}

        #region IDataSupplier Members

        public DataChannelInfo[] ChannelInfos
        {
            get { return m_DataFormatInfo.ChannelInfos; }
        }

        public DataClock Clock
        {
            get { return m_Clock; }
        }

        public DataEvents Events
        {
            get { return m_Events; }
        }

        public uint ScansPerEpoch
        {
            get { return m_DataFormatInfo.ScansPerEpoch; }
        }

        Object[] IDataSupplier.GetNextData(out ArrayList timeBreaksList)
        {
            timeBreaksList = null;

            long scansToRead;

            try
            {
                scansToRead = m_DataFormatInfo.ScansPerEpoch;
                // A short read, including end of file, ends the supply with null, and the scans
                // read before it are not returned.
                if (ReadData(m_RawDataBuffer, scansToRead) != scansToRead)
                    return null; // End of file
            }
            catch (ReadDataException e)
            {
                MessageBox.Show(e.Message, Application.ProductName);
                return null;
            }

            // The exam times before and after advancing the clock bound the time breaks reported
            // with this epoch.
            DateTime oldExamTime = Clock.ExamDateTime;
            Clock.CurrentScan += m_DataFormatInfo.ScansPerEpoch;
            DateTime currExamTime = Clock.ExamDateTime;

            timeBreaksList = Clock.TimeBreaksInRange(oldExamTime, currExamTime);
            
            // Every call returns the same array, and the next call overwrites it, so callers must
            // use or copy it first.
            return m_RawDataBuffer;
        }

        public bool Live
        {
            get { return m_DataFormatInfo.Live; }
        }

        #endregion

        #region INavigate Members

        public void GetPositionAndSize(out long position, out long length)
        {
            if (IsWebFile())
            {
                // Over the web only the reported content length is known, and the position stays
                // 0.
                position = 0;
                length = m_fileLength;
                return;
            }

            // This is the base stream's position, which runs ahead of the lines consumed by
            // however much the StreamReader has buffered.
            position = m_dataStreamReader.BaseStream.Position;
            length = m_dataStreamReader.BaseStream.Length;
        }

        public bool Goto(DateTime dateTime)
        {
            long scan = Clock.DateTimeToScan(dateTime);
            return Goto(scan);
        }

        public bool Goto(long scan)
        {
            if (IsWebFile())
                return false;

            // Probably we need to do more checks here, but for 
            // now Ok.
            //
            long pos = scan * DataFormatInfo.BytesPerScan;
            // Buffered text from the old position must be discarded, or ReadLine would keep
            // returning it after the seek.
            m_dataStreamReader.DiscardBufferedData();
            m_dataStreamReader.BaseStream.Seek(pos, SeekOrigin.Begin);

            Clock.CurrentScan = scan;

            return true;
        }

        public long SizeInScans()
        {
            // Integer division drops a partial trailing scan: 1000 bytes at 16 bytes per scan
            // gives 62.
            return m_fileLength / DataFormatInfo.BytesPerScan;
        }
        #endregion

        #region Properties

        public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

        public string FilePath
		{
			get { return m_FilePath; }
		}

		public string ErrorMessage
		{
			get { return m_ErrorMessage; }
		}

		public int NumberOfChannels
		{
			get { return m_DataFormatInfo.ChannelInfos.Length; }
		}

        public bool Opened
        {
            // True once Open has created the readers, even if the stream has since been closed.
            get {return m_dataStreamReader != null || m_dataBinaryReader != null;}
        }

        public DataFormatInfo DataFormatInfo
        {
            get { return m_DataFormatInfo; }
        }

        public DataBufferT Buffer
        {
            get { return m_Buffer; }
        }
        #endregion

	}
}
