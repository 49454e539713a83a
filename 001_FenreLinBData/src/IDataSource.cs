using System.Windows.Forms;

namespace FenreLin.BData
{
		/// <summary>
		/// Exam source: takes data from buffer and sends out 
		/// </summary>
		public interface IDataSource
		{
			DataChannelInfo[] ChannelInfos { get; }
			DataClock Clock { get;}
			DataEvents Events { get; }
			uint ScansPerEpoch { get; }
		}
}
