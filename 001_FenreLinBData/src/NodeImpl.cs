using System;
using System.Collections.Generic;
using System.Collections;

namespace FenreLin.BData
{
    /// <summary>
    /// Base class for a data acquisition or processing node
    /// </summary>
    public abstract class NodeImpl : INode, INodeEventsConsumer, IDataSourceEventsConsumer
    {      
        /// <summary>
        /// The backing fields are explicit so this class can test them for null before raising and
        /// clear them all in RemoveAllNodes.
        /// </summary>
        private EventGeneratedHandler            m_EventGeneratedHandler;
        private StartProcessingHandler           m_StartProcessingHandler;
        private PauseProcessingHandler           m_PauseProcessingHandler;
        private ResumeProcessingHandler          m_ResumeProcessingHandler;
        private ResetProcessingHandler           m_ResetProcessingHandler;
        private FeedDataObjectHandler            m_FeedDataObjectHandler;
        private FeedDataDoubleHandler            m_FeedDataDoubleHandler;
        private FeedDataFloatHandler             m_FeedDataFloatHandler;
        private AddEventsHandler                 m_AddEventsHandler;
        private AddTimeBreaksHandler             m_AddTimeBreaksHandler;

        public event EventGeneratedHandler OnEventGenerated
        {
            // Combine appends to the invocation list, so handlers run in the order they were
            // added. Removing the last handler leaves the field null.
            add    { m_EventGeneratedHandler = System.Delegate.Combine(m_EventGeneratedHandler, value) as EventGeneratedHandler; }
            remove { m_EventGeneratedHandler = System.Delegate.Remove(m_EventGeneratedHandler, value) as EventGeneratedHandler; }
        }
        public event StartProcessingHandler OnStartProcessing
        {
            add    { m_StartProcessingHandler = System.Delegate.Combine(m_StartProcessingHandler, value) as StartProcessingHandler; }
            remove { m_StartProcessingHandler = System.Delegate.Remove(m_StartProcessingHandler, value) as StartProcessingHandler; }
        }
        public event PauseProcessingHandler OnPauseProcessing
        {
            add    { m_PauseProcessingHandler = System.Delegate.Combine(m_PauseProcessingHandler, value) as PauseProcessingHandler; }
            remove { m_PauseProcessingHandler = System.Delegate.Remove(m_PauseProcessingHandler, value) as PauseProcessingHandler; }
        }
        public event ResumeProcessingHandler OnResumeProcessing
        {
            add    { m_ResumeProcessingHandler = System.Delegate.Combine(m_ResumeProcessingHandler, value) as ResumeProcessingHandler; }
            remove { m_ResumeProcessingHandler = System.Delegate.Remove(m_ResumeProcessingHandler, value) as ResumeProcessingHandler; }
        }
        public event ResetProcessingHandler OnResetProcessing
        {
            add    { m_ResetProcessingHandler = System.Delegate.Combine(m_ResetProcessingHandler, value) as ResetProcessingHandler; }
            remove { m_ResetProcessingHandler = System.Delegate.Remove(m_ResetProcessingHandler, value) as ResetProcessingHandler; }
        }
        public event FeedDataObjectHandler OnFeedDataObject
        {
            add    { m_FeedDataObjectHandler = System.Delegate.Combine(m_FeedDataObjectHandler, value) as FeedDataObjectHandler; }
            remove { m_FeedDataObjectHandler = System.Delegate.Remove(m_FeedDataObjectHandler, value) as FeedDataObjectHandler; }
        }
        public event FeedDataDoubleHandler OnFeedDataDouble
        {
            add    { m_FeedDataDoubleHandler = System.Delegate.Combine(m_FeedDataDoubleHandler, value) as FeedDataDoubleHandler; }
            remove { m_FeedDataDoubleHandler = System.Delegate.Remove(m_FeedDataDoubleHandler, value) as FeedDataDoubleHandler; }
        }
        public event FeedDataFloatHandler OnFeedDataFloat
        {
            add    { m_FeedDataFloatHandler = System.Delegate.Combine(m_FeedDataFloatHandler, value) as FeedDataFloatHandler; }
            remove { m_FeedDataFloatHandler = System.Delegate.Remove(m_FeedDataFloatHandler, value) as FeedDataFloatHandler; }
        }
        public event AddEventsHandler OnAddEvents
        {
            add    { m_AddEventsHandler = System.Delegate.Combine(m_AddEventsHandler, value) as AddEventsHandler; }
            remove { m_AddEventsHandler = System.Delegate.Remove(m_AddEventsHandler, value) as AddEventsHandler; }
        }
        public event AddTimeBreaksHandler OnAddTimeBreaks
        {
            add    { m_AddTimeBreaksHandler = System.Delegate.Combine(m_AddTimeBreaksHandler, value) as AddTimeBreaksHandler; }
            remove { m_AddTimeBreaksHandler = System.Delegate.Remove(m_AddTimeBreaksHandler, value) as AddTimeBreaksHandler; }
        }

