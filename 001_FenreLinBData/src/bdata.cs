using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using System.Windows.Forms; // needed for ExamComponent class

using FenreLin.BData;
using FenreLin.EegControls;

namespace FenreLin.BData
{
    #region DataEvents class

    /// <summary>
    /// Represents and handles <see cref="DataEvent"/> objects.
    /// </summary>
    [XmlRoot(ElementName = "Events")]
    public class DataEvents
    {
        #region data members
        private List<DataEvent> m_Events = new List<DataEvent>();

        SortedList<string, EventType> m_UserEventTypes = new SortedList<string, EventType>();
        CheckedEventTypes m_EventTypes = new CheckedEventTypes();

        public event EventsChangedHandler OnEventsChanged;

        // when event is drawn it may need date and time - we need to transfer a delegete
        // which is back to it's owner class.
        [XmlIgnoreAttribute()]
        public DateTimeToStringDelegate DateTimeToString;

        // Unspecified event type
        static EventType s_UnspecifiedEventType;

        string m_owner; // only for debugging
        #endregion

        #region class construction

        public DataEvents()
        {
            Pen pen = new Pen(Color.Blue);
            pen.DashStyle = DashStyle.Dash;
            float[] dashValues = { 5F, 5F };
            pen.DashPattern = dashValues;

            // Every constructor overwrites this shared static, so all instances share one
            // Unspecified type and each new DataEvents replaces it. Callers that cached the
            // earlier object keep a different instance from the one returned later.
            s_UnspecifiedEventType = new EventType("Unspecified", new SolidBrush(Color.Blue), pen);
        }
        #endregion

        #region properties

        public long Count
        {
            get
            {
                // The setter discards assignments; Count always reflects the list.
                return (m_Events != null ? m_Events.Count : 0);
            }
            set
            { }
        }

        /// <summary>
        /// Events list 
        /// </summary>
        [XmlElement(ElementName = "Event", Type = typeof(DataEvent))]
        public List<DataEvent> EventList
        {
            get
            {
                return m_Events;
            }
            set
            {
                m_Events = value;
            }
        }
        /// <summary>
        /// Events list 
        /// </summary>
        [XmlIgnore]
        public DataEvent[] Events
        {
            get 
            {
                return m_Events.ToArray(); 
            }
        }

        [XmlIgnore]
        public EventType UnspecifiedEventType
        {
            get
            {
                return s_UnspecifiedEventType;
            }
        }

        [XmlIgnore]
        public string Owner
        {
            get { return m_owner; }
            set { m_owner = value; }  // only for debugging
        }


        [XmlIgnore]
        public CheckedEventTypes EventTypes
        {
            get { return m_EventTypes; }
            set { m_EventTypes = value; }
        }

        [XmlIgnore]
        public SortedList<string, EventType> UserEventTypes
        {
            get { return m_UserEventTypes; }
            set { m_UserEventTypes = value; }
        }
        #endregion

        #region methods

        public bool AddUserEventTypeIfUniqueByContent(EventType et)
        {
            // The first definition of a name wins. Later ones with the same name are ignored and
            // reported with false.
            if (m_UserEventTypes.ContainsKey(et.Name))
                return false;

            m_UserEventTypes.Add(et.Name, et);
            return true;
        }

        /// <summary>
        /// Adds <see cref="DataEvent"/> to an <b>Events</b> list.
        /// </summary>
        /// <param name="ev">DataEvent</param>
        public void AddEvent(DataEvent ev)
        {
            // The event is appended without sorting. Callers that rely on time order
            // (GetIndexOfClosestEvent, ChannelLabelAtDateTime) must sort afterwards.
            m_Events.Add(ev);
            // keep list of event types (needed for filtering)
            AddEventTypeIfUnique(ev.TypeName);

            if (OnEventsChanged != null)
                OnEventsChanged(m_Events);
        }

        /// <summary>
        /// Adds <see cref="DataEvent"/> to an <b>Events</b> list if an event with the same content doesn't
        /// already exist in the list.
        /// </summary>
        /// <param name="ev">DataEvent</param>
        /// <returns>True if <i>Event</i> was added to the list - The list doesn't contain an event with the same content; False otherwise.</returns>
        public bool AddEventIfUniqueByContent(DataEvent ev)
        {
            // This is a linear scan per call, so adding n events one by one to a list of m costs
            // about n*m comparisons. Duplicates are judged by IsTheSameAs, which ignores text,
            // source, color and labels.
            foreach (DataEvent dev in m_Events)
                if (ev.IsTheSameAs(dev))
                    return false;

            // AddEvent raises OnEventsChanged once per added event, before any later sort, so
            // handlers can see the list in insertion order.
            AddEvent(ev);
            return true;
        }

        /// <summary>
        /// Adds <see cref="DataEvent"/>s to an <b>Events</b> list.
        /// </summary>
        /// <param name="events">List of events to be added to the <b>Events</b> list.</param>
        public void AddEventRange(List<DataEvent> events)
        {
            // No duplicate check is done here, and the list is not re-sorted, so the order of
            // events follows the order of the calls.
            m_Events.AddRange(events);

            // keep list of event types (needed for filtering)
            foreach (DataEvent ev in events)
                AddEventTypeIfUnique(ev.TypeName);

            if (OnEventsChanged != null)
                OnEventsChanged(m_Events);
        }

        /// <summary>
        /// Adds <see cref="DataEvent"/>s to an <b>Events</b> list if an event with the same content
        /// doesn't already exist in the <b>Events</b> list.
        /// </summary>
        /// <param name="events">List of events to be added to the <b>Events</b> list.</param>
        /// <returns>Actually added events.</returns>
        public List<DataEvent> AddEventRangeIfUniqueByContent(List<DataEvent> events)
        {
            if (events == null) return null;

            List<DataEvent> actuallyAddedEvents = new List<DataEvent>();
            foreach (DataEvent ev in events)
            {
                if (AddEventIfUniqueByContent(ev))
                    actuallyAddedEvents.Add(ev);
            }

            if (actuallyAddedEvents.Count == 0)
                return null;
            // The list is sorted only when something was added. Callers receive null rather than
            // an empty list when every event was already present.
            m_Events.Sort();
            return actuallyAddedEvents;
        }

