/*
 * Minimal calculator that copies each incoming scan into its result divided by 100. Initialize
 * creates the incoming buffer that FeedData appends to, CreateResult builds the current result
 * with unit "Seconds", and DoCalculate reads every incoming channel into the result channel with
 * the same index.
 */
using System;

namespace FenreLin.BData
{
	public class SampleCalculator : Calculator
	{


		public SampleCalculator(string name) : base(name)
		{		
		}

		public SampleCalculator(string name, CalculatorsContainer calculatorContainer) : base(name, calculatorContainer)
		{
		}

		public override void Initialize(long sizeInScans, double sampleRate, DataChannelInfo[] channelInfos)
		{
			// Until this runs, every FeedData overload returns false and drops the data.
			m_IncommingDataBuffer = new DataBuffer(Name, "", sizeInScans, sampleRate, channelInfos);
		}

		public override void CreateResult(long sizeInScans, double sampleRate, DataChannelInfo[] channelInfos, DateTime dateTime, CalcResultDrawSettings drawSettings)
		{
			string unitName = "Seconds";
            m_CurrentResult = new CalcResult(this, dateTime, unitName, sizeInScans, sampleRate, channelInfos, drawSettings);
		}


        public override void DoCalculate(CalcResult calcResultToFill)
		{
			// Channels are taken in index order and each is read from scan 0 up to its own Size,
			// so channels of different lengths are each read in full.
			for (int channelIndex = 0; channelIndex < m_IncommingDataBuffer.DataChannels.Count; channelIndex++)
			{
				for (long scanIndex = 0; scanIndex < m_IncommingDataBuffer.DataChannels[channelIndex].Size; scanIndex++)
				{
					double data;

                    // e.g. a stored 250 becomes 2.5. Result channels are addressed by the same
                    // index as incoming channels, so both buffers need the same channel count.
                    // The quotient is stored in the result channel's element type (a float
                    // channel does not take a double).
                    data = Convert.ToDouble(m_IncommingDataBuffer.DataChannels[channelIndex].GetData(scanIndex)) / 100;
                    DataChannel resultChannel = calcResultToFill.DataBuffer.DataChannels[channelIndex];
                    resultChannel.AddData(Convert.ChangeType(data, resultChannel.ChannelInfo.ElementType));
				}
			}
		}


		/// <summary>
		/// Returns false when Initialize has not been called.
		/// </summary>
		public override bool FeedData(object[] oneDataEpoch, long numberOfScans)
		{
			if (m_IncommingDataBuffer == null) return false;

			m_IncommingDataBuffer.AddData(oneDataEpoch, numberOfScans);
			return true;
		}

		public override bool FeedData(double[] oneDataEpoch, long numberOfScans)
		{
			if (m_IncommingDataBuffer == null) return false;

			m_IncommingDataBuffer.AddData(oneDataEpoch, numberOfScans);
			return true;
		}

		public override bool FeedData(float[] oneDataEpoch, long numberOfScans)
		{
			if (m_IncommingDataBuffer == null) return false;

			m_IncommingDataBuffer.AddData(oneDataEpoch, numberOfScans);
			return true;
		}
	}
}
