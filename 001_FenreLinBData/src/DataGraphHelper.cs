/*
 * Wraps either a DataGraphT or a DataGraph so that graph parts can read channels, labels, the
 * tooltip, the view mode and the combined scale, and can ask for a redraw, without knowing which
 * kind of graph owns them. Every forwarding member tests m_DataGraphT first and falls back to
 * m_DataGraph. So when both graphs are given, the DataGraphT always wins. When both are null, the
 * forwarding members throw a NullReferenceException.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenreLin.BData
{
    /// <summary>
    /// Gives the graph parts (axes, regions, labels, buffer views) one way to reach the graph they
    /// belong to, whether it is a <see cref="DataGraphT"/> or a <see cref="DataGraph"/>; each member
    /// forwards to whichever of the two it holds.
    /// </summary>
    public class DataGraphHelper
    {
        private DataGraphT m_DataGraphT;
        private DataGraph m_DataGraph;

        /// <summary>
        /// Either argument may be null, but at least one must be set. Nothing here checks that, and
        /// a helper with two nulls fails only on its first forwarded call.
        /// </summary>
        public DataGraphHelper(DataGraphT dataGraphT, DataGraph dataGraph)
        {
            m_DataGraphT = dataGraphT;
            m_DataGraph = dataGraph;
        }

        public DataGraphT DataGraphT { get { return m_DataGraphT; } }

        public DataGraph DataGraph { get { return m_DataGraph; } }

        public List<DataGraphChannel> Channels
        {
            get { return m_DataGraphT != null ? m_DataGraphT.Channels : m_DataGraph.Channels; }
        }

        public string ChannelLabelAtTimeLine(int chIndex)
        {
            return m_DataGraphT != null ? m_DataGraphT.ChannelLabelAtTimeLine(chIndex) : m_DataGraph.ChannelLabelAtTimeLine(chIndex);
        }

        public ToolTip ToolTip
        {
            get { return m_DataGraphT != null ? m_DataGraphT.ToolTip : m_DataGraph.ToolTip; }
        }

        public void InvokeDrawData()
        {
            if (m_DataGraphT != null)
                m_DataGraphT.InvokeDrawData();
            else
                m_DataGraph.InvokeDrawData();
        }

        public int CurrentLabelsWidth
        {
            get { return m_DataGraphT != null ? m_DataGraphT.CurrentLabelsWidth : m_DataGraph.CurrentLabelsWidth; }
            // Writes to the same graph the getter reads, so a value set here is read back through
            // the helper unchanged.
            set
            {
                if (m_DataGraphT != null)
                    m_DataGraphT.CurrentLabelsWidth = value;
                else
                    m_DataGraph.CurrentLabelsWidth = value;
            }
        }

        public LabelsControl LabelsControl
        {
            get { return m_DataGraphT != null ? m_DataGraphT.LabelsControl : m_DataGraph.LabelsControl; }
        }

        public GraphViewMode ViewMode
        {
            get { return m_DataGraphT != null ? m_DataGraphT.ViewMode : m_DataGraph.ViewMode; }
        }

        public DataGraphChannelScale CombineScale
        {
            get { return m_DataGraphT != null ? m_DataGraphT.CombineScale : m_DataGraph.CombineScale; }
        }
    }
}