        /// <summary>
        /// Merges <b>Events</b> list with another generic List of <see cref="DataEvent"/> objects<b>events</b>.
        /// Only the events in the <b>events</b> list that are not before <b>dtAfter</b> and that occur
        /// (if <b>ignoreTimeBreaks</b> is True) not in the time break period are included in the merging
        /// list. Thus <see cref="DataEvent"/>s in Events are preserved.
        /// </summary>
        /// <param name="events"></param>
        /// <param name="dtAfter"></param>
        /// <param name="ignoreTimeBreaks"></param>
        /// <returns></returns>
        public List<DataEvent> MergeAfter(List<DataEvent> events, DateTime dtAfter, bool ignoreTimeBreaks)
        {
            List<DataEvent> addedEvents = new List<DataEvent>();
            foreach (DataEvent ev in events)
            {
                // The lower bound is inclusive: an event exactly at dtAfter is merged, and one
                // tick earlier is skipped.
                if (ev.DateTime < dtAfter)
                    continue;
                // Time breaks are skipped only on request; otherwise they are merged like any
                // other event.
                if (ignoreTimeBreaks && ev.type == "TimeBreak")
                    continue;
                if (AddEventIfUniqueByContent(ev))
                    addedEvents.Add(ev);
            }
            if (addedEvents.Count == 0)
                return null;
            // Sorting uses DataEvent.CompareTo, which orders by timestamp only. List.Sort is not
            // stable, so events sharing a timestamp may swap places.
            m_Events.Sort();
            return addedEvents;
        }

        public bool Combine(DataEvents dataEvents)
        {
            if (dataEvents == null)
                return false;

            // this part is necessary because some objects restored by the undo mechanism (e.g.
            // carried by anal recors argument of the view goto event) may be uncomplete.
            if (DateTimeToString == null)
                DateTimeToString = dataEvents.DateTimeToString;
            // User types are merged before the events so that the visibility check below can see
            // types that come only from dataEvents. A name already present keeps this object's
            // definition.
            foreach (EventType type in dataEvents.UserEventTypes.Values)
            {
                AddUserEventTypeIfUniqueByContent(type);
            }

            bool eventsAdded = false;
            // The Events property returns an array copy, so adding to this list while iterating
            // dataEvents cannot disturb the loop, even when both objects share the same list.
            foreach (DataEvent ev in dataEvents.Events)
            {
                // Only events whose type is visible in this object's own table are taken. An
                // unknown or empty type name resolves to the Unspecified type, which is created
                // visible, so such events are merged.
                if (GetUserEventType(ev.TypeName).Visible)
                {
                    if (AddEventIfUniqueByContent(ev))
                        eventsAdded = true;
                }
            }
            if (eventsAdded)
            {
                m_Events.Sort();
            }
            return eventsAdded;
        }

        public void Reset()
        {
            // Only the events are cleared. The registered types, both checked and user ones, stay.
            m_Events.Clear();
        }

        public EventType GetUserEventType(string typeName)
        {
            // A null or empty name, and any unknown name, all resolve to the shared Unspecified
            // type, never to null.
            if (typeName == null || typeName == "")
                return s_UnspecifiedEventType;

            EventType et = null;
            if (!m_UserEventTypes.TryGetValue(typeName, out et))
                return s_UnspecifiedEventType;
            return et;
        }

        public void AddUserEventType(EventType et)
        {
            // SortedList.Add throws ArgumentException when the name already exists; use
            // AddUserEventTypeIfUniqueByContent for tolerant adds.
            m_UserEventTypes.Add(et.Name, et);
        }

        public void AddUserEventType(string typeName, Color color)
        {
            EventType et = new EventType(typeName, color);
            m_UserEventTypes.Add(et.Name, et);
        }

        #region static members

        /// <summary>
        /// React to an event and perform pre-programmed actions. Causes a heart beat to add a mark,
        /// for example.
        /// </summary>
        /// <param name="ev">Event that was just added.</param>
        /// <param name="reactions">Reaction list.</param>
        /// <param name="iNode">Must be set only for Analyzer part</param>
        /// <returns>True if at least one action was triggered.</returns>
        public static bool React(DataEvent ev, List<Reaction> reactions, INode iNode)
        {
            Reaction dataTypeReaction = null;
            bool actionSelected = false;
            bool channelMatch = false;

            foreach (Reaction r in reactions)
            {
                // Reactions are scanned in list order. The first reaction that matches both the
                // type and the event's first channel runs its selected actions and stops the scan,
                // so later matches never fire.
                if (ev.type == r.EventTypeName)
                    // type match is found
                {
                    if (ev.channels != null && ev.channels.Length > 0 && r.EventChannelName == ev.channels[0])
                    {
                        channelMatch = true;
                        foreach (FenreLin.BData.Action a in r.Actions)
                        {
                            if (a.Selected)
                            {
                                a.Perform(ev, iNode);
                                actionSelected = true;
                            }
                        }
                        break;
                    }
                    // A type-only reaction (null channel name) is remembered here as a fallback.
                    // If several exist, the last one in the list wins. Only channels[0] is
                    // compared, so an event on channels {"A","B"} never matches a reaction for
                    // "B".
                    if (r.EventChannelName == null)
                        dataTypeReaction = r;
                }
            }
            // The fallback runs only when no channel-specific reaction matched. Example: reactions
            // [type T/channel null, type T/channel "C3"] with an event of type T on channel "C3"
            // run only the second one.
            if (!channelMatch && dataTypeReaction != null)  // type match w/o channel match
            {
                foreach (FenreLin.BData.Action a in dataTypeReaction.Actions)
                {
                    if (a.Selected)
                    {
                        a.Perform(ev, iNode);
                        actionSelected = true;
                    }
                }
            }
            return actionSelected;
        }
        #endregion

