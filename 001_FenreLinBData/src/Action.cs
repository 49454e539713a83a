/*
 * Base class for an action identified by a type name, with a selection flag and optional settings.
 * Subclasses override the virtual hooks; the base versions do nothing, edit nothing, or return
 * false from Perform.
 */
using System;
using System.Windows.Forms;

namespace FenreLin.BData
{
	/// <summary>
	/// Summary description for Action.
	/// </summary>
	public class Action
	{
		protected bool m_Selected = false;
		protected string m_TypeName = null;
		/// <summary>
		/// Settings may stay null, since the first two constructors leave it unset.
		/// </summary>
		protected ActionSettings m_Settings;

		public bool Selected
		{
			get{return m_Selected;}
			set{m_Selected = value;}
		}
		public string TypeName
		{
			get{return m_TypeName;}
			set{m_TypeName = value;}
		}
		public ActionSettings Settings
		{
			get{return m_Settings;}
			set{m_Settings = value;}
		}
		public Action()
		{
		}
		public Action(string typeName)
		{
			m_TypeName = typeName;
		}
		public Action(string typeName, ActionSettings settings)
		{
			m_TypeName = typeName;
			m_Settings = settings;
		}
		/// <summary>
		/// Builds a new Action that holds this one's type name and selection flag.
		/// </summary>
		public virtual Action CreateCopy()
		{
			Action action = new Action(this.TypeName);
			action.Selected = this.Selected;
			action.TypeName = this.TypeName;
			return action;
		}
		public virtual bool SettingsEdit()
		{
			// 返回false表示没有设置参数
			return false;
		}
		//这个函数用于，必要的初始化，在这里，不要做最耗时的工作，如网络连接、打开文件等
		public virtual void Setup(string examFileName)
		{
		}
		//这个函数用于，重新开始调用
		public virtual void Reset(string examFileName)
		{
		}
		// 这个函数用于，除去必须重写的函数
		public virtual bool Perform(DataEvent ev, INode iNode)
		{
			// 返回false表示有错误发生
			return false;
		}
		public virtual void Terminate()
		{
		}
		//写日志文件(可选方法)
		public virtual void WriteLog(string logMessage, bool includeTime)
		{
		}
    }
}
