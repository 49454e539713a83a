/*
 * Base for calculators that take incoming scans through FeedData, turn them into a CalcResult, and
 * list, draw and save those results. A derived class creates its incoming buffer in Initialize,
 * builds m_CurrentResult in CreateResult and fills it in DoCalculate. Calculate runs DoCalculate
 * on the current result, appends it to Results and raises OnCalculated. The calculator owns a
 * context menu with calculate, setup and on/off items, plus a separator and a save item that go on
 * a DataGraph's strip menu. An optional container takes calculate clicks and supplies the list
 * view and the default save directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


namespace FenreLin.BData
{
	public abstract class Calculator
	{
		public event EventHandler OnCalculated;

		
		protected string m_Name = "";
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		protected string m_Title = "";
		public string Title
		{
			get { return m_Title; }
			set { 
					m_Title = value;
					m_MenuItem_SaveAs.Text = "Save " + m_Title + " As...";
				}
		}

		/// <summary>
		/// Calculate appends the current result on every call, so calculating the same result twice
		/// lists it twice.
		/// </summary>
		protected List<CalcResult> m_Results = new List<CalcResult>();
		public List<CalcResult> Results
		{
			get { return m_Results; }
		}


		protected CalcResult m_CurrentResult;
		public CalcResult CurrentResult
		{
			get { return m_CurrentResult; }
			set { m_CurrentResult = value; }
		}

		protected DataBuffer m_IncommingDataBuffer;
		public abstract void Initialize(long sizeInScans, double sampleRate, DataChannelInfo[] channelInfos);
		public abstract void CreateResult(long sizeInScans, double sampleRate, DataChannelInfo[] channelInfos, DateTime dateTime, CalcResultDrawSettings settings);
		public abstract void DoCalculate(CalcResult calcResultToFill);
        public abstract bool FeedData(object[] oneDataEpoch, long numberOfScans);
        public abstract bool FeedData(double[] oneDataEpoch, long numberOfScans);
        public abstract bool FeedData(float[] oneDataEpoch, long numberOfScans);
        


		protected bool m_Enabled = true;
		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}


		protected MenuItem m_MenuItem_Calculate = new MenuItem("Calculate");
		protected MenuItem m_MenuItem_Setup = new MenuItem("Setup");
		protected MenuItem m_MenuItem_On = new MenuItem("On");

		protected ToolStripSeparator m_ToolStripSeparator = new ToolStripSeparator();
		protected ToolStripMenuItem m_MenuItem_SaveAs = new ToolStripMenuItem();



		protected ContextMenu m_Menu;
		public Menu Menu
		{
			get { return m_Menu; }
		}


		private CalculatorsContainer m_CalculatorsContainer;
		public CalculatorsContainer CalculatorsContainer
		{
			get { return m_CalculatorsContainer; }
			set { m_CalculatorsContainer = value; }
		}

		protected string m_InitialSaveDirectory;

		public string InitialSaveDirectory
		{
			get { return m_InitialSaveDirectory; }
			set { m_InitialSaveDirectory = value; }
		}

	

		public Calculator(string name)
		{
			construct(name, null);
		}

		public Calculator(string name, CalculatorsContainer calculatorsContainer)
		{
            construct(name, calculatorsContainer);
        }

        private void construct(string name, CalculatorsContainer calculatorsContainer)
        {
            m_CalculatorsContainer = calculatorsContainer;
            m_Name = name;

            // Uses the property rather than m_Title so the save item reads "Save X As..." for a
            // name X. The item exists already, because field initializers run before constructor
            // bodies.
            Title = name;
            
            m_MenuItem_Calculate.Click += new EventHandler(m_MenuItem_Calculate_Click);
			m_MenuItem_Setup.Click += new EventHandler(m_MenuItem_Setup_Click);
			m_MenuItem_On.Click += new EventHandler(m_MenuItem_On_Click);

			m_Menu = new ContextMenu();
			// Only the three MenuItems go in this menu; the separator and save item are ToolStrip
			// items and are added to a DataGraph's ContextMenuStrip instead.
			m_Menu.MenuItems.AddRange(new MenuItem[] { m_MenuItem_Calculate, m_MenuItem_Setup, m_MenuItem_On });

			m_MenuItem_SaveAs.Click += new EventHandler(m_MenuItem_SaveAs_Click);
        }






		/// <summary>
		/// Sets the On check mark from Enabled; the mark changes only when this handler runs, such
		/// as from a menu's Popup event.
		/// </summary>
		public void m_Menu_Popup(Object sender, EventArgs e)
		{
			m_MenuItem_On.Checked = m_Enabled;
		}


		public virtual void Setup()
		{ 
		}

		public virtual void AddMenuItemsToDataGraph(DataGraph dataGraph)
		{
			// The same two item instances are added on every call; CalcResult calls this when it
			// connects and the remove method when it disconnects, so they appear once per attached
			// result.
			dataGraph.ContextMenuStrip.Items.Add(m_ToolStripSeparator);
			dataGraph.ContextMenuStrip.Items.Add(m_MenuItem_SaveAs);			
		}

		public virtual void RemoveMenuItemsFromDataGraph(DataGraph dataGraph)
		{
			dataGraph.ContextMenuStrip.Items.Remove(m_ToolStripSeparator);
			dataGraph.ContextMenuStrip.Items.Remove(m_MenuItem_SaveAs);
		}


		/// <summary>
		/// Does nothing when there is no current result. The handlers get null for both sender and
		/// event arguments.
		/// </summary>
		public void Calculate()
		{
			if (m_CurrentResult == null) return;
			
			this.DoCalculate(m_CurrentResult);
			m_Results.Add(m_CurrentResult);

			if (OnCalculated != null)
				OnCalculated(null, null);
		}



		/// <summary>
		/// Needs a container and a current result. The list item's Tag holds the result so a
		/// selection handler can get it back, and the item is selected and the list view focused.
		/// </summary>
		public void AddCurrentResultToListViewAndDraw()
		{
			if (m_CalculatorsContainer == null)
				return;

			ListViewItem listViewItem = new ListViewItem(this.CurrentResult.Title);
			listViewItem.Tag = m_CurrentResult;
			listViewItem.Selected = true;
			m_CalculatorsContainer.ListView.Items.Add(listViewItem);
			m_CalculatorsContainer.ListView.Select();
		}


		public void SaveResult(CalcResult calcResult)
		{
			// An empty directory falls back to the container directory plus a subfolder named
			// after the title, relative to the current directory when the container has none. If
			// creating the directory throws, the dialog starts at C:\ instead, and that includes
			// the case where no directory could be derived.
			if ((m_InitialSaveDirectory == null) || (m_InitialSaveDirectory == ""))
			{
				if (m_CalculatorsContainer != null)
				{
					m_InitialSaveDirectory = Path.Combine(m_CalculatorsContainer.Directory ?? "", m_Title);
				}
			}

			try
			{
				Directory.CreateDirectory(m_InitialSaveDirectory);
			}
			catch
			{
				m_InitialSaveDirectory = "C:\\";
			}

			Stream myStream;

			SaveFileDialog saveFileDialog = new SaveFileDialog();

			saveFileDialog.FileName = calcResult.CreateFileName();
			saveFileDialog.DefaultExt = "dat";
			saveFileDialog.Filter = "ASCII data files (*.dat)|*.dat";
			saveFileDialog.InitialDirectory = m_InitialSaveDirectory;
			DialogResult result = saveFileDialog.ShowDialog();

			if (result == DialogResult.OK)
			{
				// The stream is closed after the ASCII write; if the dialog is cancelled, nothing
				// is written.
				using (myStream = saveFileDialog.OpenFile())
				{
					calcResult.SaveAs(myStream);
				}
			}
		}


		
		/// <summary>
		/// Forwards the click to the container as the "Calculate" command; it does nothing when
		/// there is no container.
		/// </summary>
		private void m_MenuItem_Calculate_Click(Object sender, EventArgs e)
		{
			if (m_CalculatorsContainer != null)
			{
				m_CalculatorsContainer.CalculatorMenu_Clicked(this, "Calculate");
			}
		}

		private void m_MenuItem_Setup_Click(Object sender, EventArgs e)
		{
			Setup();
		}

		private void m_MenuItem_On_Click(Object sender, EventArgs e)
		{
			m_Enabled = !m_Enabled;
		}

		private void m_MenuItem_SaveAs_Click(Object sender, EventArgs e)
		{
			SaveResult(m_CurrentResult);
		}
	}
}
