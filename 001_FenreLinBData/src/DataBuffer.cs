/*
 * Holds a fixed-length window of multichannel data in some unit, seconds in the time buffer, split
 * into DataChannel objects that each keep their own storage and pointers. Constructors set the
 * length and master sample rate and make one channel per count or per DataChannelInfo, sizing each
 * as unit length times a rate, rounded up. AddData takes interleaved scans at the master rate and
 * routes each value to its channel, dropping scans that slower channels do not keep. Reads go out
 * through each channel's GetData, either as interleaved object arrays or as tab-separated text.
 * Overrun, Reset and review-pointer calls go to every channel, but the unreviewed amount is read
 * from the first channel only.
 */
using System;

namespace FenreLin.BData
{
	public class DataBuffer
	{
		private string m_Name;
		private DataChannels m_DataChannels;
		/// <summary>
		/// Length in the unit named by m_UnitName; every scan count is derived from it, and it is
		/// set only by construct.
		/// </summary>
		private double m_SizeInUnits;
		
		private string m_UnitName;
		/// <summary>
		/// Rate of the interleaved input; AddData compares each channel's rate with it to choose
		/// which scans that channel keeps.
		/// </summary>
		private double m_MasterSampleRate;
		private double m_StartValue;

		/// <summary>
		/// Protected so the time buffer can read the view's FromScan and timeline offsets; it stays
		/// null until a view is assigned.
		/// </summary>
		protected DataBufferView m_DataBufferView;

		#region Data buffer routines

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public string UnitName
		{
			get { return m_UnitName; }
			set { m_UnitName = value; }
		}

		public double StartValue
		{
			get { return m_StartValue; }
			set { m_StartValue = value; }
		}

		public double SizeInUnits
		{
			get
			{
				return m_SizeInUnits;
			}
		}

		public virtual double MasterSampleRate
		{
			get { return m_MasterSampleRate; }
			set
			{
				m_MasterSampleRate = value;
			}
		}

		/// <summary>
		/// Goes through the virtual MasterSampleRate, so a subclass that overrides the rate changes
		/// this length too.
		/// </summary>
		public long SizeInScans
		{
			get
			{
				return GetSizeInScans(MasterSampleRate);
			}
		}

		/// <summary>
		/// Also the stride of the interleaved arrays in AddData and the row width of exported data.
		/// </summary>
		public int Nchan
		{
			get { return m_DataChannels.Count; }
		}

		public DataChannels DataChannels
		{
			get
			{
				return m_DataChannels;
			}
		}

		/// <summary>
		/// True if any channel has overrun; assigning a value writes it to every channel, so false
		/// clears all of them at once.
		/// </summary>
		public bool Overrun
		{
			get 
			{
				foreach (DataChannel dch in m_DataChannels)
				{
					if (dch.Overrun) return true;
				}
				return false;
			}

			set
			{
				foreach (DataChannel dch in m_DataChannels)
				{
					dch.Overrun = value;
				}
			}
		}
		
		public DataBufferView DataBufferView
		{
			get { return m_DataBufferView; }
			set { m_DataBufferView = value; }
		}

		/// <summary>
		/// Rounds up so a partial scan still gets a slot: 2.5 units at 250.5 Hz is 626.25, giving
		/// 627 scans.
		/// </summary>
		public long GetSizeInScans(double sampleRate)
		{
			return (long)Math.Ceiling(m_SizeInUnits * sampleRate);
		}

		public DataBuffer(double sizeInUnits, string unitName)
		{
			construct(unitName, sizeInUnits, null);
		}

		public DataBuffer(string name, double sizeInUnits, string unitName)
		{
			construct(unitName, sizeInUnits, name);
		}

		/// <summary>
		/// Makes nchan channels named by their index, all with the same rate and element type;
		/// m_MasterSampleRate is not set here and stays 0 until MasterSampleRate is assigned.
		/// </summary>
		public DataBuffer(string unitName, double sizeInUnits, double sampleRate, int nchan, System.Type elementType)
		{
			construct(unitName, sizeInUnits, null);

			for (int i = 0; i < nchan; i++)
			{
				DataChannel newDataChannel = 
					new DataChannel(GetSizeInScans(sampleRate), i, new DataChannelInfo(i.ToString(), sampleRate,elementType));

				DataChannels.Add(newDataChannel);
			}			
		}

