using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.CodeDom;
using System.Windows.Forms;
using FenreLin.BData;
using EegAnalyzersB.Interfaces;


namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for EegAnalyzer.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("6F39B5F1-29C5-433d-A21C-AC87CD6A1778")]
	public class EegAnalyzer : IRunAnalyzer
	{
		// event generated handler
		public event EventGeneratedHandler OnEventGenerated;

		// it allows application to communicate with client
		protected IRunAnalyzerEvents m_iRunAnalyzerEvents;
		// name of the analyzer
		protected string m_analyzerName;
		// the main analyzer form
		protected Form m_mainForm;
		// handle for the calling client window
		protected uint m_hClientWindow;
		// run mode
		protected RunAnalyzerMode m_mode;
		// run state
		protected RunAnalyzerState m_state;
		// exam technical information
		protected ExamTechInfo m_examTechInfo;
		// exam patient information
		protected ExamPatientInfo m_examPatientInfo;
		// patient information
		protected PatientInfo m_patientInfo;

		// events are fed by client in xml format. They are filtered
		// against events in the list
		protected string m_eventTypesToFeed = "Tech_Comment;Doctor_Comment;Time_Gap";

		// EEG data as fed from client
		protected DataBufferT m_eegBuffer;
		// EEG buffer size in seconds
		protected double m_eegBufferSizeInSec = 10.0;

		// processing tree data source (contains clock, channels, and events)
		protected AnalyzerDataSource m_dataSource;
		// EEG processing tree model entry point
		protected INode m_iNode;
		// root exam component (convenience pointer to the last node)
		protected ExamComponent m_rootExamComponent;

		// EEG panel where the EEG is drawn for review mode
		protected Panel m_screenEegPanel;

		// if we fed all the generated scans we use this value to
		// ensure that the currentScan is the las one fed. If we skip
		// frequencyScans for optimization purposes our currentRecordingScan
		// could be less then the last fed one
		protected uint m_currentScan = MAXSCAN;
		// current recording time in sec
		protected double m_currentTimeSec = Double.MaxValue;

		// number of scans analyzed
		protected uint m_scansAnalyzed;
		// number of scans before Drawing EEG
		protected uint m_scansInEpoch;

		// start time when the analyzer started running; used to compute speed
		protected DateTime m_startTime = DateTime.MinValue;
		// recording scans speed
		protected double m_speed;
		// recording start scan number
		protected uint m_startScan;

		// RunToolbar object
		protected RunToolbar m_runToolbar;

		// theMAXSCAN constant
		public static uint MAXSCAN = 0xFFFFFFFF;

		/// <summary>
		/// Class contructor.
		/// </summary>
		public EegAnalyzer()
		{
			m_mode = RunAnalyzerMode.Review;
			m_dataSource = new AnalyzerDataSource(this);
		}
		/// <summary>
		/// Class destructor.
		/// </summary>
		~EegAnalyzer()
		{

		}

		#region IRunAnalyzer properties and their accessors

		/// <summary>
		/// IRunAnalyzerEvents interface.
		/// Interface Property accessor.
		/// </summary>
		public IRunAnalyzerEvents IRunAnalyzerEvents
		{
			get
			{
				return m_iRunAnalyzerEvents;
			}
			set
			{
				m_iRunAnalyzerEvents = value;
			}
		}
		/// <summary>
		/// ExamTechInfo: all the information of the exam EEG hardware technical data.
		/// Property accessor.
		/// </summary>
		public ExamTechInfo ExamTechInfo
		{
			get
			{
				return m_examTechInfo;
			}
		}
		/// <summary>
		/// ExamPatientInfo: all the information of the exam EEG patient data.
		/// Property accessor.
		/// </summary>
		public ExamPatientInfo ExamPatientInfo
		{
			get
			{
				return m_examPatientInfo;
			}
		}
		/// <summary>
		/// PatientInfo: all the information of the exam EEG patient data.
		/// Property accessor.
		/// </summary>
		public PatientInfo PatientInfo
		{
			get
			{
				return m_patientInfo;
			}
		}
		/// <summary>
		/// EventTypesToFeed: by default we have events
		/// Tech_Comment and Doctor_Comment. To feed additional events,
		/// for example events when chart speed changes, the analyzer
		/// needs to specify which events should be feed to the analyzer.
		/// Property accessor.
		/// </summary>
		public string EventTypesToFeed
		{
			get
			{
				return m_eventTypesToFeed;
			}
			set
			{
				m_eventTypesToFeed = value;
			}
		}

		#endregion // IRunAnalyzer properties and their accessors

		#region Common EegAnalyzer properties and their accessors
		/// <summary>
		/// UseProcessingTreeModel indicates if the analyzer is using Data Processing
		/// object model. If it is true processing should be used else buffers need
		/// to be used with method FeedData to FeedEvents.
		/// Property accessor.
		/// </summary>
		public bool UseProcessingTreeModel
		{
			get
			{
				return (m_iNode != null);
			}
		}
		/// <summary>
		/// UseEegBuffer indicates if the analyzer is using direct
		/// feeding of EEG data. In this case EegBuffer needs to be
		/// passed to analyzer instance. In this case FeedData is used
		/// to fed data in this buffer continuously when play or step
		/// is selected.
		/// Property accessor.
		/// </summary>
		public bool UseEegBuffer
		{
			get
			{
				return (m_eegBuffer != null);
			}
		}
		/// <summary>
		/// EegBuffer - if the analyzer outside the processing tree
		/// the EEG data is fed into the EegBuffer with FeedData method
		/// and Eeg Events are fed in the EegBuffer.Events method with
		/// FeedEvents method. Property accessor.
		/// </summary>
		public DataBufferT EegBuffer
		{
			get
			{
				return m_eegBuffer;
			}
		}
		/// <summary>
		/// EegEvents property points to events DataEvents object;
		/// this is common method used by analyzer to access events.
		/// Property accessor.
		/// </summary>
		public DataEvents EegEvents
		{
			get
			{
				if (UseProcessingTreeModel)
				{
					return m_iNode.DataSource.Events;
				}
				else if (UseEegBuffer)
				{
					return m_eegBuffer.Events;
				}
				return null;
			}
		}
		/// <summary>
		/// INode interface pointer. Property accessor.
		/// </summary>
		public INode INode
		{
			get
			{
				return m_iNode;
			}
		}
		/// <summary>
		/// IDataSource interface pointer. Property accessor.
		/// </summary>
		public IDataSource IDataSource
		{
			get
			{
				return m_dataSource;
			}
		}
		/// <summary>
		/// EegBufferSizeInSec: size of the EEG buffer (in seconds) to create if
		/// analyzer is using EegBuffer. Property accessor.
		/// </summary>
		public double EegBufferSizeInSec
		{
			get
			{
				return m_eegBufferSizeInSec;
			}
			set
			{
				m_eegBufferSizeInSec = value;
			}
		}
		/// <summary>
		/// ScreenEegPanel is the panel where EEG is drawn for the review mode.
		/// It is used in client to layout the position of the analyzer panel.
		/// Property accessor.
		/// </summary>
		public Panel ScreenEegPanel
		{
			get
			{
				return m_screenEegPanel;
			}
			set
			{
				m_screenEegPanel = value;
			}
		}
		/// <summary>
		/// RunAnalyzerState of the analyzer. Property accessor.
		/// </summary>
		public RunAnalyzerState RunAnalyzerState
		{
			get
			{
				return m_state;
			}
			set
			{
				m_state = value;
			}
		}
		/// <summary>
		/// Name of the analyzer. Property accessor.
		/// </summary>
		public string Name
		{
			get
			{
				return m_analyzerName;
			}
			set
			{
				m_analyzerName = value;
			}
		}
		/// <summary>
		/// Operation mode. Property accessor.
		/// </summary>
		public RunAnalyzerMode AnalyzerMode
		{
			get
			{
				return m_mode;
			}
			set
			{
				m_mode = value;
			}
		}
		/// <summary>
		/// EegSampleRate in Hz. Property accessor.
		/// </summary>
		public double EegSampleRate
		{
			get
			{
				return m_examTechInfo.sampleRate;
			}
		}
		/// <summary>
		/// Speed (playback recording speed to capture speed factor). Property accessor.
		/// </summary>
		public double Speed
		{
			get
			{
				return m_speed;
			}
			set
			{
				m_speed = value;
			}
		}
		/// <summary>
		/// Number of scans in the epoch between two draw Eeg steps. Property accessor.
		/// </summary>
		public uint ScansInEpoch
		{
			get
			{
				return m_scansInEpoch;
			}
			set
			{
				m_scansInEpoch = value;
			}
		}
		/// <summary>
		/// RunToolbar object used in review mode.
		/// Property accessor.
		/// </summary>
		public RunToolbar RunToolbar
		{
			get
			{
				return m_runToolbar;
			}
			set
			{
				m_runToolbar = value;
			}
		}

		#endregion // Common EegAnalyzer properties and their accessors

		#region Common EegAnalyzer static utility helpers

		/// <summary>
		/// GetAssemblyDirectory gets an current assemly directory.
		/// </summary>
		/// <param name="none"></param>
		/// <returns>None</returns>
		public static string GetAssemblyDirectory()
		{
			return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
		}

		/// <summary>
		/// GetApplicationPath gets a path of the current assembly.
		/// Parameters: none.
		/// Return value: Application path string.
		/// </summary>
		public static string GetApplicationPath()
		{
			uint BUFSIZE = 256;
			byte[] chAppPath = new byte[BUFSIZE];
			// The module path is read as single-byte characters, each byte becoming one char, so
			// non-ASCII paths come out garbled; paths longer than 256 bytes are cut short.
			uint dwRet = WinApi.GetModuleFileName(0, chAppPath, BUFSIZE);
			if (dwRet != 0)
			{
				string strAppPath = "";
				for(int i=0; i<(int)dwRet; i++)
				{
					strAppPath += (char)chAppPath[i];
				}
				return strAppPath;
			}
			return "";
		}

		/// <summary>
		/// GetApplicationDirectory.
		/// Parameters: none.
		/// Return value: Application directory string.
		/// </summary>
		public static string GetApplicationDirectory()
		{
			return Path.GetDirectoryName(GetApplicationPath())
				+ Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// GetCurrentPath gets a current directory.
		/// Parameters: none.
		/// Return value: current directory string.
		/// </summary>
		public static string GetCurrentPath()
		{
			uint BUFSIZE = 256;
			byte[] chCurrentPath = new byte[BUFSIZE];
			uint dwRet = WinApi.GetCurrentDirectory(BUFSIZE, chCurrentPath);
			if (dwRet != 0)
			{
				string strCurrentPath = "";
				for(int i=0; i<dwRet; i++)
				{
					strCurrentPath += (char)chCurrentPath[i];
				}
				return strCurrentPath;
			}
			return "";
		}

		// characters we want to be trimmed in out parsing
        private static char[] charsToTrim = { '\r', '\n', '\a', '\t', ' ', '-' };

		/// <summary>
		/// ChannelNameToElectrodeNames.
		/// Parameters: chName - channel name,
		///		elPosName - positive electrode name for output
		///		elNegName - negative electrode name for output.
		/// Return value: true for bipolar channel, otherwise false.
		/// Remarks: convert channel name to electrode names. If
		/// channel name is electrode name then it contains only
		/// positive not negative one.
		/// </summary>
		public static bool ChannelNameToElectrodeNames(string chName,
			ref string elPosName, ref string elNegName)
		{
			// The split happens at the first '-': "Fp1-F3" gives "Fp1" and "F3". Spaces, tabs and
			// line breaks are trimmed.
			elPosName = chName;
			elNegName = "";

			// find if negtive electrode presnet
			int minusIndex = elPosName.IndexOf("-");
			if (minusIndex != -1)
			{
				// split in two electrodes
				elNegName = elPosName.Substring(minusIndex);
				elNegName = elNegName.Trim(charsToTrim);
				elPosName = elPosName.Substring(0, minusIndex);
				elPosName = elPosName.Trim(charsToTrim);
				return true;
			}

			return false;
		}

		/// <summary>
		/// GetIndex.
		/// Parameters: name - string name of the element,
		///		names - array of nombers.
		/// Return value: index in the array or -1 if erorr.
		/// </summary>
		public static int GetIndex(string name, string[] names)
		{
			for (int i=0; i<names.Length; i++)
			{
				Debug.Assert(names[i] != null, "Unexpected null in names array");
				if (names[i] == name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// ReadInt16.
		/// Parameters: bytes - byte array,
		///		pos - 16 bit position in the array.
		/// Return value: UInt16 number from bytes.
		/// </summary>
		public static Int16 ReadInt16(byte[] bytes, ulong pos)
		{
			// NOTE
			// we cannot use BitConverter here since Compact Framework
			// does not support this class in CF 2.0 version
			return (Int16)(bytes[(int)pos] + bytes[(int)(pos+1)]*256);
		}

		/// <summary>
		/// ReadInt32.
		/// Parameters: bytes - byte array,
		///		pos - 32 bit position in the array.
		/// Return value: UInt32 number from bytes.
		/// </summary>
		public static long ReadInt32(byte[] bytes, ulong pos)
		{
			// NOTE
			// we cannot use BitConverter here since Compact Framework
			// does not support this class in CF 2.0 version
			return (Int32)(bytes[(int)pos]
				+ bytes[(int)(pos+1)]*256
				+ bytes[(int)(pos+2)]*256*256
				+ bytes[(int)(pos+3)]*256*256*256);
		}

		/// <summary>
		/// DateTimeFromSystemTime
		/// Convert from System Time as 32-bit seconds from Epoch to DateTime
		/// Parameters: systemTime - system time
		/// Return value: DateTime. 
		/// </summary>
		public static DateTime DateTimeFromSystemTime(int systemTime)
		{
			System.DateTime epoch1601 = System.DateTime.Parse("01/01/1601");
			System.DateTime epoch1970 = System.DateTime.Parse("01/01/1970");
			System.TimeSpan diff = epoch1970.Subtract(epoch1601);
			long epoch1601DiffSec = (long)diff.TotalSeconds;

			// Seconds since 1970 are shifted to seconds since 1601 and scaled to 100 ns ticks for
			// FILETIME. Both epochs are parsed with the current culture.
			long fileTime = (systemTime + epoch1601DiffSec)*10000000;
			return DateTime.FromFileTimeUtc(fileTime);
		}

		#endregion // Common EegAnalyzer static utility helpers


		#region Misc Public Methods
		/// <summary>
		/// GiveFocusToClient
		/// </summary>
		public void GiveFocusToClient()
		{
			if (m_hClientWindow == 0)
			{
				return;
			}
			if (m_iRunAnalyzerEvents == null)
			{
				return;
			}

			try
			{
				m_iRunAnalyzerEvents.OnGiveFocusToClient();
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}
		#endregion // Misc Public Methods

		#region Utilities
		/// <summary>
		/// AllCombinations
		/// Generate all combinations of Int16 sorted arrays of k elements from the
		///		set of Int16 numbers from n1 to n2
		///		Example: AllCombinations(3, 2, 4) generates {{2, 3, 4}}
		///		Example: AllCombinations(3, 1, 4) generates {{1, 2, 3}, {1, 2, 4}, {1, 3, 4}, {2, 3, 4}}
		/// Parameters: k - number of elements in each array in generated set,
		///		n1 - generating naumber of set start,
		///		n2 - generating naumber of set end.
		/// Return value: ArrayList containing Int16 arrays of generated combinations.
		/// </summary>
		public static ArrayList AllCombinations(Int16 k, Int16 n1, Int16 n2)
		{
			ArrayList theSet = new ArrayList();

			// if k==0 return empty array
			if (k == 0)
			{
				ArrayList arr = new ArrayList();
				theSet.Add(arr);
				return theSet;
			}

			// Base case: when k equals the range size, the only combination is the whole range.
			// Each array is built by inserting at the front on the way back, so its elements come
			// out in ascending order, for example {2,3,4}.
			if (k == n2-n1+1)
			{
				ArrayList arr = new ArrayList();
				// last set
				// k == n2-n1, n2-n1+1-k=1
				for(Int16 j=n1; j<=n2; j++)
				{
					arr.Add(j);
				}
				theSet.Add(arr);
				return theSet;
			}

			// i can go no higher than n2-k+1 so that k-1 larger numbers remain after it.
			for(Int16 i=n1; i<=n2-k+1; i++)
			{
				// recursive call to generate following sets
				ArrayList restOfTheSet = AllCombinations((Int16)(k-1), (Int16)(i+1), n2);

				// append i element to each previous result and add to the result
				foreach(ArrayList arr in restOfTheSet)
				{
					arr.Insert(0, i);
					theSet.Add(arr);
				}
			}
			return theSet;
		}

		/// <summary>
		/// AllCombinationsNumber
		/// Counts all combinations of Int16 sorted arrays of k elements from the
		///		set of Int16 numbers of n elements
		///		Example: AllCombinationsNumber(3, 4) returns 4
		/// Parrameters: k - number of elements in each array in generated set,
		///		n - number of elements in the set.
		/// Return value: number of elements of the set.
		/// </summary>
		public static int AllCombinationsNumber(Int16 k, Int16 n)
		{
			long divident = 1;
			long divisor = 1;
			// n!/(n-k)! divided by k!: k=3, n=4 gives 24/6 = 4. The long products can overflow for
			// large n.
			for (int i=n; i>n-k; i--)
			{
				divident *= i;
			}
			for (int i=1; i<=k; i++)
			{
				divisor *= i;
			}
			return (int)(divident/divisor);
		}

		// most common format of the time span is HH:MM:SS.fraction -
		// however C# TimeSpan.Parse overruns at 24 hour
		private static char[] charToTrimInTimeSpanParse = new char[] {' ', '-'};

		/// <summary>
		/// ElapsedTimeStringToDouble
		/// Convert days, HH:MM:SS.fraction strings or plain double to
		/// 	double value in seconds.
		/// Parameters: text - string,
		///		timeMode - output time mode if it is plain double or TimeSpan.
		/// Return value: double values in seconds.
		/// </summary>
		public static double ElapsedTimeStringToDouble(string text, ref TimeMode timeMode)
		{
			// check if it is TimeSpan or double
			string str = text;
			double elapsedTimeSec = 0.0;
			int index = str.IndexOf(':');
			if (index != -1)
			{
				// it is TimeSpan
				TimeSpan ts = TimeSpan.FromSeconds(0.0);

				try
				{
					ts = System.TimeSpan.Parse(str);
				}
				catch
				{
					// TimeSpan.Parse rejects hours of 24 or more, so the leading hours are folded
					// into days: "25:30:00" becomes "1.1:30:00". A second failure leaves 0
					// seconds.
					string hoursText = str.Substring(0, index);

					int hours = int.Parse(hoursText);
					int extraDays = hours/24;
					hours %= 24;

					str = extraDays.ToString() + "." + hours.ToString() + str.Substring(index);
					try
					{
						ts = System.TimeSpan.Parse(str);
					}
					catch
					{
					}
				}

				elapsedTimeSec = ts.TotalSeconds;
				timeMode = TimeMode.ElapsedTimeSpan;
			}
			else
			{
				// it is double
				try
				{
					// A string that cannot be parsed yields 0.0 silently.
					elapsedTimeSec = Double.Parse(str);
				}
				catch
				{
				}
				timeMode = TimeMode.ElapsedSeconds;
			}

			return elapsedTimeSec;
		}

		/// <summary>
		/// ElapsedTimeToString
		/// Convert elapsedTime double value to the string based on
		/// 	timeMode - double seconds or HH:MM:SS.fraction.
		/// Parameters: elapsedTime - elapsed time in seconds,
		///		timeMode - time mode indicating if it should be doubel or TimeSpan string.
		/// Return value: string of the elapsed time.
		/// </summary>
		public static string ElapsedTimeToString(double elapsedTime, TimeMode timeMode)
		{
			string strTime = "";

			switch (timeMode)
			{
			case TimeMode.ElapsedSeconds:
				// The "#" format renders 0 as an empty string, so that case is replaced with "0".
				strTime = elapsedTime.ToString("######.##");
				if (strTime == "")
				{
					strTime = "0";
				}
				break;
			case TimeMode.ElapsedTimeSpan:
				TimeSpan timeSpan = TimeSpan.FromSeconds(elapsedTime);
				strTime = timeSpan.ToString();
				break;
			}

			return strTime;
		}

		#endregion // Utilities

		#region Common EegAnalyzer Private Methods

		/// <summary>
		/// SetupDataSourceClock.
		/// Setup local data source clock to be based on the passed
		/// 	current exam scan and elapsed time in seconds.
		/// Parameters: examScan and examElapseSec out is exam current scan and elapsed seconds.
		/// Return value: DateTime StartDateTime of the exam.
		/// </summary>
		protected DateTime SetupDataSourceClock(out uint examScan, out double examElapsedSec)
		{
			// current display elapsed time
			IRunAnalyzerEvents.OnGetPosition(out examScan, out examElapsedSec);
			// The host reports position in milliseconds; the rest of the class works in seconds.
			examElapsedSec /= 1000.0;

			// start time of the exam
			DateTime examStartDateTime = m_examTechInfo.BeginDateTime;

			// create DataClock implementation of interface IClock
			m_dataSource.Clock = new DataClock(examStartDateTime, m_examTechInfo.sampleRate);
			return examStartDateTime.AddSeconds(examElapsedSec);
		}

		/// <summary>
		/// GetLabels.
		/// Get channel labels
		/// </summary>
		protected string[] GetLabels()
		{
			string[] labels = new string[m_examTechInfo.channels.Length];
			for (int i=0; i<labels.Length; i++)
			{
				labels[i] = m_examTechInfo.channels[i].name;
			}
			return labels;
		}

		/// <summary>
		/// GetSpeed.
		/// Determine current speed: recording time/processing time.
		/// </summary>
		protected double GetSpeed(uint endScan)
		{
			if (m_startTime == DateTime.MinValue)
			{
				return 0.0;
			}

			// miliseconds of recording time
			double recMs = (endScan - m_startScan)*1000.0/m_examTechInfo.sampleRate;
			// miliseconds of processing time
			double procMs = DateTime.Now.Subtract(m_startTime).TotalMilliseconds;
			// the speed factor: 1.0 real-time, 2.0 double speed fast forward
			// 0.5 half speed fast forward etc
			double speed = recMs/procMs;

			return speed;
		}

		/// <summary>
		/// CreateEegBuffer
		/// Create EEG Buffer in the analyzer instance.
		/// Parameters: buffSizeSec - buffer size in seconds; if 0.0 keep
		///    existing size for the last buffer.
		/// </summary>
		protected void CreateEegBuffer(double buffSizeSec)
		{
			// A size of 0.0 reuses the last size, which defaults to 10 seconds.
			if (buffSizeSec != 0.0)
			{
				m_eegBufferSizeInSec = buffSizeSec;
			}

			// construct EEG buffer
			m_eegBuffer = new DataBufferT("EEGdata", m_eegBufferSizeInSec);

			DateTime startDateTime = m_examTechInfo.BeginDateTime;
			m_eegBuffer.Clock = new DataClock(startDateTime, m_examTechInfo.sampleRate);
			m_eegBuffer.Events = new DataEvents();

			// create channels
			CreateDataChannels();
		}
		/// <summary>
		/// CreateDataChannels
		/// Create DataChannel and add them to EegBuffer.
		/// </summary>
		protected void CreateDataChannels()
		{
			Int16 chInd = 0;
			for (chInd=0; chInd<m_examTechInfo.channels.Length; chInd++)
			{
				Channel ch = m_examTechInfo.channels[chInd];
				string name = ch.name;
				DataChannelInfo chInfo
					= new DataChannelInfo(name, ch.sampleRate, "uV", ch.uvPerBit, typeof(float));
				DataChannel dataChannel
					= new DataChannel(m_eegBuffer.SizeInScans, chInd, chInfo);
				// set selected chInfo in ChannelInfo
				dataChannel.ChannelInfo.Selected =
					(Array.IndexOf(m_examTechInfo.chChecked, chInd) != -1);
				m_eegBuffer.AddDataChannel(dataChannel);
			}
		}
		/// <summary>
		/// CreateDataChannelsChecked
		/// Create DataChannel from checked channels only and add them to EegBuffer.
		/// </summary>
		protected void CreateDataChannelsChecked()
		{
			// use indexes of checked channels
			for(int i=0; i<m_examTechInfo.chChecked.Length; i++)
			{
				// chChecked holds indexes into channels; each must be within channels' bounds or
				// the lookup throws.
				Int16 chInd = m_examTechInfo.chChecked[i];
				string name = m_examTechInfo.channels[chInd].name;
				DataChannelInfo chInfo
					= new DataChannelInfo(name,
					m_examTechInfo.channels[chInd].sampleRate, "uV",
					m_examTechInfo.channels[chInd].uvPerBit, typeof(float));
				DataChannel dataChannel
					= new DataChannel(m_eegBuffer.SizeInScans, chInd, chInfo);
				m_eegBuffer.AddDataChannel(dataChannel);
			}
		}

		/// <summary>
		/// StartProcessing.
		/// Start processing with the current clock time.
		/// </summary>
		protected void StartProcessing()
		{
			if (m_rootExamComponent == null)
			{
				return;
			}
			// a paused tree resumes with the clock it has
			INode root = m_rootExamComponent.Analyzer.Filter;
			if (root.ProcessingState == DataProcessingState.Paused)
			{
				root.ResumeProcessing(m_dataSource.Clock.GetDateTime(m_currentScan));
				return;
			}
			// get current exam scan, current elapsed time, and setup datasource clock
			DateTime currentDateTime = SetupDataSourceClock(out m_currentScan, out m_currentTimeSec);
			m_startScan = m_currentScan;

			// get current sample
			if (m_dataSource.Clock.IsItTimeBreak(m_currentScan, m_currentTimeSec))
			{
				// get elapsed seconds before time gap
				double elapsedSec = m_dataSource.Clock.GetElapsedSecondsWithBreaks(m_currentScan);
				// we should have this same value as currentTimeSec
				double gapSec = m_currentTimeSec - elapsedSec;
				m_dataSource.Clock.AddTimeBreak(m_currentScan, m_currentTimeSec);
				DateTime dt = m_dataSource.Clock.ScanToDateTime(m_currentScan);
				ArrayList timeBreaks = new ArrayList(new TimeBreak[] {new TimeBreak(m_iNode.Clock, dt, gapSec) });
				m_iNode.AddTimeBreaks(timeBreaks);
			}

			((NodeImpl)m_rootExamComponent.Analyzer.Filter).StartProcessing(currentDateTime);
		}
		/// <summary>
		/// PauseProcessing.
		/// Pause processing tree.
		/// </summary>
		protected void PauseProcessing()
		{
			if (m_rootExamComponent == null)
			{
				return;
			}
			// we need current scan to be consistent with EEG
			// because client does not know exactly scan on which,
			// playback was stopped
			m_startScan = m_currentScan;
			DateTime currentDateTime = m_dataSource.Clock.GetDateTime(m_currentScan);
			((NodeImpl)m_rootExamComponent.Analyzer.Filter).PauseProcessing(currentDateTime);
		}
		#endregion // Common EegAnalyzer Private Methods

		#region IRunAnalyzer Public Methods

		/// <summary>
		/// InitializeAnalyzer: User has installed analyzer and is about to
		/// start it.
		/// Parameters: None
		/// Return value: GENERIC_BOOL_RESULT (TRUE for true, FALSE for false, 
		/// ERROR_FAIL if it encounters an error)
		/// </summary>
		public virtual int InitializeAnalyzer()
		{
			// need to override - Analyzer specific
			return 1;
		}

		/// <summary>
		/// ReleaseAnalyzer: User wants to uninstall analyzer (app finds it just
		/// before completion).
		/// Parameters: None
		/// Return value: none
		/// </summary>
		public virtual void ReleaseAnalyzer()
		{
			// need to override - Analyzer specific
		}

		/// <summary>
		/// OpenAnalyzer.
		/// Called by client to open the analyzer.
		/// Parameters:
		/// 	hWnd - client window needed to VST client to register analyzer form as child window,
		/// 	mode - mode for running analyzer (Record or Review).
		/// Return value: GENERIC_RESULT. 
		/// </summary>
		public virtual int OpenAnalyzer(int hWnd, int mode)
		{
			if (m_mainForm == null)
			{
				return 1;
			}
			// convert hwnd of EegTraceWindow in passed CWnd* into external HWND of VST
			m_hClientWindow = (uint)hWnd;		// incoming hWnd belongs to EegTraceWindowView

			// Bit 1 of mode selects acquisition; bit 256 selects a modal dialog, and that bit is
			// checked only when there is no parent window.
			if ((mode  & 1) == 0)
			{
				m_mode = RunAnalyzerMode.Review;
			}
			else
			{
				m_mode = RunAnalyzerMode.Acquisition;
				if (m_runToolbar != null)
				{
					m_runToolbar.HideReviewOnlyControls();
				}
			}

			if (m_hClientWindow != 0)
			{
				// if the Client wants us to use it as a parent
				m_mainForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				// make this CodReviewForm a child of the Client window

				uint ourWindowHandle = (uint)m_mainForm.Handle.ToInt32();

				// set the parent
				WinApi.SetParent(ourWindowHandle, m_hClientWindow);

				// position at the origin of the client window
				m_mainForm.Location = new System.Drawing.Point(0, 0);

				ResizeAnalyzerWindow();
				m_mainForm.Show();
			}
			else
			{
				// stand-alone case - that is, we have no parent.
				m_mainForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
				m_mainForm.MaximizeBox = true;
				m_mainForm.MinimizeBox = true;
				m_mainForm.ShowInTaskbar = true;
				if (!m_mainForm.Visible)
				{
					// show modeless
					if ((mode & 256) == 0)
					{
						m_mainForm.Show();
					}
					// show modal
					else
					{
						// ShowDialog blocks until the form closes, so OpenAnalyzer does not return
						// to the client before then.
						m_mainForm.ShowDialog();
					}
				}
				else
				{
					// just activate
					m_mainForm.Activate();
				}
			}

			return 1;
		}

		/// <summary>
		/// CloseAnalyzer.
		/// Called by client to close the analyzer.
		/// </summary>
		public virtual void CloseAnalyzer()
		{
			if (m_mainForm != null)
			{
				m_mainForm.Close();
			}
		}

		/// <summary>
		/// ResizeAnalyzerWindow.
		/// Resize analyzer window.
		/// </summary>
		public virtual void ResizeAnalyzerWindow()
		{
			if (m_hClientWindow == 0)
			{
				return;
			}

			WinApi.RECT rtClient = new WinApi.RECT();
			WinApi.GetWindowRect(m_hClientWindow, ref rtClient);
			System.Drawing.Rectangle rcClient = new Rectangle(rtClient.left, rtClient.top,
				rtClient.right-rtClient.left+1, rtClient.bottom-rtClient.top+1);

			m_mainForm.Size = new Size(rcClient.Width, rcClient.Height);
			m_mainForm.Focus();

		}

		/// <summary>
		/// GetAnalyzerName.
		/// Get analyzer name.
		/// </summary>
		public virtual string GetAnalyzerName()
		{
			return m_analyzerName;
		}

		/// <summary>
		/// FeedData.
		/// Called by client to pass EEG data to analyzer
		/// Parameters:
		///		numberOfArrayElements - number of elements in the passed data array;
		///		dataArray - data array to be fed,
		///		examScanNumber - should be scanNumber of data array beginning,
		///		timeSec - elapsed time in sec since the exam beginning.
		/// Return value: GENERIC_RESULT.
		/// </summary>
		public virtual int FeedData(int numberOfArrayElements, [MarshalAs(UnmanagedType.LPArray,
									   SizeParamIndex=0)] Single[] dataArray,
										uint examScanNumber, double timeSec)
		{
			// m_startTime equals DateTime.MinValue only before the first block after construction
			// or ResetAnalyzer, so the tree's clock start is re-anchored once per run to the exam
			// time of the first fed sample. The EEG buffer's clock counts exam scans, so it stays
			// at the exam's begin.
			if (m_startTime == DateTime.MinValue)
			{
				// m_startTime is the time the first block came, which GetSpeed subtracts from
				// DateTime.Now.
				m_startTime = DateTime.Now;
				
				// Make sure the clock start time is updated.
				if (UseProcessingTreeModel)
				{
					m_iNode.Clock.StartDateTime = m_examTechInfo.BeginDateTime.AddSeconds(timeSec);
				}
			}

			// compute number of scans in the passed data (already filtered in Client
			// with frequency filter in csEegDataAnalyzer::Feed
			System.UInt32 numberOfScansFed = (System.UInt32)(numberOfArrayElements/m_examTechInfo.Nchan);

			// update data source current clock's scan to currently fed scan
			m_currentScan = examScanNumber + numberOfScansFed;
			m_state = RunAnalyzerState.Running;

			if (UseProcessingTreeModel)
			{
				// we are using processing tree
				m_iNode.FeedData(dataArray, numberOfScansFed);
			}
			else if (UseEegBuffer)
			{
				// we are using EEG buffer - add data, update the clock's current scan
				m_eegBuffer.AddData(dataArray, numberOfScansFed);
				m_eegBuffer.Clock.CurrentScan = m_currentScan;
				m_scansAnalyzed += numberOfScansFed;
				// m_scansAnalyzed is a running total, so DrawStep fires only when a fed block
				// lands exactly on a multiple of m_scansInEpoch; a block that steps over the
				// multiple skips that draw. If m_scansInEpoch is still zero the modulo throws
				// DivideByZeroException, so SetExamTechInfo must have set it before data arrives
				// in buffer mode.
				if ((m_scansAnalyzed % m_scansInEpoch) == 0) // time to display part of filtered Eeg
				{
					DrawStep();
				}
			}
			return 1;
		}

		/// <summary>
		/// FeedOneEvent.
		/// Called by client to pass one event to analyzer.
		/// Parameter: eventStringXml - event serialized in xml string.
		/// Return value: GENERIC_RESULT.
		/// </summary>
		public virtual int FeedOneEvent(string eventStringXml)
		{
			// when passing remove end '\0' character
			eventStringXml = eventStringXml.TrimEnd(new char[] {'\0'});
			EegEvent ev = EegEvent.DeserializeXml(eventStringXml);
			// feed events from startScan onward
			if (ev.scan < m_startScan)
			{
				return 1;
			}

			long scan = ev.scan;

			// body string pass epoch values
			string body = null;

			if (UseProcessingTreeModel)
			{
				if (OnEventGenerated != null)
				{
					// The elapsed time is read before AddTimeBreak, so the gap is measured against
					// the clock without this break. For example, clock elapsed 120 s at the scan
					// and event time 150 s gives a 30 s gap.
					double currentElapsedSec = m_dataSource.Clock.GetElapsedSecondsWithBreaks(scan);

					// handle Time Gap event here and convert it to TimeBreak event
					if (ev.type == "Time_Gap")
					{
						// compute gap
						double gapSec = ev.time - currentElapsedSec;
						m_dataSource.Clock.AddTimeBreak(scan, ev.time);
						DateTime dt = m_dataSource.Clock.ScanToDateTime(scan);
						ArrayList timeBreaks = new ArrayList(new TimeBreak[] {new TimeBreak(m_iNode.Clock, dt, gapSec) });
						m_iNode.AddTimeBreaks(timeBreaks);

						body = gapSec.ToString();
						// change to time_break event and fill body and text
						ev.type = "TimeBreak";
						ev.text = "Sample: " + body;
					}

					// change doctor_comment to seizure event if type is seizure
					if (ev.type == "Doctor_Comment")
					{
						if (ev.text.StartsWith("Seizure", StringComparison.OrdinalIgnoreCase))
						{
							ev.type = "Seizure";
						}
						else if (ev.text.StartsWith("Corrupted Data", StringComparison.OrdinalIgnoreCase))
						{
							// Only this single-event path in tree mode maps "Corrupted Data"
							// comments; FeedEvents and buffer mode map only "Seizure".
							ev.type = "CorruptedData";
						}
					}

					if (ev.source == "")
					{
						ev.source = "EEG exam";
					}

					// based on the event scan and elapsed seconds construct the dateTime,
					//	using DataSource Clock that supports time breaks
					var startDateTime = m_dataSource.Clock.StartDateTime;
					// The event time is the exam elapsed seconds sent by the client added to the
					// clock start, not a value converted from the scan number.
					var examDateTime = startDateTime.AddSeconds(ev.time);

					var dataEvent = new DataEvent(examDateTime, ev.type, null, ev.source, ev.text);
					dataEvent.body = body;
					// In tree mode events reach only subscribers of OnEventGenerated; when nothing
					// is subscribed, the event is dropped entirely, time breaks included.
					OnEventGenerated(dataEvent);
				}
			}
			else if (UseEegBuffer)
			{
				// handle Time Gap event here and convert it to TimeBreak event                    
				if (ev.type == "Time_Gap")
				{
					// get elapsed seconds with breaks at the event scan
					double eventElapsedSec = m_eegBuffer.Clock.GetElapsedSecondsWithBreaks(scan);
					// compute gap
					double gapSec = ev.time - eventElapsedSec;
					body = gapSec.ToString();
					m_eegBuffer.Clock.AddTimeBreak(scan, ev.time);
					// change to time_break event and fill body and text
					ev.type = "TimeBreak";
					ev.text = "Sample: " + body;
				}

				// change doctor_comment to seizure event if type is seizure
				if (ev.type == "Doctor_Comment")
				{
					if (ev.text.StartsWith("Seizure", StringComparison.OrdinalIgnoreCase))
					{
						ev.type = "Seizure";
					}
				}

				if (ev.source == "")
				{
					ev.source = "EEG exam";
				}

				// based on the event scan and elapsed seconds construct the dateTime,
				var examDateTime = m_eegBuffer.Clock.StartDateTime.AddSeconds(ev.time);

				var dataEvent = new DataEvent(examDateTime, ev.type, null, ev.source, ev.text);
				dataEvent.body = body;
				// Duplicate events with identical content are not stored twice, so the client may
				// send the same events again after a seek.
				EegEvents.AddEventIfUniqueByContent(dataEvent);
			}

			return 1; 
		}

		/// <summary>
		/// FeedEvents.
		/// Called by client to pass Events to analyzer.
		/// Parameter: eventsStringXml - events serialized in xml string.
		/// Return value: GENERIC_RESULT.
		/// </summary>
		public virtual int FeedEvents(string eventsStringXml)
		{
			// when passing remove end '\0' character
			eventsStringXml = eventsStringXml.TrimEnd(new char[] {'\0'});
			EegEvent[] evs = EegEvent.DeserializeEventsXml(eventsStringXml);
			foreach (EegEvent ev in evs)
			{
				// feed events from startScan onward
				if (ev.scan < m_startScan)
				{
					continue;
				}

				long scan = ev.scan;

				// body string pass epoch values
				string body = null;

				if (UseProcessingTreeModel)
				{
					if (OnEventGenerated != null)
					{
						double currentElapsedSec = m_dataSource.Clock.GetElapsedSecondsWithBreaks(scan);

						// handle Time Gap event here and convert it to TimeBreak event
						if (ev.type == "Time_Gap")
						{
							// compute gap
							double gapSec = ev.time - currentElapsedSec;
							m_dataSource.Clock.AddTimeBreak(scan, ev.time);
							DateTime dt = m_dataSource.Clock.ScanToDateTime(scan);
							ArrayList timeBreaks = new ArrayList(new TimeBreak[] {new TimeBreak(m_iNode.Clock, dt, gapSec) });
							m_iNode.AddTimeBreaks(timeBreaks);

							body = gapSec.ToString();
							// change to time_break event and fill body and text
							ev.type = "TimeBreak";
							ev.text = "Sample: " + body;
						}

						// change doctor_comment to seizure event if type is seizure
						if (ev.type == "Doctor_Comment")
						{
							if (ev.text.StartsWith("Seizure",
								StringComparison.OrdinalIgnoreCase))
							{
								ev.type = "Seizure";
							}
						}

						if (ev.source == "")
						{
							ev.source = "EEG exam";
						}

						// based on the event scan and elapsed seconds construct the dateTime,
						//	using DataSource Clock that supports time breaks
						var startDateTime = m_dataSource.Clock.StartDateTime;
						var examDateTime = startDateTime.AddSeconds(ev.time);

						var dataEvent = new DataEvent(examDateTime, ev.type, null, ev.source, ev.text);
						dataEvent.body = body;
						OnEventGenerated(dataEvent);
					}
				}
				else if (UseEegBuffer)
				{
					// handle Time Gap event here and convert it to TimeBreak event                    
					if (ev.type == "Time_Gap")
					{
						// get elapsed seconds with breaks at the event scan
						double eventElapsedSec = m_eegBuffer.Clock.GetElapsedSecondsWithBreaks(scan);
						// compute gap
						double gapSec = ev.time - eventElapsedSec;
						body = gapSec.ToString();
						m_eegBuffer.Clock.AddTimeBreak(scan, ev.time);
						// change to time_break event and fill body and text
						ev.type = "TimeBreak";
						ev.text = "Sample: " + body;
					}
					// change doctor_comment to seizure event if type is seizure
					if (ev.type == "Doctor_Comment")
					{
						if (ev.text.StartsWith("Seizure",
							StringComparison.OrdinalIgnoreCase))
						{
							ev.type = "Seizure";
						}
					}

					if (ev.source == "")
					{
						ev.source = "EEG exam";
					}

					// based on the event scan and elapsed seconds construct the dateTime,
					var examDateTime = m_eegBuffer.Clock.StartDateTime.AddSeconds(ev.time);

					var dataEvent = new DataEvent(examDateTime, ev.type, null, ev.source, ev.text);
					dataEvent.body = body;
					EegEvents.AddEventIfUniqueByContent(dataEvent);
				}
			}

			return 1; 
		}

		/// <summary>
		/// StartAnalyzer.
		/// Called by client to start analyzer.
		/// </summary>
		public virtual int StartAnalyzer()
		{
			if (UseProcessingTreeModel)
			{
				// first create startGenerators in order to generate
				//	waveforms and epochs
				// we need to first start filters so generators have
				//	proper start clock
				StartProcessing();
			}
			else
			{
				// if not EegBuffer create
				CreateEegBufferIfNeeded(0.0);
			}
			// m_runToolbar is dereferenced with no null check, so a toolbar must be assigned
			// before the client starts or stops the analyzer.
			m_runToolbar.SetRunState(RunAnalyzerState.Running);
			RunAnalyzerState = RunAnalyzerState.Running;
			return 1;
		}
		/// <summary>
		/// CreateEegBufferIfNeeded.
		/// Create EEG Buffer in the analyzer instance if needed
		/// 	For example for simulated job
		/// Parameters: buffSizeSec - buffer size in seconds; if 0.0 keep
		///    existing size for the last buffer.
		/// </summary>
		/// 
		public void CreateEegBufferIfNeeded(double buffSizeSec)
		{
			// A new buffer is created when none exists or when a different nonzero size is asked
			// for; a size of 0.0 never replaces an existing buffer.
			if ( (this.m_eegBuffer == null)
				|| (m_eegBufferSizeInSec != buffSizeSec) && (buffSizeSec != 0.0) )
			{
				CreateEegBuffer(buffSizeSec);
			}
		}

		/// <summary>
		/// StopAnalyzer.
		/// Called by client to stop analyzer.
		/// </summary>
		public virtual int StopAnalyzer()
		{
			m_runToolbar.SetRunState(RunAnalyzerState.Paused);
			RunAnalyzerState = RunAnalyzerState.Paused;
			if (UseProcessingTreeModel)
			{
				// first pause processing
				PauseProcessing();
			}
			return 1;
		}

		/// <summary>
		/// SetExamTechInfo.
		/// Called by client to fed exam technical information.
		/// Parameter: examTechInfoStringXml - exam technical information serialized in xml string.
		/// Return value: GENERIC_RESULT
		///		GENERIC_TRUE - analyzer window should be repainted to reflect the new spec,
		///		GENERIC_FALSE - otherwise.
		/// </summary>
		public virtual int SetExamTechInfo(string examTechInfoStringXml)
		{
			ExamTechInfo examTechInfo = ExamTechInfo.DeserializeXml(examTechInfoStringXml);
			int compare = 0;

			if (UseProcessingTreeModel)
			{
				// While the tree is reset, the new settings are only stored; the epoch size is
				// computed once, when it is still zero.
				if (m_iNode.ProcessingState != DataProcessingState.Reset)
				{
					// initialize with running state
					RunAnalyzerState runState = this.RunAnalyzerState;
					// compare if to change
					compare = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
					if (compare != 0)
					{
						// save new examInfo
						m_examTechInfo = examTechInfo;
						// some params require that all data sources are reset
						if ( ((compare & (int)ExamTechInfoDifference.Montage) != 0)
							|| ((compare & (int)ExamTechInfoDifference.CheckedChannels) != 0)	)
						{
							if (this.RunAnalyzerState == RunAnalyzerState.Running)
							{
								StopAnalyzer();
							}
							ResetAnalyzer();
							if (runState == RunAnalyzerState.Running)
							{
								StartAnalyzer();
							}
						}
					}					
				}
				else
				{
					// initialize with running state
					// compare if to change
					compare = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
					if (compare != 0)
					{
						// save new examInfo
						m_examTechInfo = examTechInfo;
					}
					// compute display scan epoch to display EEG at
					if ( (m_scansInEpoch == 0) && (m_examTechInfo != null) )
					{
						// Scans per draw epoch: sample rate 256 with 4 epochs per second gives 64.
						// The fraction is truncated toward zero.
						m_scansInEpoch = (uint)(m_examTechInfo.sampleRate/m_examTechInfo.epochsPerSecond);
					}
				}
			}
			else if (UseEegBuffer)
			{
				// initialize with running state
				RunAnalyzerState runState = this.RunAnalyzerState;
				// compare if to change
				compare = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
				if (compare != 0)
				{
					// save new examInfo
					m_examTechInfo = examTechInfo;

					if ( (compare & (int)ExamTechInfoDifference.Montage) != 0)
					{
						// add or remove channels
						if (this.RunAnalyzerState == RunAnalyzerState.Running)
						{
							StopAnalyzer();
						}
						ResetAnalyzer();
						if (runState == RunAnalyzerState.Running)
						{
							StartAnalyzer();
						}
					}
					else if ( (compare & (int)ExamTechInfoDifference.CheckedChannels) != 0 )
					{
						// some params require that all data sources are reset
						if (this.RunAnalyzerState == RunAnalyzerState.Running)
						{
							StopAnalyzer();
						}
						ResetAnalyzer();
						if (runState == RunAnalyzerState.Running)
						{
							StartAnalyzer();
						}
					}
				}
			}
			// outside processing tree - FiltAnalyzer and Analyzer
			// assume that all options are casuing repaint
			else
			{
				// compare if to change
				compare = ExamTechInfo.Compare(m_examTechInfo, examTechInfo);
				if (compare != 0)
				{
					// save new examInfo
					m_examTechInfo = examTechInfo;
				}
				// compute display scan epoch to display EEG at
				if (m_scansInEpoch == 0)
				{
					m_scansInEpoch = (uint)(m_examTechInfo.sampleRate/m_examTechInfo.epochsPerSecond);
				}
			}

			// Returns 0 when nothing changed, so the client need not repaint, and 1 otherwise.
			if (compare == 0)
			{
				return 0;
			}
			else
			{
				return 1;
			}

		}

		/// <summary>
		/// SetExamPatientInfo.
		/// </summary>
		public int SetExamPatientInfo(string examPatientInfoStringXml)
		{
			m_examPatientInfo = ExamPatientInfo.DeserializeXml(examPatientInfoStringXml);
			return 1;
		}

		/// <summary>
		/// SetPatientInfo.
		/// </summary>
		public int SetPatientInfo(string patientInfoStringXml)
		{
			m_patientInfo = PatientInfo.DeserializeXml(patientInfoStringXml);
			return 1;
		}

		/// <summary>
		/// ProcessHotKey.
		/// </summary>
		public virtual int ProcessHotKey(string hotKeyString)
		{
			return 0;
		}

		/// <summary>
		/// SetAction.
		/// </summary>
		public virtual int SetAction(string actionStr)
		{
			return 0;
		}

		/// <summary>
		/// FeedXml.
		/// </summary>
		public virtual int FeedXml(string xmlString)
		{
			return 0;
		}

		#endregion // IRunAnalyzer Public Methods

		#region Protected functions

		/// <summary>
		/// StartPlayClick
		/// </summary>
		public virtual void StartPlayClick()
		{
			PlayEeg(-1, 1, true);
		}

		/// <summary>
		/// ResumePlayClick
		/// </summary>
		public virtual void ResumePlayClick()
		{
			PlayEeg(-1, 1, true);
		}

		/// <summary>
		/// StopPlayClick
		/// </summary>
		public virtual void StopPlayClick()
		{
			if (m_iRunAnalyzerEvents == null)
			{
				return;
			}
			try
			{
				m_iRunAnalyzerEvents.OnStopPlay();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// StepClick
		/// </summary>
		public virtual void StepClick()
		{
			if (m_iRunAnalyzerEvents == null)
			{
				return;
			}

			if (m_examTechInfo == null)
			{
				string examTechInfoStringXml;
				m_iRunAnalyzerEvents.OnGetExamTechInfo(out examTechInfoStringXml);
				m_examTechInfo = EegAnalyzersB.ExamTechInfo.DeserializeXml(examTechInfoStringXml);
			}
			// One step plays epochsPerSecond epochs; exam settings are requested from the client
			// first when none have been received yet.
			PlayEeg(m_examTechInfo.epochsPerSecond, 1, true);
		}

		/// <summary>
		/// HomeClick
		/// </summary>
		public virtual void HomeClick()
		{
			if (m_iRunAnalyzerEvents == null)
			{
				return;
			}

			try
			{
				if (this.RunAnalyzerState == RunAnalyzerState.Running)
				{
					StopAnalyzer();
				}

				// reset the analyzer and go back to the beginning of the exam
				ResetAnalyzer();
				// Reset comes before the seek so that events and data from scan 0 are not filtered
				// out by the old start scan.
				m_iRunAnalyzerEvents.OnGotoScan(0);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// EndClick
		/// </summary>
		public virtual void EndClick()
		{
			if (m_iRunAnalyzerEvents == null)
			{
				return;
			}

			try
			{
				// go to the end of the exam; we redraw EEG at the end
				// by sending OnGotoScan
				m_iRunAnalyzerEvents.OnGotoScan(m_examTechInfo.examSizeScan);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// ResetClick
		/// </summary>
		public virtual void ResetClick()
		{
			if (this.RunAnalyzerState == RunAnalyzerState.Running)
			{
				StopAnalyzer();
			}

			ResetAnalyzer();
		}

		/// <summary>
		/// ResetAnalyzer
		/// </summary>
		public virtual void ResetAnalyzer()
		{
			if (UseProcessingTreeModel)
			{
				// reset processing in order to clear anything that
				// was done previously
				m_iNode.ResetProcessing(m_dataSource.Clock.ExamDateTime);
			}
			else if (UseEegBuffer)
			{
				// reset EEG buffer
				EegEvents.Reset();
				// the clock starts over at the exam's begin with the exam's rate, and the channels
				// are rebuilt, so that the size and each Selected follow the current exam
				m_eegBuffer.Clock = new DataClock(m_examTechInfo.BeginDateTime, m_examTechInfo.sampleRate);
				m_eegBuffer.Clear();
				CreateDataChannels();
			}
			// else we have EEG only from eegFiltAnalyzer, or eegAnalyzer and
			// there nothing to reset; we just reset variables and clear the rectangles

			// we start over
			m_currentScan = MAXSCAN;
			m_startScan = 0;
			m_startTime = DateTime.MinValue;
			m_scansAnalyzed = 0;

			m_state = RunAnalyzerState.Reset;
			this.RunToolbar.SetRunState(RunAnalyzerState.Reset);
		}

		/// <summary>
		/// PrintClick
		/// </summary>
		public virtual void PrintClick()
		{
			try
			{
				PrintDocument printDocument = new PrintDocument();
				printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
				printDocument.Print();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// PrintPreviewClick
		/// </summary>
		public virtual void PrintPreviewClick()
		{
			try
			{
				PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog();
				PrintDocument printDocument = new PrintDocument();
				printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
				printPreviewDialog.Document = printDocument;
				printPreviewDialog.ShowDialog();
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// SetupClick
		/// </summary>
		public virtual void SetupClick()
		{

		}

		/// <summary>
		/// RunClick. Starts playing or pauses if already playing.
		/// </summary>
		public virtual void RunClick()
		{
			// Any other state, such as the initial one, is ignored, so the Run button does nothing
			// until a reset or pause has happened.
			switch(this.RunAnalyzerState)
			{
				case RunAnalyzerState.Running:
					StopPlayClick();
					break;
				case RunAnalyzerState.Paused:
					ResumePlayClick();
					break;
				case RunAnalyzerState.Reset:
					StartPlayClick();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// HelpClick
		/// </summary>
		public virtual void HelpClick()
		{

		}

		/// <summary>
		/// PlayEeg.
		/// </summary>
		protected void PlayEeg(int nepochs, short feedMode, bool startPlayEeg)
		{
			if (m_iRunAnalyzerEvents == null)
			{
				return;
			}

			try
			{
				// The event filter is sent before each play so the client feeds only the listed
				// types, by default Tech_Comment, Doctor_Comment and Time_Gap.
				m_iRunAnalyzerEvents.OnSetEventsToFeed(m_eventTypesToFeed);
				if (startPlayEeg)
				{
					m_iRunAnalyzerEvents.OnStartPlay(nepochs, feedMode);
				}
				RunAnalyzerState = RunAnalyzerState.Running;
				if (UseProcessingTreeModel)
				{
					StartProcessing();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}
		}

		#endregion // Protected functions

		#region Event Handler functions

		/// <summary>
		/// printDocument_PrintPage
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void printDocument_PrintPage(object sender, PrintPageEventArgs e)
		{
		}

		/// <summary>
		/// DrawStep
		/// </summary>
		public virtual void DrawStep()
		{

		}

		/// <summary>
		/// ScreenEegSizeChanged.
		/// Need to be overriden by eegFiltAnalyzer.
		/// Remarks: If derived class is of eegFiltAnalyzer it should change size
		/// of the data buffer to relect new screen. The analyzer may have its own buffer for
		/// all the algorithms or it may process in its processing tree another component -
		/// eegFiltAnalyzer has a pointer to this data of type DataComponent to process, if not
		/// null.
		/// </summary>
		public virtual void ScreenEegSizeChanged(Panel panel)
		{
			// please override this method
		}
		#endregion // Event Handler functions

	}
}