        protected ExamComponent             m_ExamComponent     = null;
        protected IDataSource               m_DataSource        = null;
        /// <summary>
        /// A new node starts in Reset, so it accepts StartProcessing right away.
        /// </summary>
        protected DataProcessingState       m_ProcessingState   = DataProcessingState.Reset;
        protected string                    m_Name              = "";
        protected string                    m_DerivedClass;
        protected bool                      m_AcceptingData     = true;

        /// <summary>
        /// A datasource to receive data and events from.
        /// </summary>
        public IDataSource DataSource
        {
            get { return m_DataSource; }
            set { m_DataSource = value; }
        }

        /// <summary>
        /// The exam component, which contains signal and other support information
        /// </summary>
        public ExamComponent ExamComponent
        {
            get { return m_ExamComponent; }
            set { m_ExamComponent = value; }
        }

        /// <summary>
        /// The name of this node.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        protected DataEvents                m_Events            = new DataEvents();

        /// <summary>
        /// The DataEvents for this node. Contains a list of events (markers) which were fired during the processing by this Node
        /// </summary>
        public DataEvents Events
        {
            get { return m_Events; }
            set { m_Events = value; }
        }

        /// <summary>
        /// There is no setter, so the clock instance stays fixed for the node's lifetime and only
        /// its contents change.
        /// </summary>
        protected DataClock                 m_Clock = new DataClock();

        /// <summary>
        /// The clock for tracking times and time breaks
        /// </summary>
        public DataClock Clock
        {
            get { return m_Clock; }
        }