		/// <summary>
		/// The rate is stored before construct so the unit length can be derived from the scan
		/// count, e.g. 5000 scans at 500 Hz give 10 units; every channel gets the same scan count
		/// whatever its own rate.
		/// </summary>
		public DataBuffer(string name, string unitName, long sizeInScans, double sampleRate, 
								DataChannelInfo[] channelInfos)
		{
			m_MasterSampleRate = sampleRate;
			construct(unitName, sizeInScans / m_MasterSampleRate, name);

			for (int i = 0; i < channelInfos.Length; i++)
			{
				DataChannel newDataChannel = new DataChannel(sizeInScans, i, channelInfos[i]);
				DataChannels.Add(newDataChannel);
			}
		}
		
		/// <summary>
		/// The master rate becomes the highest SampleRate found. Each channel is sized from its own
		/// rate, which is SampleRateOriginal when that is non-zero and keepOriginalSampleRates is
		/// true, and that rate is written back into the caller's DataChannelInfo. For example, 10
		/// units with channel rates 500 and 250 give channels of 5000 and 2500 scans and a master
		/// rate of 500.
		/// </summary>
		public DataBuffer(string name, string unitName, double sizeInUnits, 
						  DataChannelInfo[] channelInfos, bool keepOriginalSampleRates)
		{
			construct(unitName, sizeInUnits, name);
			m_MasterSampleRate = 0;

			for (int i = 0; i < channelInfos.Length; i++)
			{
				if (channelInfos[i].SampleRate > m_MasterSampleRate) m_MasterSampleRate = channelInfos[i].SampleRate;

				double sampleRate = (channelInfos[i].SampleRateOriginal != 0 && keepOriginalSampleRates != false) ? 
										channelInfos[i].SampleRateOriginal : channelInfos[i].SampleRate;
				long sizeInScans = (long)Math.Ceiling(m_SizeInUnits * sampleRate);
				channelInfos[i].SampleRate = sampleRate;
				DataChannel newDataChannel = new DataChannel(sizeInScans, i, channelInfos[i]);				
				DataChannels.Add(newDataChannel);
			}
		}

		/// <summary>
		/// Shared setup for every constructor; it replaces the channel collection, so it must run
		/// before any channel is added. The name may be null.
		/// </summary>
		private void construct(string unitName, double sizeInUnits, string name)
		{
			this.m_UnitName = unitName;
			this.m_Name = name;

			m_StartValue = 0;

			m_SizeInUnits = sizeInUnits;
			m_DataChannels = new DataChannels();			
		}

		public void AddDataChannel(DataChannel aDataChannel)
		{
			m_DataChannels.Add(aDataChannel);
		}


		/// <summary>
		/// Resets each channel's own state and keeps the channels; Clear below removes them
		/// instead.
		/// </summary>
		public void Reset()
		{
			foreach (DataChannel dch in m_DataChannels)
			{
				dch.Reset();
			}
		}

		public void Clear()
		{
			m_DataChannels.Clear();
		}
		#endregion

		#region Data acquiring

		/// <summary>
		/// Feed buffer with data. Data must be in natural order.
		/// </summary>
		public void AddData(object[] dataArray, long numberOfScans)
		{
 			// The input is interleaved, so the value for a channel in scan s sits at its Index +
 			// s*Nchan. A channel at the master rate takes every scan. A slower channel takes scan
 			// s only when s times its rate divides evenly by the master rate, e.g. 100 Hz under
 			// 500 Hz keeps scans 0, 5 and 10. The array still needs a slot for every channel in
 			// every scan.
 			for (uint scanNum = 0; scanNum < numberOfScans; scanNum++)
 			{
				for (int chanNum = 0; chanNum < Nchan; chanNum++)
				{
					DataChannel dch = DataChannels[chanNum];
					int index = dch.Index;
					if (dch.ChannelInfo.SampleRate == this.MasterSampleRate)
					{
						dch.AddData(dataArray[index + scanNum*Nchan]);		// That's for natural order with MasterSampleRate
					}
					else
					{
						if ((scanNum * dch.ChannelInfo.SampleRate) % this.MasterSampleRate == 0)
							dch.AddData(dataArray[index + scanNum*Nchan]);
					}
				}
 			}
		}

