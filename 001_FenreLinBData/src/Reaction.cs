/*
 * Binds an event type and event channel to a list of actions. Reactions sort by type name, then by
 * channel name, and a copy holds a fresh list of each action's own copy.
 */
using System;
using System.Collections.Generic;

namespace FenreLin.BData
{
	public class Reaction : IComparable
	{
		private string m_EventTypeName = null;
		private string m_EventChannelName = null;
        private List<Action> m_Actions;

		public string EventTypeName
		{
			get{return m_EventTypeName;}
			set{m_EventTypeName = value;}
		}
		public string EventChannelName
		{
			get{return m_EventChannelName;}
			set{m_EventChannelName = value;}
		}
		public List<Action> Actions
		{
			get{return m_Actions;}
			set{m_Actions = value;}
		}
		public Reaction()
		{
		}
		public Reaction(string eventTypeName, string eventChannelName, List<Action> actions)
		{
			m_EventTypeName = eventTypeName;
			m_EventChannelName = eventChannelName;
			m_Actions = actions;
		}
		public Reaction CreateCopy()
		{
            List<Action> actions = new List<Action>();
			// Actions must be non-null here. The copies go into a new list, so changing the copy's
			// list leaves the original untouched.
			foreach(Action ac in m_Actions)
			{
				actions.Add(ac.CreateCopy());
			}
			return new Reaction(EventTypeName, EventChannelName, actions);
		}
		public int CompareTo(object obj)
		{
			// obj must be a non-null Reaction; string.Compare orders a null name before any
			// non-null one.
			Reaction r = obj as Reaction;
			int ret = string.Compare(this.EventTypeName, r.EventTypeName);
			if(ret != 0)
				return ret;
			return string.Compare(this.EventChannelName, r.EventChannelName);
		}
    }
}
