/*
 * Pairs a DataChannel with the DataGraphChannelInfo that describes how it is drawn; both are fixed
 * at construction and exposed read-only.
 */
using System.Windows.Forms ;

namespace FenreLin.BData
{
/// <summary>
/// Summary description for DataGraphChannel.
/// </summary>
public class DataGraphChannel
{
	private DataChannel				m_Channel ;
	private DataGraphChannelInfo	m_ChannelInfo ;

	public	DataChannel Channel
	{
		get { return m_Channel ; }
	}

	public	DataGraphChannelInfo ChannelInfo
	{
		get { return m_ChannelInfo ; }
	}

	public DataGraphChannel(DataChannel channel, DataGraphChannelInfo channelInfo)
	{
		m_Channel = channel ;
		m_ChannelInfo = channelInfo ;
	}
}
}
