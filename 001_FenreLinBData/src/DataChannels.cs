using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenreLin.BData
{
	/// <summary>
	/// Notes: Using inheritance from List<DataChannel> since when using 
	/// "protected ArrayList m_DataChannelList" from buffers the serializer was
	/// crashing instead when using <T>
	/// </summary>
    public class DataChannels : List<DataChannel>
    {
        public DataChannelInfo[] GetChannelInfos()
        {
            DataChannelInfo[] infos = new DataChannelInfo[Count];

            int i = 0;

            foreach (DataChannel ch in this)
            {
                infos[i] = ch.ChannelInfo;
                i++;
            }

            return infos;
        }

        public List<DataChannel> GetAllSelected()
        {
            List<DataChannel> selected = new List<DataChannel>();

            foreach (DataChannel d in this)
            {
                // Null entries are skipped instead of throwing.
                if (d != null && d.ChannelInfo.Selected)
                {
                    selected.Add(d);
                }
            }

            return selected;
        }
    }
}
