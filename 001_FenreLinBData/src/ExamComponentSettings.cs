/*
 * Holds the settings for one exam. Only Name, BuffLenSec and UserEventTypes go to XML; the other
 * fields are runtime state marked XmlIgnore. The copy constructor gives each created component its
 * own instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FenreLin.BData
{
    public class ExamComponentSettings
    {
	#region members
	public string Name = "";						// Name of exam
        public double BuffLenSec = 3600.0;				// Length of buffer in sec
			[XmlIgnore] public bool ShowGraph = false;					// Indicate if exam should show graph
			[XmlIgnore] public bool SaveResult = false;						// Indicate if exam should be saved
		[XmlIgnore] public bool Process = false;
		/// <summary>
		/// Each user event type is serialized as an "EventType" element.
		/// </summary>
		[XmlElement(ElementName="EventType", Type=typeof(EventType))]
		public List<EventType> UserEventTypes = new List<EventType>();	// User event types list
			[XmlIgnore] public Analyzer.States AnalyzerState = Analyzer.States.Unknown;
			[XmlIgnore] public string ReadFile = "";
			[XmlIgnore] public string WriteFile = "";
			[XmlIgnore] public string DataFileExtension = ".data";
		#endregion

		#region construction
			public ExamComponentSettings() { }
			/// <summary>
			/// DataFileExtension keeps its ".data" default here.
			/// </summary>
			public ExamComponentSettings(string name, double buffLenSec)
			  { Name = name; BuffLenSec = buffLenSec; }
			public ExamComponentSettings(string name, double buffLenSec, string dataFileExtension)
			{ Name = name; BuffLenSec = buffLenSec; DataFileExtension = dataFileExtension; }
			/// <summary>
			/// Copies every field; UserEventTypes becomes a new list holding the same EventType
			/// objects, so adding to the copy leaves the source list unchanged.
			/// </summary>
			public ExamComponentSettings(ExamComponentSettings settings)
			{
				Name = settings.Name;
				BuffLenSec = settings.BuffLenSec;
				AnalyzerState = settings.AnalyzerState;

				ShowGraph = settings.ShowGraph;
				SaveResult = settings.SaveResult;
				Process = settings.Process;

				ReadFile = settings.ReadFile;
				WriteFile = settings.WriteFile;
				DataFileExtension = settings.DataFileExtension;

				foreach (EventType eventType in settings.UserEventTypes)
					UserEventTypes.Add(eventType);
			}
		#endregion
		#region methods
			public void AddUserEventType(EventType eventType) { UserEventTypes.Add(eventType); }
		#endregion
    }
}
