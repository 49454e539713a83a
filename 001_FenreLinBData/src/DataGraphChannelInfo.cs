/*
 * Holds a graph channel's drawing colour, scale and enabled flag. Colour and scale come from the
 * constructor, and all three can be changed later.
 */
namespace FenreLin.BData
{
	/// <summary>
	/// Summary description for DataGraphChannelInfo.
	/// </summary>
	public class DataGraphChannelInfo
	{
		private System.Drawing.Color m_Color;
		private DataGraphChannelScale m_Scale;
		/// <summary>
		/// Channels start enabled unless set otherwise.
		/// </summary>
		private bool m_Enabled = true;
		public System.Drawing.Color Color
		{
			get { return m_Color ; }
			set { m_Color = value; }
		}
		public DataGraphChannelScale Scale
		{
			get { return m_Scale ; }
			set { m_Scale = value; }
		}
		public bool Enabled
		{
			get { return m_Enabled ; }
			set { m_Enabled = value ; }
		}
		public DataGraphChannelInfo( System.Drawing.Color color, DataGraphChannelScale scale )
		{
			m_Color = color ;
			m_Scale = scale ;
		}
	}
}
