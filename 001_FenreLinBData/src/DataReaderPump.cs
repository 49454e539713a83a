/*
 * A DataPump that takes its channel layout and epoch size straight from the attached data source,
 * and its sample rate from its own clock, which SetupFromReader fills from the source's clock.
 */
namespace FenreLin.BData
{
    public class DataReaderPump : DataPump
    {
        #region constructions
        public DataReaderPump(string name) : base(name) { }
        #endregion

        #region public members
        /// <summary>
        /// Resets the clock before copying the start time and the master rate. With no data source
        /// attached it does nothing and leaves the clock as it was.
        /// </summary>
        public void SetupFromReader()
        {
            if (m_DataSource == null) return;

            m_Clock.Reset();
            m_Clock.StartDateTime        = m_DataSource.Clock.StartDateTime;
            m_Clock.MasterSampleRate     = m_DataSource.Clock.MasterSampleRate;
        }
        #endregion

        #region abstract implementations

        public override DataChannelInfo[] ChannelInfos
        {
            get { return m_DataSource.ChannelInfos; }
        }
        public override uint ScansPerEpoch
        {
            get { return m_DataSource.ScansPerEpoch; }
        }
        public override double SampleRate
        {
            get { return m_Clock.MasterSampleRate; }
        }

        #endregion

        #region -- Stubs for scanning reading existing files

        public bool Read(int numberOfScans)
        {
            return false;
        }

        #endregion
    }
}
