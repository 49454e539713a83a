/*
 * A processing node that stores incoming data epochs in a DataBufferT sized in seconds and
 * triggers redraws of an attached graph. The buffer is given this node's Clock and Events.
 * SetupFromDataSource copies the source clock and rebuilds one channel per source channel before
 * it creates the view. Each FeedData overload appends the data, advances the node position and
 * asks the graph to draw, and StartProcessing resets the buffer and refreshes the graph.
 */
using System;

namespace FenreLin.BData
{
    public class DataRecord : NodeImpl
    {
        // variables
        //
        private DataBufferT      m_Buffer;
        private DataBufferView   m_BufferView;

        public DataBufferT    Buffer     { get { return m_Buffer; } }
        public DataBufferView BufferView { get { return m_BufferView; } }


        public DataRecord(string name, double bufferSizeInSec) : base(name)
        {
            construct(bufferSizeInSec);
        }
        /// <summary>
        /// Called from the constructor; it hands the node's Clock and Events to the buffer so both
        /// work from the same timing and notifications.
        /// </summary>
        private void construct(double bufferSizeInSec)
        {
            m_Buffer = new DataBufferT(bufferSizeInSec);
            m_Buffer.Clock  = Clock;
            m_Buffer.Events = Events;

            m_DerivedClass = "DataRecord";
        }

        /// <summary>
        /// Needs a data source to be attached first. The view is created last, over the buffer as
        /// rebuilt.
        /// </summary>
        public void SetupFromDataSource()
        {
            m_Clock.StartDateTime          = m_DataSource.Clock.StartDateTime;
            m_Clock.MasterSampleRate       = m_DataSource.Clock.MasterSampleRate;

            SetupBufferFromDataSource(null, 0);

            // Views
            //
            m_BufferView = new DataBufferView(m_Buffer);
        }

        /// <summary>
        /// Clears the buffer, then adds one DataChannel per source channel info, each sized to the
        /// buffer's capacity in scans and numbered by its position. A sampleRate of 0 or less keeps
        /// each channel's own rate, and a null name keeps the buffer's current name. With no source
        /// attached it returns early and leaves the buffer untouched.
        /// </summary>
        public void SetupBufferFromDataSource(string name, double sampleRate)
        {
            if (m_DataSource == null) return; // can not set it up

            // reset the buffer
            m_Buffer.Clear();

            if (m_DataSource.ChannelInfos != null)
            {
                DataChannelInfo[] infos = m_DataSource.ChannelInfos;
                for (int i = 0; i < infos.Length; i++)
                {
                    DataChannel c = new DataChannel(m_Buffer.SizeInScans, i, infos[i]);
                    if (sampleRate > 0)
                        c.ChannelInfo.SampleRate = sampleRate; // overwrite the sampling rate
                    m_Buffer.AddDataChannel(c);
                }
            }
            if (name != null)
                Buffer.Name = name;
        }

        /// <summary>
        /// Appends numberOfScans scans, advances the position through AdjustPosition, and redraws
        /// only when the buffer's view has a graph helper with a graph. The double and float
        /// overloads follow the same steps, and all three return true.
        /// </summary>
        public override bool FeedData(object[] oneDataEpoch, uint numberOfScans)
        {
            m_Buffer.AddData(oneDataEpoch, numberOfScans);

            AdjustPosition(numberOfScans);

            DataGraphT graphT = m_Buffer.DataBufferView.DataGraphHelper?.DataGraphT;
            if (graphT != null)
                graphT.InvokeDrawData();

            return true;
        }

        public override bool FeedData(double[] oneDataEpoch, uint numberOfScans)
        {
            m_Buffer.AddData(oneDataEpoch, numberOfScans);

            AdjustPosition(numberOfScans);

            DataGraphT graphT = m_Buffer.DataBufferView.DataGraphHelper?.DataGraphT;
            if (graphT != null)
                graphT.InvokeDrawData();

            return true;
        }

        public override bool FeedData(float[] oneDataEpoch, uint numberOfScans)
        {
            m_Buffer.AddData(oneDataEpoch, numberOfScans);

            AdjustPosition(numberOfScans);

            DataGraphT graphT = m_Buffer.DataBufferView.DataGraphHelper?.DataGraphT;
            if (graphT != null)
                graphT.InvokeDrawData();

            return true;
        }

        public override void StartProcessing(DateTime dateTime)
        {
            base.StartProcessing(dateTime);

            // clear the record buffer
            if (m_Buffer != null)
            {
                // Runs after base.StartProcessing, so a new run starts from a reset buffer, and
                // the graph is then refreshed to show it.
                m_Buffer.Reset();
                
                DataGraphT graphT = Buffer.DataBufferView.DataGraphHelper?.DataGraphT;
                if (graphT != null)
                    graphT.InvokeRefreshDataGraph();
            }
        }

    }
}