        /// <summary>
        /// A property to indicate whether this node will accept and process incoming data.
        /// </summary>
        public bool AcceptingData
        {
            get { return m_AcceptingData; }
            set { m_AcceptingData = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of this node</param>
        public NodeImpl(string name)
        {
            m_Name = name;
            // Every node's events get the same owner label, whatever the derived type. A
            // DataEvents assigned later through the Events setter does not get this label.
            m_Events.Owner = "NodeImpl";
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of this node</param>
        /// <param name="examComponent">The exam component</param>
        public NodeImpl(string name, ExamComponent examComponent)
        {
            m_Name = name;
            m_ExamComponent = examComponent;
            m_Events.Owner = "NodeImpl";
        }

        /// <summary>
        /// Add a consumer of node events such as markers, etc.
        /// </summary>
        /// <param name="iNodeEventsConsumer">The consumer to add</param>
        public void AddNodeEventsConsumer(INodeEventsConsumer iNodeEventsConsumer)
        {
            OnEventGenerated += new EventGeneratedHandler(iNodeEventsConsumer.EventGenerated);
        }

        /// <summary>
        /// Add events to all consumers of the events
        /// </summary>
        /// <param name="eventsToAdd">List of events to add</param>
        public void AddEventsToConsumers(List<DataEvent> eventsToAdd)
        {
            // The events are only passed to the nodes below and are not stored in this node's own
            // Events.
            if (m_AddEventsHandler != null)
                m_AddEventsHandler(eventsToAdd);
        }

        /// <summary>
        /// Generate an event.
        /// </summary>
        /// <param name="ev">The event to generate</param>
        public void GenerateEvent(DataEvent ev)
        {
            // A duplicate by content is dropped without notifying anyone. The string overloads
            // below always store and forward.
            if (AddEventIfUniqueByContent(ev) == true)
            {
                if (m_EventGeneratedHandler != null)
                    m_EventGeneratedHandler(ev);

                // Nodes below are sent a one-element list. Their AddEvents deduplicates again, so
                // a node reached by two paths stores the event once.
                AddEventsToConsumers(new List<DataEvent>(new DataEvent[] { ev }));
            }
        }

        /// <summary>
        /// Generate an event
        /// </summary>
        /// <param name="eventType">The type of the event</param>
        public void GenerateEvent(string eventType)
        {
            // This is stamped with the clock's current exam time and stored even if an identical
            // event already exists.
            DataEvent ev = new DataEvent(Clock.ExamDateTime, eventType);

            AddEvent(ev);

            if (m_EventGeneratedHandler != null)
                m_EventGeneratedHandler(ev);

            AddEventsToConsumers(new List<DataEvent>(new DataEvent[] { ev }));
        }

        /// <summary>
        /// Generate an event
        /// </summary>
        /// <param name="eventType">The type of the event</param>
        /// <param name="eventTime">The time of the event</param>
        public void GenerateEvent(string eventType, DateTime eventTime)
        {
            DataEvent ev = new DataEvent(eventTime, eventType);

            AddEvent(ev);

            if (m_EventGeneratedHandler != null)
                m_EventGeneratedHandler(ev);

            AddEventsToConsumers(new List<DataEvent>(new DataEvent[] { ev }));
        }

        /// <summary>
        /// Feed data to this Node
        /// </summary>
        public virtual bool FeedData(object[] oneDataEpoch, uint numberOfScans)
        {
            // The base class accepts no data. Derived classes override the overloads for the
            // element types they handle.
            return false;
        }

        /// <summary>
        /// Feed data to this Node
        /// </summary>
        public virtual bool FeedData(double[] oneDataEpoch, uint numberOfScans)
        {
            return false;
        }

        /// <summary>
        /// Feed data to this Node
        /// </summary>
        public virtual bool FeedData(float[] oneDataEpoch, uint numberOfScans)
        {
            return false;
        }

        /// <summary>
        /// Add a set of events
        /// </summary>
        /// <param name="events">The list of new events</param>
        /// <returns>flag whether any new events actually got added</returns>
        public virtual bool AddEvents(List<DataEvent> events)
        {
            // When the merge returns non-null, the whole incoming list is forwarded, not just the
            // entries that were new. The nodes below deduplicate on their own.
            if (Events.AddEventRangeIfUniqueByContent(events) != null)
            {
                if (m_AddEventsHandler != null)
                    m_AddEventsHandler(events);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Add a set of time breaks
        /// </summary>
        /// <param name="timeBreaks">The set of new time breaks</param>
        /// <returns>flag whether any new time breaks actually got added</returns>
        public virtual bool AddTimeBreaks(ArrayList timeBreaks)
        {
            // As with AddEvents, the full list is passed on whenever the merge returns non-null.
            // When it returns null, nothing is forwarded.
            if (Clock.MergeTimeBreaks(timeBreaks) != null)
            {
                if (m_AddTimeBreaksHandler != null)
                    m_AddTimeBreaksHandler(timeBreaks);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Add a single time break
        /// </summary>
        /// <param name="timeBreak">The time break to add</param>
        public virtual void AddTimeBreak(TimeBreak timeBreak)
        {
            // This changes only this node's clock and is not passed to the nodes below, unlike
            // AddTimeBreaks.
            Clock.AddTimeBreak(timeBreak);
        }

        /// <summary>
        /// Add an event to the DataEvents for this Node
        /// </summary>
        /// <param name="ev">The event to add</param>
        public virtual void AddEvent(DataEvent ev)
        {
            m_Events.AddEvent(ev);
        }

        /// <summary>
        /// Add an event to the DataEvents for this Node
        /// </summary>
        /// <param name="ev">The event to add</param>
        /// <returns>Flag whether the event actually got added</returns>
        public virtual bool AddEventIfUniqueByContent(DataEvent ev)
        {
            return m_Events.AddEventIfUniqueByContent(ev);
        }

        /// <summary>
        /// Current processing state
        /// </summary>
        public DataProcessingState ProcessingState
        {
            get { return m_ProcessingState; }
        }

        /// <summary>
        /// Send message to start processing/acquiring data
        /// </summary>
        /// <param name="dateTime">The start time</param>
        public virtual void StartProcessing(DateTime dateTime)
        {
            // if this node is currently working, ignore the message
            if (m_ProcessingState != DataProcessingState.Reset)
                return;

            m_ProcessingState = DataProcessingState.Running;

            // The clock is reset before the start time is set, so the start time is the last value
            // written.
            Clock.Reset();
            Clock.StartDateTime = dateTime;

            // Markers from the previous run are dropped on every start. Nodes below that derive
            // from this class clear theirs too when they receive the start.
            Events.Reset();

            // Nodes below receive this node's Clock.ExamDateTime, not the dateTime argument, so
            // their start time follows this clock.
            if (m_StartProcessingHandler != null)
                m_StartProcessingHandler(Clock.ExamDateTime);
        }

        /// <summary>
        /// Send message to resume processing/acquiring data
        /// </summary>
        public virtual void ResumeProcessing(DateTime dateTime)
        {
            // if this node is not paused, ignore the message
            if (m_ProcessingState != DataProcessingState.Paused)
                return;

            // Only a paused node resumes. A node in Reset stays there, so a start must come first.
            m_ProcessingState = DataProcessingState.Running;

            if (m_ResumeProcessingHandler != null)
                m_ResumeProcessingHandler(Clock.ExamDateTime);
        }

        /// <summary>
        /// Send message to pause processing/acquiring data
        /// </summary>
        public virtual void PauseProcessing(DateTime dateTime)
        {
            // There is no state check, so even a node in Reset becomes Paused. It will then ignore
            // StartProcessing until ResetProcessing or ResumeProcessing is called.
            m_ProcessingState = DataProcessingState.Paused;

            if (m_PauseProcessingHandler != null)
                m_PauseProcessingHandler(Clock.ExamDateTime);
        }

        /// <summary>
        /// Send message to reset processing/acquiring data
        /// </summary>
        public virtual void ResetProcessing(DateTime dateTime)
        {
            m_ProcessingState = DataProcessingState.Reset;

            if (m_ResetProcessingHandler != null)
                m_ResetProcessingHandler(Clock.ExamDateTime);

            // The clock is reset only after the handlers run, so nodes below receive this node's
            // exam time from before the reset.
            Clock.Reset();
        }

        /// <summary>
        /// Add a node to be sent clock and event notifications.
        /// </summary>
        /// <param name="node">node to add</param>
        public void AddNode(INode node)
        {
            // All nine notifications are subscribed together. Adding the same node twice makes it
            // receive every call twice.
            OnStartProcessing     += new StartProcessingHandler    (node.StartProcessing);
            OnPauseProcessing     += new PauseProcessingHandler    (node.PauseProcessing);
            OnResumeProcessing    += new ResumeProcessingHandler   (node.ResumeProcessing);
            OnResetProcessing     += new ResetProcessingHandler    (node.ResetProcessing);
            OnFeedDataObject      += new FeedDataObjectHandler     (node.FeedData);
            OnFeedDataDouble      += new FeedDataDoubleHandler     (node.FeedData);
            OnFeedDataFloat       += new FeedDataFloatHandler      (node.FeedData);
            OnAddEvents           += new AddEventsHandler          (node.AddEvents);
            OnAddTimeBreaks       += new AddTimeBreaksHandler      (node.AddTimeBreaks);
        }

        /// <summary>
        /// Stop sending clock and event notifications to a node.
        /// </summary>
        /// <param name="node">node to remove</param>
        public void RemoveNode(INode node)
        {
            // Fresh delegates still match the subscribed ones, because delegate equality compares
            // target and method. Each call removes one subscription, so a node added twice needs
            // two removals.
            OnStartProcessing     -= new StartProcessingHandler    (node.StartProcessing);
            OnPauseProcessing     -= new PauseProcessingHandler    (node.PauseProcessing);
            OnResumeProcessing    -= new ResumeProcessingHandler   (node.ResumeProcessing);
            OnResetProcessing     -= new ResetProcessingHandler    (node.ResetProcessing);
            OnFeedDataObject      -= new FeedDataObjectHandler     (node.FeedData);
            OnFeedDataDouble      -= new FeedDataDoubleHandler     (node.FeedData);
            OnFeedDataFloat       -= new FeedDataFloatHandler      (node.FeedData);
            OnAddEvents           -= new AddEventsHandler          (node.AddEvents);
            OnAddTimeBreaks       -= new AddTimeBreaksHandler      (node.AddTimeBreaks);
        }

        /// <summary>
        /// Remove all nodes
        /// </summary>
        public void RemoveAllNodes()
        {
            // The OnEventGenerated subscribers are kept, so consumers added through
            // AddNodeEventsConsumer survive this call.
            m_StartProcessingHandler = null;
            m_PauseProcessingHandler = null;
            m_ResumeProcessingHandler = null;
            m_ResetProcessingHandler = null;
            m_FeedDataObjectHandler = null;
            m_FeedDataDoubleHandler = null;
            m_FeedDataFloatHandler = null;
            m_AddEventsHandler = null;
            m_AddTimeBreaksHandler = null;
        }

        /// <summary>
        /// An event was generated. Implements INodeEventsConsumer interface.
        /// </summary>
        /// <param name="ev">The generated event</param>
        public virtual void EventGenerated(DataEvent ev)
        {
            // This stores the event without raising OnEventGenerated or forwarding it, so an event
            // never bounces back along the chain.
            AddEventIfUniqueByContent(ev);
        }

        /// <summary>
        /// TimeBreaks changed. Implements IDataSourceEventsConsumer interface
        /// </summary>
        /// <param name="timeBreaks">The changed time breaks</param>
        public virtual void TimeBreaksChanged(ArrayList timeBreaks) // gets called when some breaks change
        {
            // This merges into this node's clock only and does not forward, unlike AddTimeBreaks.
            Clock.MergeTimeBreaks(timeBreaks);
        }

        /// <summary>
        /// Events changed. Implements IDataSourceEventsConsumer interface
        /// </summary>
        public virtual void EventsChanged(List<DataEvent> events)
        {
        }

        /// <summary>
        /// Feed data to the nodes below this Node
        /// </summary>
        protected void FeedDataToNodes(object[] data, uint numberOfScans)
        {
            // Each array type reaches only the handler for that type. A node below that does not
            // override the matching FeedData ignores the data.
            if (m_FeedDataObjectHandler != null)
                m_FeedDataObjectHandler(data, numberOfScans);
        }

        /// <summary>
        /// Feed data to the nodes below this Node
        /// </summary>
        protected void FeedDataToNodes(float[] data, uint numberOfScans)
        {
            if (m_FeedDataFloatHandler != null)
                m_FeedDataFloatHandler(data, numberOfScans);
        }

        /// <summary>
        /// Feed data to the nodes below this Node
        /// </summary>
        protected void FeedDataToNodes(double[] data, uint numberOfScans)
        {
            if (m_FeedDataDoubleHandler != null)
                m_FeedDataDoubleHandler(data, numberOfScans);
        }
        /// <summary>
        /// Adjust the position to account for new data
        /// </summary>
        /// <param name="numberOfScans">The number of new scans</param>
        protected void AdjustPosition(uint numberOfScans)
        {
            // Derived classes must call this themselves, because the base FeedData never advances
            // the scan. For example, CurrentScan 1000 plus a 256-scan epoch gives 1256.
            Clock.CurrentScan += numberOfScans;
        }
    }
}