        /// <summary>
        /// Find <see cref="DataEvent"/> objects containing <b>eventType/eventTextTarget</b> string and
        /// occurring in the data segment delimited by<b>startDateTime/endDateTime</b>.
        /// </summary>
        /// <param name="eventType">The string interpreted as an <see cref="DataEvent.type"/><br/>
        /// event property (<b>eventType</b> maps into the <see cref="DataEvent.type"/> property<br/>
        /// of the <b>DataEvent</b> object).</param>
        /// <param name="eventTextTarget">The string interpreted as an <see cref="DataEvent.text"/> event<br/>
        /// property (<b>eventTextTarget</b> maps into the <see cref="DataEvent.text"/> property of<br/>
        /// the <b>DataEvent</b> object).</param>
        /// <param name="startDateTime">Lower time boundary of the data segment where the search is conducted.</param>
        /// <param name="endDateTime">Upper time boundary of the data segment where the search is conducted.</param>
        /// <returns>An array of DataEvent objects</returns>
        public DataEvent[] FindEventsOfTypeInRange(string eventType, string eventTextTarget, DateTime startDateTime, DateTime endDateTime)
        {
            ArrayList aDataEvents = new ArrayList();

            foreach (DataEvent ev in m_Events)
            {
                // The range is half-open [start, end): an event exactly at endDateTime is
                // excluded.
                if (startDateTime <= ev.DateTime && ev.DateTime < endDateTime)
                {
                    // The text is matched with the substring rule as well, and either match is
                    // enough. An empty eventType matches every event, because IndexOf of an empty
                    // string returns 0.
                    if (ev.type.IndexOf(eventType) != -1 || (ev.text != null && ev.text.IndexOf(eventTextTarget) != -1))
                    {
                        aDataEvents.Add(ev);
                    }
                }
            }

            return (DataEvent[])aDataEvents.ToArray(typeof(DataEvent));
        }


        /// <summary>
        /// Find <see cref="DataEvent"/> objects occurring in the data segment delimited by<b>startDateTime/endDateTime</b>
        /// including the <see cref="DataEvent"/>s before the start time if they exist.
        /// </summary>
        /// <param name="startDateTime">Lower time boundary of the data segment where the search is conducted.</param>
        /// <param name="endDateTime">Upper time boundary of the data segment where the search is conducted.</param>
        /// <returns>List of <see cref="DataEvent"/> objects satisfying this condition.</returns>
        public List<DataEvent> EventListInRange(DateTime startDateTime, DateTime endDateTime)
        {
            // The type filter is off and time breaks are included.
            return EventListOfTypeInRange(startDateTime, endDateTime, null, false);
        }

        /// <summary>
        /// Find <see cref="DataEvent"/> objects of type <b>eventTypeName</b> occurring in the data segment delimited by<b>startDateTime/endDateTime</b>
        /// including the <see cref="DataEvent"/>s before the start time if they exist.
        /// </summary>
        /// <param name="startDateTime">Lower time boundary of the data segment where the search is conducted.</param>
        /// <param name="endDateTime">Upper time boundary of the data segment where the search is conducted.</param>
        /// <param name="eventType">The <see cref="DataEvent.type"/> of the searched events.</param>
        /// <returns>List of <see cref="DataEvent"/> objects satisfying this condition.</returns>
        public List<DataEvent> EventListOfTypeInRange(DateTime startDateTime, DateTime endDateTime, string eventTypeName, bool ignoreTimeBreaks)
        {
            List<DataEvent> eventList = new List<DataEvent>();

            foreach (DataEvent ev in m_Events)
            {
                if (ignoreTimeBreaks && ev.type == "TimeBreak")
                    continue;
                // The range is half-open as above. The time-break filter is applied before the
                // range test, so it applies regardless of position.
                if (startDateTime <= ev.DateTime && ev.DateTime < endDateTime)
                {
                    // A null or empty type name means any type. Otherwise the match is exact,
                    // unlike the substring match in FindEventsOfTypeInRange.
                    if (eventTypeName == null || eventTypeName == "" || ev.type == eventTypeName)
                        eventList.Add(ev);
                }
            }
            // The method returns null, not an empty list, when nothing falls in range; callers
            // must check for it.
            if (eventList.Count == 0)
                return null;
            return eventList;
        }

        /// <summary>
        /// Returns array index of the <see cref="DataEvent"/> object which timestamp is closest to
        /// <b>dateTime</b>.<br/>
        /// Note: it is assumed Events list is sorted!
        /// </summary>
        /// <param name="dateTime">DateTime defining timestamp of a <see cref="DataEvent"/> object.</param>
        /// <returns>Array index of a <see cref="DataEvent"/> object with closest timestamp.</returns>
        public int GetIndexOfClosestEvent(DateTime dateTime)
        {
            TimeSpan smallestDeltaTimeSoFar = TimeSpan.MaxValue;
            int ix = -1;
            for (int i = 0; i < m_Events.Count; i++)
            {
                DataEvent ev = m_Events[i];
                // Duration makes the distance absolute, so events before and after dateTime
                // compete equally.
                TimeSpan deltaTime = (dateTime - ev.DateTime).Duration();
                // The strict less-than keeps the earlier index on ties. Example: events at 10 s
                // and 20 s with dateTime 15 s give index 0. The method returns -1 for an empty
                // list.
                if (deltaTime < smallestDeltaTimeSoFar)
                {
                    ix = i;
                    smallestDeltaTimeSoFar = deltaTime;
                }
            }
            return ix;
        }

        /// <summary>
        /// Returns label for the channel<b>chName</b>/<b>chIndex</b> as defined at the
        /// <b>dateTime</b>.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="chName"></param>
        /// <param name="chIndex"></param>
        /// <returns>Label or null</returns>
        public string ChannelLabelAtDateTime(DateTime dateTime, string chName, int chIndex)
        {
            // The scan runs backwards, so on a sorted list the latest event at or before dateTime
            // that defines a label wins; events after dateTime are skipped.
            for (int i = m_Events.Count - 1; i >= 0; i--)
            {
                DataEvent ev = m_Events[i];
                if (ev.DateTime > dateTime)
                    continue;
                // The lookup by name is tried first, and the index form is consulted only when the
                // name is not found in that event.
                string s = ev.ChannelLabel(chName);
                if (s == null)
                    s = ev.ChannelLabel(chIndex);
                if (s != null)
                    return s;
            }
            return null;
        }

        /// <summary>
        /// Adds unique type name to dictionary of event types.
        /// </summary>
        /// <param name="typeName">Event type to be added to the dictionary of event types.</param>
        private void AddEventTypeIfUnique(string typeName)
        {
            try
            {
                // The Dictionary indexer throws KeyNotFoundException for a missing key; that
                // exception is the only path that registers a new type. Only an unseen type is set
                // to true, so a type the user has already unchecked keeps its false state.
                bool dummy = m_EventTypes[typeName];
            }
            catch (KeyNotFoundException)
            {
                m_EventTypes[typeName] = true;
            }
        }

        public object Clone()
        {
            DataEvents dataEvents = new DataEvents();
            // The list is new but holds the same DataEvent objects, and the user type table holds
            // the same EventType objects. Checked types, handlers and DateTimeToString are not
            // copied.
            dataEvents.m_Events = new List<DataEvent>(m_Events);
            dataEvents.m_UserEventTypes = new SortedList<string, EventType>(m_UserEventTypes);
            return dataEvents;
        }
        #endregion methods
    }
    #endregion DataEvents class

