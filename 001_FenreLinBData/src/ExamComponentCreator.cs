/*
 * Keeps a list of component descriptions keyed by ComponentName, serializable to XML, and builds
 * an ExamComponent from a data file. A dialog-chosen path or a direct path is matched to an item
 * by file extension. A ".info" path is first read by DataReader to learn the real data file
 * extension, falling back to the generic item. CreateComponentFromItem copies the item's settings,
 * opens the file, sets up graphs and attaches the item's info callback.
 * UpdateItemDataGraphSettings stores per-item graph settings that then take priority over the
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace FenreLin.BData
{
	public class ExamComponentCreatorItem
	{
		#region members
		public string ComponentName;
		public string FileExtension;
		public ExamComponentSettings ComponentSettings;
		public DataGraphSettings GraphSettingsDefault;
		/// <summary>
		/// Null until UpdateItemDataGraphSettings sets it; while non-null, CreateComponentFromItem
		/// uses it instead of GraphSettingsDefault.
		/// </summary>
		public DataGraphSettings GraphSettings;
		/// <summary>
		/// Not written to XML, so after deserialization it is null and no OnShowInfo handler gets
		/// attached for this item.
		/// </summary>
		[XmlIgnore] public OnShowInfoHandler OnShowInfoCallback;
		#endregion

		#region construction
		public ExamComponentCreatorItem()
		{
		}
		public ExamComponentCreatorItem(string componentName,
			string fileExtension,
			ExamComponentSettings componentSettings,
			DataGraphSettings graphSettingsDefault,
			OnShowInfoHandler onShowInfoCallback)
		{
			ComponentName = componentName;
			FileExtension = fileExtension;
			ComponentSettings = componentSettings;
			GraphSettingsDefault = graphSettingsDefault;
			GraphSettings = null;
			OnShowInfoCallback = onShowInfoCallback;
		}
		#endregion
	}
	public class ExamComponentCreator
	{
		#region members
		private List<ExamComponentCreatorItem> m_ItemsList = new List<ExamComponentCreatorItem>();
		/// <summary>
		/// Each list entry is serialized as an element named "Item".
		/// </summary>
		[XmlElement(ElementName="Item", Type=typeof(ExamComponentCreatorItem))]
		public List<ExamComponentCreatorItem> ItemsList { get { return m_ItemsList; } set { m_ItemsList = value; } }
		private string m_AppName;
		public string AppName { get { return m_AppName; } set { m_AppName = value; } }
		#endregion

		#region construction
		/// <summary>
		/// Leaves the list empty; the generic item is registered only by the appName constructor.
		/// </summary>
		public ExamComponentCreator()
		{
		}
		/// <summary>
		/// Always registers "FenreLin_Generic", which CreateFromInfoFile falls back to when no
		/// other item matches.
		/// </summary>
		public ExamComponentCreator(string appName)
		{
			m_AppName = appName;

			// One hour of buffer, in seconds.
			double buffLenSec = 3600.0;

			ExamComponentSettings genericSettings = new ExamComponentSettings("", buffLenSec);

			DataGraphSettings genericGraphSettings = new DataGraphSettings("FenreLin_Generic");
			genericGraphSettings.Scale = new DataGraphChannelScale(-10, 10);
			genericGraphSettings.ChannelScale = new DataGraphChannelScale(-10, 10);
			genericGraphSettings.ViewMode = GraphViewMode.CombineChannels;
			genericGraphSettings.DefaultZoom = 1.0;
			genericGraphSettings.EventListVisible = false;

			AddItem(new ExamComponentCreatorItem("FenreLin_Generic", ".generic",
				genericSettings, genericGraphSettings, null));
		}
		#endregion

		#region methods
		// If item with itemName already exists it will not be added
		public void AddItem(ExamComponentCreatorItem newItem)
		{
			// Linear scan by exact name: the first item registered under a name is kept, and later
			// duplicates are dropped without notice.
			foreach (ExamComponentCreatorItem item in m_ItemsList)
				if (newItem.ComponentName == item.ComponentName)
					return;	// Exam already exists

			m_ItemsList.Add(newItem);
		}
		public ExamComponentCreatorItem GetItem(string componentName)
		{
			// Item exists?
			foreach (ExamComponentCreatorItem item in m_ItemsList)
				if (item.ComponentName == componentName)
					return item;

			// Null signals that no item carries this name.
			return null;
		}
		public ExamComponent CreateFromFile(string startupDirectory, string componentName)
		{
			// The dialog is disposed on both the cancel path and the success path.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Title = "Open Component";
			dlg.InitialDirectory = startupDirectory;
			dlg.Filter = CreateFileFilter(componentName);
			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.Cancel)
			{
				dlg.Dispose();
				return null;
			}

			string filePath = dlg.FileName;
			dlg.Dispose();

			return CreateFromFile(filePath);
		}
		public ExamComponent CreateFromFile(string filePath)
		{
			// Path.GetExtension keeps the leading dot, so items must store extensions like
			// ".generic". The comparison below is an exact, case-sensitive string match, and the
			// first matching item wins.
			string ext = System.IO.Path.GetExtension(filePath);

			// If this is info file use Data Reader to fiend out exact data format
			if (ext == ".info")
				return CreateFromInfoFile(filePath);

			// Determine item type depending on file extension
			foreach (ExamComponentCreatorItem item in m_ItemsList)
				if (item.FileExtension == ext)
					return CreateComponentFromItem(filePath, item);

			return null;
		}
		public ExamComponent CreateFromInfoFile(string filePath)
		{
			if (System.IO.Path.GetExtension(filePath) != ".info") return null;

			DataReader dataReader = new DataReader("");
			// A failed ReadInfo returns null.
			if (!dataReader.ReadInfo(filePath))
				return null;

			string ext = dataReader.DataFormatInfo.DataFileExtension;
			// Swaps only the extension. For example, "exam.info" with ".data" becomes "exam.data"
			// in the same folder.
			string dataFilePath = System.IO.Path.ChangeExtension(filePath, ext);

			// Uses a substring test rather than equality, so an item whose FileExtension contains
			// the reported extension is accepted.
			foreach (ExamComponentCreatorItem item in m_ItemsList)
				if (item.FileExtension.Contains(ext))
					return CreateComponentFromItem(dataFilePath, item);

			// Otherwise open with generic one
			return CreateComponentFromItem(dataFilePath, GetItem("FenreLin_Generic"));
		}
		private ExamComponent CreateComponentFromItem(string filePath, ExamComponentCreatorItem item)
		{
			string componentName = item.ComponentName;
			// Per-item override from UpdateItemDataGraphSettings wins over the default.
			DataGraphSettings ds = (item.GraphSettings != null) ? item.GraphSettings : item.GraphSettingsDefault;
			ExamComponentSettings cs = item.ComponentSettings;
			OnShowInfoHandler onShowInfoCallback = item.OnShowInfoCallback;

			if (componentName == null || componentName == "")		// Impossible
				return null;

			// Works on a copy, so renaming and setting the extension below leave the item's shared
			// ComponentSettings unchanged.
			ExamComponent ec = new ExamComponent(new ExamComponentSettings(cs));
			ec.Settings.Name = componentName;
			ec.Settings.DataFileExtension = System.IO.Path.GetExtension(filePath);
			ec.GraphTitle = componentName;
			// On failure the component's error text is shown to the user and null is returned.
			if (!ec.Open(filePath))
			{
				MessageBox.Show(ec.ErrorMessage, "Open component");
				return null;
			}
		
			// Graphs are set up only after a successful Open.
			ec.SetupDataGraphs(ds, false);
			if (onShowInfoCallback != null)
			{
				// The same callback is subscribed on both the Analyzer and Navigator graphs.
				ec.Analyzer.DataGraph.OnShowInfo += new OnShowInfoHandler(onShowInfoCallback);
				ec.Navigator.DataGraph.OnShowInfo += new OnShowInfoHandler(onShowInfoCallback);
			}

			return ec;
		}
		/// <summary>
		/// Builds an OpenFileDialog filter of "description|pattern" pairs. With appName "App",
		/// items Generic(.generic) and X(.x) and firstComponentName "X", it returns "X
		/// files|*.x|All App files|*.generic;*.x;|All Files|*.*". With no name match it returns
		/// "All App files|*.generic;*.x;|Generic files|*.generic|X files|*.x|All Files|*.*".
		/// </summary>
		private string CreateFileFilter(string firstComponentName)
		{
			string defaultFilter = "All " + m_AppName + " files|";
			string filter = "";
			string filterFirst = "";
			// All files
			foreach (ExamComponentCreatorItem item in m_ItemsList)
			{
				string fileType = item.ComponentName + " files|*" + item.FileExtension;
				// First
				if (item.ComponentName == firstComponentName)
					filterFirst = fileType;
				// The leading "|" lets this be appended directly after defaultFilter.
				filter += "|" + fileType;
				defaultFilter += "*" + item.FileExtension + ";";
			}

			string firstFilter = (filterFirst != "") ? filterFirst + "|" + defaultFilter : defaultFilter + filter;
			firstFilter +=  "|All Files|*.*";
			return firstFilter;
		}
		/// <summary>
		/// Sets the override on the first item with this name; an unknown name changes nothing.
		/// </summary>
		public void UpdateItemDataGraphSettings(string componentName, DataGraphSettings dataGraphSettings)
		{
			foreach (ExamComponentCreatorItem item in m_ItemsList)
				if (item.ComponentName == componentName)
				{
					item.GraphSettings = dataGraphSettings;
					return;
				}
		}
		#endregion
	}
}
