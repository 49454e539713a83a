using System;
using FenreLin.BData;
using Xunit;

namespace FenreLin.Tests
{
    public class DataClockTests
    {
        [Fact]
        public void ScanToDateTimeAndBackGivesTheSameScan()
        {
            DataClock clock = new DataClock();
            clock.StartDateTime = new DateTime(2020, 1, 1, 10, 0, 0);
            clock.MasterSampleRate = 250;
            Assert.Equal(7, clock.DateTimeToScan(clock.ScanToDateTime(7)));
        }
    }
}
