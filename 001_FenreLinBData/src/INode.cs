/*
 * Contract for a processing node. It takes data through three FeedData overloads, is driven
 * through start/resume/pause/reset calls stamped with a DateTime, and accepts events and time
 * breaks singly or as lists. It holds child nodes through AddNode and RemoveNode. Its method
 * signatures match the delegates in Delegates.cs.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace FenreLin.BData
{
	public interface INode
	{
		#region structure
        IDataSource DataSource { get; set; }
		string Name { get; set; }
		DataClock Clock { get; }
		bool AcceptingData { get; set; }
		#endregion
		#region methods
		// Processing methods
		bool FeedData(object[] data, uint numberOfScans);
		bool FeedData(double[] data, uint numberOfScans);
		bool FeedData(float[] data, uint numberOfScans);
		void StartProcessing(DateTime dateTime);
		void ResumeProcessing(DateTime dateTime);
		void PauseProcessing(DateTime dateTime);
		void ResetProcessing(DateTime dateTime);
		DataProcessingState ProcessingState { get; }
		bool AddEvents(List<DataEvent> events);
		bool AddTimeBreaks(ArrayList timeBreaks);
		void AddTimeBreak(TimeBreak timeBreak);
		void AddEvent(DataEvent ev);
		void GenerateEvent(DataEvent ev);
		#endregion
		#region node structure maintanance
		/// <summary>
		/// Child-node maintenance: add one node, remove one node, or clear all of them.
		/// </summary>
		void AddNode(INode node);
		void RemoveNode(INode node);
		void RemoveAllNodes();
		#endregion
	}
}