		/// <summary>
		/// Same interleaving and decimation as the object[] overload, for double data.
		/// </summary>
		public void AddData(double[] dataArray, long numberOfScans)
		{
			for (uint scanNum = 0; scanNum < numberOfScans; scanNum++)
			{
				for (int chanNum = 0; chanNum < Nchan; chanNum++)
				{
					DataChannel dch = DataChannels[chanNum];
					int index = dch.Index;
					if (dch.ChannelInfo.SampleRate == this.MasterSampleRate)
					{
						dch.AddData(dataArray[index + scanNum * Nchan]);		// That's for natural order with MasterSampleRate
					}
					else
					{
						if ((scanNum * dch.ChannelInfo.SampleRate) % this.MasterSampleRate == 0)
							dch.AddData(dataArray[index + scanNum * Nchan]);
					}
				}
			}
		}

		/// <summary>
		/// Same routing as the object[] overload, for float data.
		/// </summary>
		public void AddData(float[] dataArray, long numberOfScans)
		{
			for (uint scanNum = 0; scanNum < numberOfScans; scanNum++)
			{
				for (int chanNum = 0; chanNum < Nchan; chanNum++)
				{
					DataChannel dch = DataChannels[chanNum];
					int index = dch.Index;
					if (dch.ChannelInfo.SampleRate == this.MasterSampleRate)
					{
						dch.AddData(dataArray[index + scanNum * Nchan]);		// That's for natural order with MasterSampleRate
					}
					else
					{
						if ((scanNum * dch.ChannelInfo.SampleRate) % this.MasterSampleRate == 0)
							dch.AddData(dataArray[index + scanNum * Nchan]);
					}
				}
			}
		}
		/// <summary>
		/// Same routing as the object[] overload, for int data.
		/// </summary>
		public void AddData(int[] dataArray, long numberOfScans)
		{
			for (uint scanNum = 0; scanNum < numberOfScans; scanNum++)
			{
				for (int chanNum = 0; chanNum < Nchan; chanNum++)
				{
					DataChannel dch = DataChannels[chanNum];
					int index = dch.Index;
					if (dch.ChannelInfo.SampleRate == this.MasterSampleRate)
					{
						dch.AddData(dataArray[index + scanNum * Nchan]);		// That's for natural order with MasterSampleRate
					}
					else
					{
						if ((scanNum * dch.ChannelInfo.SampleRate) % this.MasterSampleRate == 0)
							dch.AddData(dataArray[index + scanNum * Nchan]);
					}
				}
			}
		}
		#endregion


		#region Review pointer
		/// <summary>
		/// Passes the same time span to each channel, and each channel moves its own review
		/// pointer.
		/// </summary>
		public void IncreaseReviewPointer(double seconds)
		{
			foreach (DataChannel dch in m_DataChannels)
			{
				dch.IncreaseReviewPointer(seconds);
			}
		}


		public void IncreaseReviewPointer(int scans)
		{
			foreach (DataChannel dch in m_DataChannels)
			{
				dch.IncreaseReviewPointer(scans);
			}
		}

		/// <summary>
		/// Reads channel 0 only, and no other channel is consulted; an empty buffer gives 0.
		/// </summary>
		public double GetNonReviewedDataAmountUnits()
		{
			double val=0;

			if (m_DataChannels.Count > 0)
				val = m_DataChannels[0].GetNonReviewedDataAmountUnits();

			return val;
		}
		#endregion