    #region DataEvent class

    /// <summary>
    /// Represents a data along with its owner <see cref="DataEvents"/> object.
    /// </summary>
    public class DataEvent : IComparable
    {
        #region protected data members
        DateTime m_dateTime;
        string m_typeName;
        string[] m_channelNames;
        string m_source; // component, object (reader)
        string m_text;
        string m_textColorName;
        string m_body; // description of what's taking place (parameters of printing, for instance)
        string m_channelLabels;

        object m_Tag;
        #endregion

        #region class construction

        public DataEvent()
        { }

        /// <summary>
        /// Creates an object which initializes <see cref="DataEvent.DateTime"/> property with
        /// <b>m_dateTime</b> and <see cref="DataEvent.TypeName"/> property with <b>typeName</b>.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="typeName"></param>
        public DataEvent(DateTime dateTime, string typeName)
        {
            m_dateTime = dateTime;
            m_typeName = typeName;
        }


        /// <summary>
        /// Creates an object which initializes <see cref="DataEvent.DateTime"/>,<br/>
        /// <see cref="DataEvent.TypeName"/> and <see cref="DataEvent.channels"/> properties<br/>
        /// with <b>dateTime</b>, <b>typeName</b> and <b>channelNames</b> respectively.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="typeName"></param>
        /// <param name="channelNames"></param>
        public DataEvent(DateTime dateTime, string typeName, string[] channelNames)
        {
            m_dateTime = dateTime;
            m_typeName = typeName;
            m_channelNames = channelNames;
        }

        /// <summary>
        /// Creates an object which initializes <see cref="DataEvent.DateTime"/>,<br/>
        /// <see cref="DataEvent.TypeName"/>, <see cref="DataEvent.channels"/> and<br/>
        /// <see cref="DataEvent.source"/> properties<br/>
        /// with <b>dateTime, typeName, channelNames</b> and <b>source</b> respectively.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="typeName"></param>
        /// <param name="channelNames"></param>
        /// <param name="source"></param>
        public DataEvent(DateTime dateTime, string typeName, string[] channelNames, string source)
        {
            m_dateTime = dateTime;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
        }

        /// <summary>
        /// Creates an object which initializes <see cref="DataEvent.DateTime"/>,<br/>
        /// <see cref="DataEvent.TypeName"/>, <see cref="DataEvent.channels"/>,<br/>
        /// <see cref="DataEvent.source"/> and <see cref="DataEvent.text"/> properties<br/>
        /// with <b>dateTime, typeName, channelNames, source</b> and <b>text</b><br/>
        /// respectively.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="typeName"></param>
        /// <param name="channelNames"></param>
        /// <param name="source"></param>
        /// <param name="text"></param>
        public DataEvent(DateTime dateTime, string typeName, string[] channelNames, string source, string text)
        {
            m_dateTime = dateTime;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
            m_text = text;
        }

        /// <summary>
        /// Creates an object which initializes <see cref="DataEvent.DateTime"/>,<br/>
        /// <see cref="DataEvent.TypeName"/>, <see cref="DataEvent.channels"/>,<br/>
        /// <see cref="DataEvent.source"/>, <see cref="DataEvent.text"/> and<br/>
        /// <see cref="DataEvent.textColor"/> properties with <b>dateTime, typeName,<br/>
        /// channelNames, source, text</b> and a color associated with <b>textColorName</b>,<br/>
        /// respectively.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="typeName"></param>
        /// <param name="channelNames"></param>
        /// <param name="source"></param>
        /// <param name="text"></param>
        /// <param name="textColorName">Color name, for instance, "Red" or "Gold".</param>
        public DataEvent(DateTime dateTime, string typeName, string[] channelNames, string source, string text, string textColorName)
        {
            m_dateTime = dateTime;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
            m_text = text;
            m_textColorName = textColorName;
        }

