/*
 * Keeps one channel's samples in a fixed-size ring buffer of the channel's element type. AddData
 * writes at an acquisition pointer, and a review pointer marks how far a consumer has read. Each
 * pointer wraps to zero at the end of the array and its wraps are counted, so
 * GetNonReviewedDataAmountUnits can compare the two as absolute scan counts. GetData and
 * GetDataInterpolated index relative to the acquisition pointer, and GetDataForReview relative to
 * the review pointer. When a write brings the acquisition pointer onto the review pointer, the
 * channel sets Overrun and raises its event with the channel index.
 */
using System;

namespace FenreLin.BData
{

    /// <summary>
    /// Value storing class
    /// </summary>
    public class DataChannel 
    {
        private int m_Index;
        private DataChannelInfo m_ChannelInfo;
        private Array m_DataArray;
        private long m_AcqPointer;
        private long m_ReviewPointer;

        // Pointer overflows are counted
        //
        private long m_AcqPointerNwinds = 0;
        private long m_ReviewPointerNwinds = 0;

        private bool m_noData = true;

        private bool m_Overrun = false;
        public event DataChannelOverrunHandler OnDataChannelOverrun;

        public Array DataArray
        {
            get { return m_DataArray; }
            set { m_DataArray = value; }
        }

        public long AcqPointer
        {
            get { return m_AcqPointer; }
        }

        public long ReviewPointer
        {
            get { return m_ReviewPointer; }
            set { m_ReviewPointer = value; }
        }

        public DataChannelInfo ChannelInfo
        {
            get { return m_ChannelInfo; }
        }

        public double SampleRate
        {
            get { return m_ChannelInfo.SampleRate; }
        }

        public bool Overrun
        {
            get { return m_Overrun; }
            set { m_Overrun = value; }
        }

        public int Index
        {
            get { return m_Index; }
        }

        public long Size
        {
            get { return m_DataArray.Length; }
        }

        public DataChannel(long nElements, int index, DataChannelInfo channelInfo)
		{
			m_Index = index;
			m_ChannelInfo = channelInfo;

            // Size in scans is fixed here by nElements; both pointers start at zero.
            m_DataArray = Array.CreateInstance(m_ChannelInfo.ElementType, nElements);
            m_noData = true;
            m_Overrun = false;
		}

		public void Reset()
		{
			m_AcqPointer = 0;
			m_ReviewPointer = 0;
            m_AcqPointerNwinds = 0;
            m_ReviewPointerNwinds = 0;

            // Zero in the element type: SetValue does not narrow a boxed int to short, byte or decimal.
            object zero = Convert.ChangeType(0, m_ChannelInfo.ElementType);
            for (int i = 0; i < Size; i++)
                m_DataArray.SetValue(zero, i);

            m_noData = true;
            m_Overrun = false;
		}

        public void AddData(object data)
        {
            m_DataArray.SetValue(data, m_AcqPointer);
            m_AcqPointer++;

            // If end of array reached, proceed from
            // the beginning
            m_AcqPointerNwinds += m_AcqPointer / Size;
            // Example with Size 10: writing at slot 9 makes the pointer 10, which adds one wind
            // and wraps the pointer to 0.
            m_AcqPointer %= Size;

            // Overrun?
            if (m_AcqPointer == m_ReviewPointer)
            {
                m_Overrun = true;
                if (OnDataChannelOverrun != null)
                    OnDataChannelOverrun(m_Index);
            }

            if (m_noData)
                m_noData = false;
        }

		/// <summary>
		/// Index 0 is the slot the next write will use, which is the oldest sample once the array
		/// has wrapped, and Size - 1 is the newest. Example with Size 10 and AcqPointer 3: i = 0
		/// reads slot 3, and i = 9 reads (3 + 9 + 10) % 10 = 2.
		/// </summary>
		public object GetData(long i)
		{	
            // It is ensured that i is >= 0 and < buffer size
            long pos = m_AcqPointer + i + Size;
            pos %= Size;

            return m_DataArray.GetValue(pos);
        }

        public object GetDataForReview(long i)
        {
            // It is ensured that i is >= 0 and < buffer size
            long pos = m_ReviewPointer + i + Size;
            pos %= Size;

            return m_DataArray.GetValue(pos);
        }

		/// <summary>
		/// Difference between the absolute acquisition and review positions, in seconds. Example
		/// with Size 100: AcqPointer 20 after 2 winds is 220, ReviewPointer 50 after 1 wind is 150,
		/// and at 10 Hz the result is 7.
		/// </summary>
		public double GetNonReviewedDataAmountUnits()
		{
            return (m_AcqPointer + m_AcqPointerNwinds*Size 
                - (m_ReviewPointer + m_ReviewPointerNwinds*Size)) / SampleRate;
        }

	    public void IncreaseReviewPointer(double seconds)
		{
            // The cast truncates toward zero: 0.25 s at 10 Hz advances 2 scans.
            m_ReviewPointer += (int)(seconds * SampleRate);
            
            // If end of array reached, proceed from
            // the beginning
            m_ReviewPointerNwinds += m_ReviewPointer / Size;
            m_ReviewPointer %= Size;
		}

        public void IncreaseReviewPointer(int scans)
        {
            m_ReviewPointer += scans;

            // If end of array reached, proceed from
            // the beginning
            m_ReviewPointerNwinds += m_ReviewPointer / Size;
            m_ReviewPointer %= Size;
        }

        public void CopyTo(DataChannel dataChannel)
        {
            // Copies only the samples, not the pointers or counters; Array.CopyTo throws if the
            // target array is shorter or its element type is incompatible.
            m_DataArray.CopyTo(dataChannel.m_DataArray, 0);
        }

		/// <summary>
		/// Linear interpolation between the two samples around a fractional index, counted as in
		/// GetData. Example: 2.25 gives pos0 2 and pos1 3 and returns value0 + 0.25 × (value1 −
		/// value0); a whole number returns that sample alone.
		/// </summary>
		public double GetDataInterpolated(double bufferScanInterpolated)
		{
			long pos1 = (long)Math.Ceiling(bufferScanInterpolated);
			long pos0 = (long)Math.Floor(bufferScanInterpolated);

			if (pos1 == pos0)
				return Convert.ToDouble(GetData(pos0));

			double value1 = Convert.ToDouble(GetData(pos1));
			double value0 = Convert.ToDouble(GetData(pos0));

			return value0 + (bufferScanInterpolated - pos0)*(value1 - value0);
		}
	}
}
