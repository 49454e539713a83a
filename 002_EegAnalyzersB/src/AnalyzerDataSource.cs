using System;
using System.Runtime.InteropServices;
using FenreLin.BData;

namespace EegAnalyzersB
{
	/// <summary>
	/// The analyzer's data source for its processing tree: the exam channels, the clock (a new
	/// one set up when processing starts), the events and the scans per draw epoch.
	/// </summary>
	[ComVisible(false)]
	public class AnalyzerDataSource : IDataSource
	{
		private EegAnalyzer m_analyzer;
		private DataClock m_clock = new DataClock();
		private DataEvents m_events = new DataEvents();

		public AnalyzerDataSource(EegAnalyzer analyzer)
		{
			m_analyzer = analyzer;
		}

		public DataChannelInfo[] ChannelInfos
		{
			get
			{
				Channel[] channels = m_analyzer.ExamTechInfo.channels;
				DataChannelInfo[] infos = new DataChannelInfo[channels.Length];
				for (int i = 0; i < channels.Length; i++)
				{
					infos[i] = new DataChannelInfo(channels[i].name, channels[i].sampleRate, "uV", channels[i].uvPerBit, typeof(float));
				}
				return infos;
			}
		}

		public DataClock Clock
		{
			get { return m_clock; }
			set { m_clock = value; }
		}

		public DataEvents Events
		{
			get { return m_events; }
		}

		public uint ScansPerEpoch
		{
			get { return m_analyzer.ScansInEpoch; }
		}
	}
}