		#region Overrun
		/// <summary>
		/// Raises OnOverrun with the channel index; nothing happens when no handler is attached.
		/// </summary>
		public void ChannelOverrun(int chIndex)
		{
			if (OnOverrun != null) OnOverrun(chIndex);
		}
		#endregion

		#region Export data
		/// <summary>
		/// The returned infos are in the same order as the columns of the interleaved result.
		/// </summary>
		public object[] GetDataFromAllChannels(long startScan, long sizeInScans, 
												out DataChannelInfo[] channelInfos)
		{
			channelInfos = DataChannels.GetChannelInfos();

			return GetDataFromListOfChannels(DataChannels, startScan, sizeInScans);
		}

		/// <summary>
		/// Get selected channels data
		/// </summary>
		/// <param name="startScan"></param>
		/// <param name="sizeInScans"></param>
		/// <param name="selectAllIfNoChannelsSelected">If true and no channels selected - return all channels data</param>
		/// <param name="channelInfos"></param>
		/// <returns></returns>
		public object[] GetDataFromSelectedChannels(long startScan, long sizeInScans,
													bool selectAllIfNoChannelsSelected,
													out DataChannelInfo[] channelInfos)
		{
			// Keeps the selected channels in buffer order. With none selected, it returns null
			// with null infos, or falls back to every channel when selectAllIfNoChannelsSelected
			// is true.
			DataChannels channels = new DataChannels();
			foreach (DataChannel dch in DataChannels)
			{
				if (dch.ChannelInfo.Selected) channels.Add(dch);
			}

			if (channels.Count == 0)
			{
				channelInfos = null;
				if (selectAllIfNoChannelsSelected == false) return null;
				channels = DataChannels;
			}

			channelInfos = channels.GetChannelInfos();

			return GetDataFromListOfChannels(channels, startScan, sizeInScans);
		}

		/// <summary>
		/// Save data with time in seconds and event text info
		/// </summary>
		/// <param name="fileStream"></param>
		public void SaveToAsciiFile(System.IO.Stream fileStream)
		{
			// The header row is the unit name followed by each channel name, separated by tabs.
			// Closing the writer at the end also closes fileStream.
			System.IO.StreamWriter sw = new System.IO.StreamWriter(fileStream);

			string s = this.m_UnitName;
			foreach (DataChannel dch in DataChannels)
			{
				s += "\t" + dch.ChannelInfo.Name;
			}
			sw.WriteLine(s);
			// One row per master-rate scan; the first column is StartValue plus
			// i/MasterSampleRate, e.g. scan 500 at 250 Hz with start 0 is 2. A slower channel
			// gives the sample it holds at that time.
			for (long i = 0; i < SizeInScans; i++)
			{
				s = (m_StartValue + i / MasterSampleRate).ToString();
				foreach (DataChannel dch in DataChannels)
				{
					// The row index is scaled to the channel's rate, so with a master rate of 500
					// and a channel at 250, row 7 reads sample 3.
					s += "\t" + dch.GetData((long)(i * dch.ChannelInfo.SampleRate / MasterSampleRate)).ToString();
				}
				sw.WriteLine(s);
			}
			sw.Close();
		}
		#endregion

		#region Private routines
		/// <summary>
		/// Builds a scan-major interleaved array in which scan i of channel ich goes to i*Count +
		/// ich, e.g. with 3 channels, scan 2 of channel 1 lands at 7. Every channel is read at the
		/// same scan number, whatever its rate.
		/// </summary>
		private object[] GetDataFromListOfChannels(DataChannels channels, long startScan, long sizeInScans)
		{
			object[] data = new object[sizeInScans * channels.Count];
			for (int i = 0; i < sizeInScans; i++)
			{
				for (int ich = 0; ich < channels.Count; ich++)
				{
					DataChannel dch = channels[ich];
					data[i * channels.Count + ich] = dch.GetData(startScan + i);
				}
			}
			return data;
		}		
		#endregion

		#region Events
		/// <summary>
		/// Raised by ChannelOverrun.
		/// </summary>
		public event DataChannelOverrunHandler OnOverrun;
		#endregion
	}
}
