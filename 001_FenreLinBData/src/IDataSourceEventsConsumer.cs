/*
 * Receives whole replacement lists of events and time breaks when either changes.
 */
using System.Collections.Generic;
using System.Collections;

namespace FenreLin.BData
{
    public interface IDataSourceEventsConsumer
    {
			void EventsChanged(List<DataEvent> events);
			void TimeBreaksChanged(ArrayList timeBreaks);
    }
}
