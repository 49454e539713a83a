/*
 * Abstract pipeline node that both receives and supplies data. Each FeedData overload from the
 * node interface forwards to the matching ProcessData overload, and the base ProcessData versions
 * return false. On the IDataSource side it exposes the outgoing channel infos and scans per epoch
 * that subclasses store in the two protected fields, plus the master clock's sample rate.
 */
namespace FenreLin.BData
{
	/// <summary>
	/// Summary description for DataProcessor.
	/// </summary>
	public abstract class DataProcessor : NodeImpl, IDataSource
	{
		public DataProcessor(string name) : base(name)
		{
		}
		public DataProcessor(string name, ExamComponent examComponent) : base(name, examComponent)
		{
		}
		/// <summary>
		/// Subclasses override the overloads for the element types they handle; a type left
		/// unhandled reports false back through FeedData.
		/// </summary>
		public virtual bool ProcessData(object[] oneDataEpoch, uint numberOfScans)
		{
			return false;
		}
		public virtual bool ProcessData(double[] oneDataEpoch, uint numberOfScans)
		{
			return false;
		}
		public virtual bool ProcessData(float[] oneDataEpoch, uint numberOfScans)
		{
			return false;
		}
		public virtual void SetupFromDataSource()
		{
		}
		#region IDataSource Members
		public virtual DataChannelInfo[] ChannelInfos
		{
			get
			{
				return m_OutgoingChannelInfos;
			}
		}
		public virtual uint ScansPerEpoch
		{
			get
			{
				return m_OutgoingScansPerEpoch;
			}
		}
		public virtual double SampleRate
		{
			get
			{
				// m_Clock is inherited from NodeImpl, so the rate reported is the master clock's
				// rate, not one kept by this processor.
				return m_Clock.MasterSampleRate;
			}
		}
		#endregion
		#region INode Members
		public override bool FeedData(object[] oneDataEpoch, uint numberOfScans)
		{
			return ProcessData(oneDataEpoch, numberOfScans);
		}
		public override bool FeedData(double[] oneDataEpoch, uint numberOfScans)
		{
			return ProcessData(oneDataEpoch, numberOfScans);
		}
		public override bool FeedData(float[] oneDataEpoch, uint numberOfScans)
		{
			return ProcessData(oneDataEpoch, numberOfScans);
		}
		#endregion
		/// <summary>
		/// Subclasses set these to describe what they emit; ChannelInfos and ScansPerEpoch return
		/// them exactly as stored.
		/// </summary>
		protected DataChannelInfo[] m_OutgoingChannelInfos;
		protected uint m_OutgoingScansPerEpoch;
	}
}
