/*
 * Declares the delegate signatures and small enums shared across the namespace. Several delegates
 * match INode members one for one (FeedData, AddEvents, AddTimeBreaks,
 * Start/Resume/Pause/ResetProcessing), so those node methods can be bound to them directly.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace FenreLin.BData
{
    public delegate bool AddEventsHandler(List<DataEvent> events);
		public delegate bool AddTimeBreaksHandler(ArrayList timeBreaks);
    public enum AxisType { AxisX, AxisY }
    public delegate bool BDataMouseEventHandler(object sender, MouseEventArgs e);
    public delegate string ChannelLabelAtDateTimeDelegate(DateTime dateTime, int chIndex);
	public delegate void DataChannelOverrunHandler(int channelIndex);
    public enum DataGraphChannelScaleMode { Auto, MinMax, UnitPerMm }
	/// <summary>
	/// Returned by INode.ProcessingState; the value names are used as they are spelled here.
	/// </summary>
	public enum DataProcessingState { Reset, Running, Paused, Stopping, Stoped }
    public delegate string DateTimeToStringDelegate(DateTime dateTime);
    public enum Directions { Up, Down, Left, Right }
	public delegate void DrawDataDelegate();
    public enum ElementsAlignment { Left, Above, Right, Below }
    public delegate void EventGeneratedHandler(DataEvent ev);
		public enum EventScope { Channel, NonChannel }
		public delegate void EventsChangedHandler(List<DataEvent> events);
    public delegate void EventsFilteredHandler(CheckedEventTypes eventTypes);
		/// <summary>
		/// The three feed handlers differ only in the element type of the data array; the scan
		/// count is passed separately as an unsigned value.
		/// </summary>
		public delegate bool FeedDataDoubleHandler(double[] data, uint numberOfScans);
		public delegate bool FeedDataFloatHandler(float[] data, uint numberOfScans);
		public delegate bool FeedDataObjectHandler(object[] data, uint numberOfScans);
		/// <summary>
		/// Takes the same pair of long values (position, length) that
		/// IDataSupplier.GetPositionAndSize reports through its out parameters.
		/// </summary>
		public delegate void GetNextDataHandler(long position, long length);
    public delegate bool GotoDateTimeDelegate(DateTime dateTime);
    public enum GraphViewMode { SeparateChannels, CombineChannels }
    public delegate void InstantAnalyzerEventHandler(Calculator calculator, string command);           // decision block callback
    public delegate void OnShowInfoHandler(string path);
    public delegate bool OnTimeLineChangedHandler(DateTime dateTime);
	public delegate void PauseProcessingHandler(DateTime dateTime);
	public delegate void RefreshDataGraphDelegate();
	public delegate void ResetProcessingHandler(DateTime dateTime);
	public delegate void ResumeProcessingHandler(DateTime dateTime);
	public delegate void StartProcessingHandler(DateTime dateTime);
	public delegate void ThresholdChangedHandler(int thresholdIndex, double thresholdValue);
	public delegate void TimeBreaksChangedHandler(ArrayList timeBreaks);
}