        /// <summary>
        /// Creates an object which initializes <see cref="DataEvent.DateTime"/>,<br/>
        /// <see cref="DataEvent.TypeName"/>, <see cref="DataEvent.channels"/>,<br/>
        /// <see cref="DataEvent.source"/>, <see cref="DataEvent.text"/> and<br/>
        /// <see cref="DataEvent.textColor"/> properties with <b>dataTime, typeName,<br/>
        /// channelNames, source, text</b> and a color <b>textColor</b>,<br/>
        /// respectively.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="typeName"></param>
        /// <param name="channelNames"></param>
        /// <param name="source"></param>
        /// <param name="text"></param>
        /// <param name="textColor"></param>
        public DataEvent(DateTime dateTime, string typeName, string[] channelNames, string source, string text, Color textColor)
        {
            m_dateTime = dateTime;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
            m_text = text;
            // Only the color name is stored. Color.FromName later rebuilds the color from that
            // name, so a color without a known name does not come back as the same ARGB value.
            m_textColorName = textColor.Name;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="ev"></param>
        public DataEvent(DataEvent ev)
        {
            m_dateTime = ev.DateTime;
            m_typeName = ev.m_typeName;
            // The channel array is copied element by element, so editing the copy's channels
            // leaves the source untouched. Tag and channelLabels are not carried over.
            m_channelNames = null;
            if (ev.m_channelNames != null)
            {
                m_channelNames = new String[ev.m_channelNames.Length];
                ev.m_channelNames.CopyTo(m_channelNames, 0);
            }
            m_source = ev.m_source;
            m_text = ev.m_text;
            m_body = ev.m_body;
            m_textColorName = ev.m_textColorName;
        }
        #endregion

        [XmlAttribute("time")]
        public string time
        {
            get
            {
                // The format keeps seven fractional digits, which is full tick precision, so a
                // write and read round trip does not lose time resolution.
                return m_dateTime.ToString(@"yyyy-MM-ddTHH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // Written and parsed with the invariant culture, so the ISO layout reads the same
                // under any culture.
                m_dateTime = DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        [XmlAttribute("type")]
        public string type
        {
            get
            {
                return m_typeName;
            }
            set
            {
                m_typeName = value;
            }
        }

        [XmlIgnoreAttribute()]
        public string TypeName
        {
            get { return m_typeName; }
        }

        public string[] channels
        {
            get
            {
                return m_channelNames;
            }
            set
            {
                m_channelNames = value;
            }
        }

        public string source
        {
            get
            {
                return m_source;
            }
            set
            {
                m_source = value;
            }
        }

        public string body
        {
            get
            {
                return m_body;
            }
            set
            {
                m_body = value;
            }
        }

        public string channelLabels
        {
            get
            {
                return m_channelLabels;
            }
            set
            {
                m_channelLabels = value;
            }
        }

        public string text
        {
            get
            {
                return m_text;
            }
            set
            {
                m_text = value;
            }
        }

        public string textColorName
        {
            get
            {
                return m_textColorName;
            }
            set
            {
                m_textColorName = value;
            }
        }

        [XmlIgnoreAttribute()]
        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Represents date and time which will be read or written from/to XML file.
        /// </summary>
        [XmlIgnoreAttribute()]
        public DateTime DateTime
        {
            get { return m_dateTime; }
            set { m_dateTime = value; }
        }

        [XmlIgnoreAttribute()]
        public Color TextColor
        {
            get 
            { 
                return Color.FromName(m_textColorName); 
            }
            set 
            { 
                m_textColorName = value.Name; 
            }
        }

        /// <summary>
        /// Determines whether the data are the same as in <b>ev</b> object.<br/>
        /// The comparison is performed on the <see name="DateTime"/>, <see name="body"/>, <see name="type"/>
        /// and <see name="channels"/> properties only, thus without regard to other properties.
        /// </summary>
        /// <param name="ev"><see cref="DataEvent"/>object to compare with the current <see cref="DataEvent"/></param>
        /// <returns>True if the <b>ev</b> sequence is the same; False otherwise.</returns>
        public bool IsTheSameAs(DataEvent ev)
        {
            // Equality covers time, body, type and the channel array element by element. Two
            // events that differ only in text, source, color or labels count as the same and are
            // not added twice.
            return (DateTime == ev.DateTime && body == ev.body && type == ev.type
              && AreTheSameArrays(channels, ev.channels));
        }

        public override string ToString()
        {
            return text != null ? text : type;
        }

        public string ToStringWithDateTime(DateTimeToStringDelegate DateTimeToString)
        {
            string str = DateTimeToString == null ? DateTime.ToString("yyyy/MM/dd HH:mm:ss") :
              DateTimeToString(DateTime);
            return str + " - " + ToString();
        }
        public string ToStringWithDateTime()
        {
            return ToStringWithDateTime(null);
        }

        /// <summary>
        /// Returns one of the channel labels as defined by<br/>
        /// $ChannelName=Label or<br/>
        /// Channel_Name=Label
        /// </summary>
        /// <param name="chName"></param>
        /// <returns></returns>
        public string ChannelLabel(string chName)
        {
            // Only "ChannelNamesChanged" events may fall back to body. Any other type without
            // channelLabels has no label.
            if (this.type != "ChannelNamesChanged")
            {
                if (m_channelLabels == null || m_channelLabels == "")
                    return null;
            }
            string[] aChName2Labels = null;
            string[] aChNameLabelPair;
            if (m_channelLabels != null && m_channelLabels != "")
            {
                // The expected format is "name=label;name=label". Example: "Fp1=Left;Fp2=Right"
                // with chName "Fp2" gives "Right". The comparison is exact and case-sensitive, and
                // the first matching pair wins.
                aChName2Labels = m_channelLabels.Split(new char[] { ';' });
            }
            else if (this.TypeName == "ChannelNamesChanged")
            {
                aChName2Labels = this.body.Split(new char[] { ';' });
            }

            if (aChName2Labels == null)
                return null;
            foreach (string chName2Label in aChName2Labels)
            {
                aChNameLabelPair = chName2Label.Split(new char[] { '=' });
                if (aChNameLabelPair[0] == chName)
                    return aChNameLabelPair[1];
            }
            return null;	// chName cannot be found in the Label
        }

        /// <summary>
        /// Returns one of the channel labels as defined by<br/>
        /// (Label1)(Label2)... or<br/>
        /// ChannelReselection(Name1)(Label1)(Name2)(Label2) ...
        /// </summary>
        /// <param name="chIndex"></param>
        /// <returns></returns>
        public string ChannelLabel(int chIndex)
        {
            // Only "Channels reselected" events may fall back to text. Any other type without
            // channelLabels has no label.
            if (this.type != "Channels reselected")
            {
                if (m_channelLabels == null || m_channelLabels == "")
                    return null;
            }

            string[] aChannelLabels = null;
            // The positional format must start with '('. Example: "(A)(B)(C)" with chIndex 1 gives
            // "B"; an index beyond the count gives null.
            if (m_channelLabels != null && m_channelLabels != "" && m_channelLabels[0] == '(')
            {
                aChannelLabels = m_channelLabels.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                if (aChannelLabels.Length > chIndex)
                    return aChannelLabels[chIndex];
            }
            else if (this.TypeName == "Channels reselected" && this.text != null)
            {
                // the "ChannelReselection" string is ignored by the split method
                aChannelLabels = this.text.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
                // The leading text before the first '(' remains element 0, hence the offset of
                // one. Example: "P(a)(b)" splits to P, a, b, and chIndex 0 gives "a".
                if (aChannelLabels.Length > chIndex + 1)
                    return aChannelLabels[chIndex + 1];
            }
            return null;
        }

        private bool AreTheSameArrays(string[] ar1, string[] ar2)
        {
            // The same reference, including both null, counts as equal. Null compared with an
            // empty array does not.
            if (ar1 == ar2)
                return true;
            if (ar1 == null || ar2 == null)
                return false;
            if (ar1.Length != ar2.Length)
                return false;
            for (int i = 0; i < ar1.Length; i++)
            {
                if (ar1[i] != ar2[i])
                    return false;
            }
            return true;
        }

        public int CompareTo(object obj)
        {
            DataEvent ev = obj as DataEvent;
            // The order is by timestamp only; the other fields never break ties.
            return DateTime.CompareTo(ev.DateTime);
        }
    }
    #endregion DataEvent class

    #region EventType class

    /// <summary>
    /// Represents a type of a <see cref="DataEvent"/> along with its display and graphics preferences.
    /// </summary>
    public class EventType
    {
        EventScope m_Scope = EventScope.NonChannel;
        GraphElement m_GraphElement = new GraphElement();


        bool m_Visible = true;
        bool m_Checked = true;

        public EventType()
        {
        }
        public EventType(string name)
        {
            this.m_Name = name;
        }
        public EventType(string name, bool visible)
        {
            this.m_Name = name;
            this.m_Visible = visible;
        }
        public EventType(string name, bool visible, Color textColor)
        {
            m_Name = name;
            m_Visible = visible;
            m_GraphElement.TextBrush = new SolidBrush(textColor);
            // A null pen means this type is drawn with text only and no line.
            m_GraphElement.Pen = null;
        }
        public EventType(string name, EventScope scope)
        {
            this.m_Name = name;
            this.m_Scope = scope;
        }
        public EventType(string name, Color textColor)
        {
            m_Name = name;
            m_GraphElement.TextBrush = new SolidBrush(textColor);
            m_GraphElement.Pen = null;
        }

        public EventType(string name, Color textColor, Color lineColor)
        {
            m_Name = name;
            m_GraphElement.TextBrush = new SolidBrush(textColor);
            m_GraphElement.Pen = new Pen(lineColor);
        }
        public EventType(string name, Brush textBrush, Pen linePen)
        {
            m_Name = name;
            m_GraphElement.TextBrush = textBrush;
            m_GraphElement.Pen = linePen;
        }

        public EventType CreateCopy()
        {
            EventType et = new EventType();
            et.Name = this.Name;
            et.Scope = this.Scope;
            // The graph element is copied through its own CreateCopy, so restyling the copy does
            // not affect this type.
            et.GraphElement = this.GraphElement.CreateCopy();
            et.Visible = this.Visible;
            et.Checked = this.Checked;
            return et;
        }

        private string m_Name = "";
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public EventScope Scope
        {
            get { return m_Scope; }
            set { m_Scope = value; }
        }

        public GraphElement GraphElement
        {
            get { return m_GraphElement; }
            set { m_GraphElement = value; }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        public bool Checked
        {
            get { return m_Checked; }
            set { m_Checked = value; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
    #endregion EventType class

    #region CheckedEventTypes class

    /// <summary>
    /// Maps a type name to its filter check state.
    /// </summary>
    public class CheckedEventTypes : Dictionary<string, bool>
    {
        public bool Checked(DataEvent ev)
        {
            // This indexer throws KeyNotFoundException for a type that was never registered
            // through AddEventTypeIfUnique, so only pass events that went through AddEvent or
            // AddEventRange.
            return this[ev.TypeName];
        }
    }

    #endregion CheckedEventTypes class

    #region ExamComponent class

    public class ExamComponent
    {
        public enum ComponentView { Navigation, Analysis };

        #region class data
        private static ExamComponentCreator s_ExamComponentCreator;
        #endregion class data

        #region class data members
        ExamComponentSettings m_Settings;
        SortedList<string, EventType> m_UserEventTypes = new SortedList<string, EventType>();
        List<ExamComponent> m_LinkedComponents = new List<ExamComponent>();
        string m_ErrorMessage;
        Navigator m_Navigator;
        Analyzer m_Analyzer; // to be a derivative class
        SplitContainer m_GraphsContainer;
        ExamContainer m_ExamContainer;
        CalculatorsContainer m_CalculatorsContainer;
        SplitContainer m_ComponentContainer; // toolbar + graphs
        #endregion class data members

        #region class construction

        public static ExamComponentCreator ExamComponentCreator
        {
            set
            {
                s_ExamComponentCreator = value;
            }
            get
            {
                return s_ExamComponentCreator;
            }
        }

        public ExamComponent(ExamComponentSettings settings)
        {
            construct(settings);
        }

        public static ExamComponent CreateFromFile(string startupDirectory, string componentName)
        {
            // The creator must be assigned before any file-based creation; both overloads throw
            // until it is.
            if (s_ExamComponentCreator == null)
                throw new Exception("ExamComponenCreator not set.");
            return s_ExamComponentCreator.CreateFromFile(startupDirectory, componentName);
        }
        public static ExamComponent CreateFromFile(string filePath)
        {
            if (s_ExamComponentCreator == null)
                throw new Exception("ExamComponenCreator not set.");
            return s_ExamComponentCreator.CreateFromFile(filePath);
        }

        public void construct(ExamComponentSettings settings)
        {
            this.m_Settings = settings;

            // The navigator and analyzer must exist before their graphs are placed below and
            // before the shared type table is handed to them.
            m_Navigator = new Navigator(this);
            m_Analyzer = new Analyzer(this); // to be a derivative class

            m_GraphsContainer = new SplitContainer();
            m_GraphsContainer.Name = "GraphContainer";
            if (settings != null)
                m_GraphsContainer.Name += " - " + settings.Name;
            // width of each panel will be updated by "Resize" event handler
            m_GraphsContainer.Width = 500;
            m_Navigator.DataGraph.ShowEventsList(true);
            m_Analyzer.DataGraph.ShowEventsList(true);
            m_Navigator.DataGraph.Dock = DockStyle.Fill;
            m_Analyzer.DataGraph.Dock = DockStyle.Fill;
            m_GraphsContainer.Panel1.Controls.Add(Navigator.DataGraph);
            m_GraphsContainer.Panel2.Controls.Add(Analyzer.DataGraph);
            m_GraphsContainer.SplitterWidth = 4;
            m_GraphsContainer.SplitterDistance = m_GraphsContainer.Size.Width / 2;
            // The component starts in navigation view, with only the navigator panel shown.
            m_GraphsContainer.Panel2Collapsed = true;

            m_ComponentContainer = new SplitContainer();
            m_ComponentContainer.Name = "ComponentContainer";
            // width of each panel will be updated by "Resize" event handler
            m_ComponentContainer.Width = 500;
            // with vertical split containers panels will expand strechted to up/down
            // while with horizontal ones panels will expand to left/right
            m_ComponentContainer.Orientation = Orientation.Horizontal;
            m_GraphsContainer.Dock = DockStyle.Fill;
            m_ComponentContainer.Panel1.Controls.Add(m_GraphsContainer);
            m_ComponentContainer.SplitterWidth = 4;
            m_ComponentContainer.SplitterDistance = m_ComponentContainer.Height / 2;
            // The calculators panel stays hidden until a non-empty CalculatorsContainer is
            // assigned.
            m_ComponentContainer.Panel2Collapsed = true;

            //////////////////////////////////////////////////////////////////////////////////////
            // restore event types and their appearances from settings
            //
            foreach (EventType ut in settings.UserEventTypes)
            {
                AddUserEventType(ut);
            }
            // pass the same event type table to readers so that events drawing be
            // done with appropriate event highlighting
            m_Navigator.Reader.Events.UserEventTypes = m_UserEventTypes;
            m_Analyzer.UserEventTypes = m_UserEventTypes;
        }

        // to be a derivative class
        public ExamContainer ExamContainer
        {
            get
            {
                return m_ExamContainer;
            }
            set
            {
                m_ExamContainer = value;
            }
        }
        #endregion

        #region properties

        public ExamComponentSettings Settings
        {
            get
            {
                return m_Settings;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return m_ErrorMessage;
            }
        }

        public Analyzer Analyzer
        {
            get
            {
                return m_Analyzer;
            }
            set // assigned in ApplicationComponents
            {
                m_Analyzer = value;
                // The back-reference is set on every assignment, so an analyzer always points to
                // the component that holds it.
                value.ExamComponent = this;
            }
        }

        public CalculatorsContainer CalculatorsContainer
        {
            get { return m_CalculatorsContainer; }
            set
            {
                // Null or an empty container leaves the current panel and menus unchanged.
                if (value == null || value.Calculators.Count == 0)
                    return; // no calculators panel
                // Kalman filter panel
                if (m_CalculatorsContainer != null)
                    ComponentContainer.Panel2.Controls.Remove(m_CalculatorsContainer);
                m_CalculatorsContainer = value;
                // Thus kalman filter options will appear along with "jump/print/save...selected page" menu
                // added to the navigator part in the ApplicationComponent.CreateComponentFromSettings() method
                m_Navigator.DataGraph.contextMenuDataRegion.MergeMenu(m_CalculatorsContainer.Menu);
                // both the button click and the appearance of the popup menu ending with the click on one of
                // its sub-menu must result in performing proper actions.  Thus the menu is conditioned
                // in the popup handler rather than in the button click handler.
                m_Navigator.DataGraph.contextMenuDataRegion.Popup += m_CalculatorsContainer.m_Menu_Popup;
                m_CalculatorsContainer.OnMenuClick += m_CalculatorsContainer_OnMenuClick;

                m_CalculatorsContainer.Dock = DockStyle.Fill;
                ComponentContainer.Panel2.Controls.Add(m_CalculatorsContainer);

                ComponentContainer.Panel2Collapsed = false;
            }
        }

        private void m_CalculatorsContainer_OnMenuClick(Calculator calculator, string command) // <-- "Calculate"
        {
            DataBufferT dataBuffer = Navigator.Reader.Buffer;

            DateTime timelineTime = dataBuffer.TimeLineDateTime;
            long navigatorScan = dataBuffer.TimeLineScan;
            double sampleRate = dataBuffer.MasterSampleRate;

            // define the range of scans to be processed and get data into dataFragments
            DataChannelInfo[] dataChannelInfos = null;
            // Processing runs from the timeline position to the end of the buffer. Example: 10000
            // scans with the timeline at scan 2500 gives 7500 scans. At the end of the buffer this
            // gives zero.
            long scansToBeProcessed = dataBuffer.SizeInScans - dataBuffer.TimeLineScan;
            object[] dataFragments = dataBuffer.GetDataFromSelectedChannels(
                navigatorScan, scansToBeProcessed, true, out dataChannelInfos);

            // A null calculator means the menu asked for all calculators at once; the order is
            // initialize, create results, feed, calculate.
            if (calculator == null) // all calculators
            {
                CalculatorsContainer.InitializeCalculators(
                    scansToBeProcessed,
                    sampleRate,
                    dataChannelInfos
                );
                CalculatorsContainer.CreateResults(
                    scansToBeProcessed, sampleRate,
                    dataChannelInfos,
                    timelineTime);
                CalculatorsContainer.FeedData(dataFragments, scansToBeProcessed);
                CalculatorsContainer.Calculate();
                foreach (Calculator c in CalculatorsContainer.Calculators)
                    c.AddCurrentResultToListViewAndDraw();
            }
            else // single calculator
            {
                // A single calculator reacts only to "Calculate"; any other string still reaches
                // the refresh below.
                switch (command)
                {
                    case "Calculate":
                        calculator.Initialize(scansToBeProcessed, sampleRate, dataChannelInfos);
                        calculator.CreateResult(
                            scansToBeProcessed, sampleRate, dataChannelInfos,
                            timelineTime, new CalcResultDrawSettings(0d, 0.04));
                        calculator.FeedData(dataFragments, scansToBeProcessed);
                        calculator.Calculate();
                        calculator.AddCurrentResultToListViewAndDraw();
                        break;
                }
            }
            // The graphs are refreshed after either branch, including for an unrecognized command.
            this.CalculatorsContainer.RefreshGraphs();
        }

        public SortedList<string, EventType> UserEventTypes
        {
            get
            {
                return m_UserEventTypes;
            }
            set
            {
                m_UserEventTypes = value;
                // pass the same event type table to readers so that events drawing be
                // done with appropriate event highlighting
                Analyzer.AnalRecord.Events.UserEventTypes = value;
                Navigator.Reader.Events.UserEventTypes = value;
            }
        }

        public Navigator Navigator
        {
            get
            {
                return m_Navigator;
            }
        }

        /// <summary>
        /// Provides this component's (data graph sub-component) location info needed
        /// to adjust the datetime dialog box location while it pops-up.
        /// </summary>
        public Point GraphScreenLocation
        {
            get
            {
                // The container's own top-left corner, in screen coordinates.
                return (m_GraphsContainer.PointToScreen(Point.Empty));
            }
        }

        public SplitContainer GraphsContainer
        {
            get
            {
                return m_GraphsContainer;
            }
        }

        public SplitContainer ComponentContainer
        {
            get
            {
                return m_ComponentContainer;
            }
        }

        public string Name
        {
            get
            {
                return m_Settings.Name;
            }
            set
            {
                m_Settings.Name = value;
                if (Settings != null)
                    Settings.Name = value;
                if (Analyzer != null)
                    Analyzer.Name = value;
                if (Navigator != null)
                    Navigator.Name = value;
            }
        }

        public string GraphTitle
        {
            set
            {
                if (m_Analyzer != null)
                    m_Analyzer.DataGraph.Title.Text = value;
                if (m_Navigator != null)
                    m_Navigator.DataGraph.Title.Text = value;
            }
        }
        #endregion

        #region methods
        public List<ExamComponent> LinkedComponents
        {
			get
			{
				return m_LinkedComponents;
			}
        }

        public void MakeActive()
        {
            m_ExamContainer.SetActiveExamComponent(this);
        }

        public void RemoveFromContainer()
        {
            m_ExamContainer.RemoveExamComponent(this);
        }

        ///<seealso cref="ExamComponent.LinkComponents"/>
        public bool Open(string filePath)
        {
            if (!Navigator.Open(filePath))
            {
                m_ErrorMessage = filePath + ":" + "\nNavigator: " + Navigator.ErrorMessage;
                return false;
            }
            Analyzer.AnalToolbar.btNavigate.Visible = true;
            return true;
        }

        public void Close()
        {
            Analyzer.Close();
            Navigator.Close();
        }

        /// <summary>
        /// Adds this <see cref="ExamComponent"/> to the <b>m_LinkedComponents</b> collection of the
        /// <b>component</b> and vice versa.<br/>
        /// This method is called after all components are created (loaded)! Otherwise it is not possible to
        /// work with linked component which was not created yet.
        /// </summary>
        /// <param name="component">Component to be linked.</param>
        /// <seealso cref="Analyzer.OnCalculatorAdded"/>
        ///<seealso cref="LinkComponent"/>
        public void LinkComponents(ExamComponent component)
        {
            // Linking a component to itself is ignored. There is no duplicate check, so linking
            // the same pair twice adds two entries on each side.
            if (this == component)
                return;
            m_LinkedComponents.Add(component);
            component.m_LinkedComponents.Add(this);
        }

        /// <summary>
        /// Adds the <b>component</b> to the list of the linked components owned by this component.
        /// </summary>
        /// <param name="component">Component to be linked.</param>
        /// <seealso cref="Analyzer.OnCalculatorAdded"/>
        /// <seealso cref="LinkComponents"/>
        public void LinkComponent(ExamComponent component)
        {
            // This link is one-way only; the other component's list is not changed.
            m_LinkedComponents.Add(component);
        }

        public void SetupDataGraphs(DataGraphSettings graphSettings, bool drawGraph)
        {
            // A graph that fails setup has its panel collapsed, so only a successfully set-up view
            // stays visible.
            if (!m_Navigator.SetupDataGraph(graphSettings, drawGraph))
                m_GraphsContainer.Panel1Collapsed = true;
            if (!m_Analyzer.SetupDataGraph(graphSettings, drawGraph))
                m_GraphsContainer.Panel2Collapsed = true;
        }

        /// <summary>
        /// Adds <see cref="EventType"/> object to <b>m_UserEventTypes</b> collection owned by the class.
        /// </summary>
        /// <param name="eventType"><see cref="EventType"/> object to be added.</param>
        public void AddUserEventType(EventType eventType)
        {
            // This throws ArgumentException on a duplicate name; settings must not list a type
            // twice.
            UserEventTypes.Add(eventType.Name, eventType);
        }

        public void AddFilterComponent(ExamComponent filterComponent)
        {
            Analyzer.AddNode(filterComponent.Analyzer.Filter);
            // the filter component was created (with all its non-null pointers)
            // just before the call of this function. Thus we know it's node is Filter
            filterComponent.Analyzer.SetFilterState(Analyzer.State == Analyzer.AState.analysis ?
                Analyzer.AnalReaderPump : Analyzer.Filter);
        }

        public void StartAnalysis()
        {
            // The analysis starts from the navigator's current timeline time, so it must be read
            // before any view switch.
            DateTime timeLineDateTime = Navigator.Reader.Buffer.TimeLineDateTime;
            // The view is shown first so the analysis graph has its window handle before the pump
            // thread draws: without one, Invoke is not required and it draws on the pump thread.
            SetAnalysisView();
            Analyzer.StartAnalysis(timeLineDateTime);
            // ensure that analysis buffer is following real time
            Analyzer.View.MoveEnd();
            // This prevents messing up when starting analysis is done right 
            // after a goto.
            Navigator.AnalysisState = true;
        }

        public void PauseAnalysis()
        {
            Analyzer.PauseAnalysis();
        }

        public void ResumeAnalysis()
        {
            Analyzer.ResumeAnalysis();
        }

        public void ResetAnalysis()
        {
            // The navigator jumps to the analyzer's clock time before the reset, while that clock
            // still holds the analysis position.
            SwitchToNavigation();
            Analyzer.ResetAnalysis();
            // This notifies the navigator that an analysis stops so that 
            // it may start a new one when continued -> restart -> different times.
            Navigator.AnalysisState = false;
        }

        public void SetAnalysisView()
        {
            // Layout is suspended so both collapse flags change in one layout pass, without an
            // intermediate state where both panels are hidden or both are shown.
            m_GraphsContainer.SuspendLayout();
            m_GraphsContainer.Panel1Collapsed = true;
            m_GraphsContainer.Panel2Collapsed = false;
            m_GraphsContainer.ResumeLayout(true);
        }

        public void SetNavigationView()
        {
            m_GraphsContainer.SuspendLayout();
            m_GraphsContainer.Panel1Collapsed = false;
            m_GraphsContainer.Panel2Collapsed = true;
            m_GraphsContainer.ResumeLayout(true);
        }

        public void SetCombinedView()
        {
            m_GraphsContainer.SuspendLayout();
            m_GraphsContainer.Panel1Collapsed = false;
            m_GraphsContainer.Panel2Collapsed = false;
            m_GraphsContainer.ResumeLayout(true);
        }

        public void SwitchToNavigation()
        {
            Navigator.GotoDateTime(m_Analyzer.AnalRecord.Clock.ExamDateTime);
            SetNavigationView();
        }

        public void SwitchToAnalysis()
        {
            SetAnalysisView();
        }

        public void SetFontSizes(string size)
        {
            Navigator.DataGraph.SetFontSizes(size);
            Analyzer.DataGraph.SetFontSizes(size);
        }

        public string GetFontSizeName()
        {
            string size = Navigator.DataGraph.GetFontSizes();
            // The analyzer's size counts only once its graph is initialized. Differing sizes are
            // reported as "Unknown".
            if (m_Analyzer.DataGraph.Initialized)
            {
                string size2 = Analyzer.DataGraph.GetFontSizes();
                if (size == size2)
                    return size;
                else
                    return "Unknown";
            }
            else
                return size;
        }

        private void m_GraphsContainer_Resize(object sender, EventArgs e)
        {
            // Horizontal layout splits the width between the navigator and analyzer panels.
            BDataUtils.AdjustGraphsLayout(m_GraphsContainer, BDataUtils.LayoutStyle.Horz);
        }
        #endregion
    }
    #endregion
}
