/*
 * Hosts a list of Calculator objects and two DataGraph views, and passes each batch step
 * (initialize, create results, feed data, calculate) to every calculator in list order. The
 * designer places a list view beside the two graphs. Choosing a list entry draws the CalcResult
 * stored in its Tag into whichever graph is current. Clicking a graph makes it current, and its
 * panel is highlighted only while both graphs are shown. A shared context menu gathers each
 * calculator's items under a submenu named after it, and its popup is passed on to every
 * calculator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
    public partial class CalculatorsContainer: System.Windows.Forms.UserControl
    {
        #region Declarations

        private List<Calculator> m_Calculators = new List<Calculator>();
        private DataGraph m_DataGraph1;
        private DataGraph m_DataGraph2;
        /// <summary>
        /// Target for drawing list selections; the constructor sets it through DataGraph2Visible,
        /// so it is not null once construction finishes.
        /// </summary>
        private DataGraph m_CurrentDataGraph;
        private ContextMenu m_Menu;
        private string m_Directory;

        /// <summary>
        /// Carries the chosen calculator, or null when the request came from the Calculate all
        /// item.
        /// </summary>
        public event InstantAnalyzerEventHandler OnMenuClick;

        public ListView ListView
        {
            get { return m_ListView; }
        }
        public List<Calculator> Calculators
        {
            get { return m_Calculators; }
            set { m_Calculators = value; }
        }
        public Menu Menu
        {
            get { return m_Menu; }
        }
       
        public DataGraph DataGraph
        {
            get { return m_CurrentDataGraph; }
            // Colors the chosen graph's grandparent, the split-container panel framing its inner
            // panel 2 pixels in, with ActiveCaption, and resets the other graph's panel to
            // Control. When the other graph is collapsed there is nothing to tell apart, so the
            // current one gets Control too. Any value other than m_DataGraph1 is handled as the
            // second graph.
            set
            {
                m_CurrentDataGraph = value;
                DataGraph otherGraph;
                bool otherCollapsed;
                Color c = Color.FromKnownColor(KnownColor.ActiveCaption);
                if (m_CurrentDataGraph == m_DataGraph1)
                {
                    otherGraph = m_DataGraph2;
                    otherCollapsed = m_SplitContainer_Datagraphs.Panel2Collapsed;
                }
                else
                {
                    otherGraph = m_DataGraph1;
                    otherCollapsed = m_SplitContainer_Datagraphs.Panel1Collapsed;
                }
                if (otherCollapsed)
                    c = Color.FromKnownColor(KnownColor.Control);
                m_CurrentDataGraph.Parent.Parent.BackColor = c;
                otherGraph.Parent.Parent.BackColor = Color.FromKnownColor(KnownColor.Control);

            }
        }
        public bool DataGraph1Visible
        {
            get { return !m_SplitContainer_Datagraphs.Panel1Collapsed; }
            // Does nothing when the panel is already in the requested state. Showing it means both
            // plots are visible, so both items read "Hide this plot". Hiding it leaves only the
            // second plot, whose item then offers the first back. After either change the second
            // graph becomes current.
            set
            {
                if(value)
                {
                    if (m_SplitContainer_Datagraphs.Panel1Collapsed == false)
                        return;
                    m_SplitContainer_Datagraphs.Panel1Collapsed = false;
                    m_MenuItem_ShowHideGraphs1.Text = "Hide this plot";
                    m_MenuItem_ShowHideGraphs2.Text = "Hide this plot";
                }
                else
                {
                    if (m_SplitContainer_Datagraphs.Panel1Collapsed == true)
                        return;
                    m_SplitContainer_Datagraphs.Panel1Collapsed = true;
                    m_MenuItem_ShowHideGraphs2.Text = "Show first plot";
                }
                DataGraph = m_DataGraph2;
            }
        }
        public bool DataGraph2Visible
        {
            get { return !m_SplitContainer_Datagraphs.Panel2Collapsed; }
            // Mirror of DataGraph1Visible for the second panel; after a change the first graph
            // becomes current.
            set
            {
                if(value)
                {
                    if (m_SplitContainer_Datagraphs.Panel2Collapsed == false)
                        return;
                    m_SplitContainer_Datagraphs.Panel2Collapsed = false;
                    m_MenuItem_ShowHideGraphs1.Text = "Hide this plot";
                    m_MenuItem_ShowHideGraphs2.Text = "Hide this plot";
                }
                else
                {
                    if (m_SplitContainer_Datagraphs.Panel2Collapsed == true)
                        return;
                    m_SplitContainer_Datagraphs.Panel2Collapsed = true;
                    m_MenuItem_ShowHideGraphs1.Text = "Show second plot";
                }
                this.DataGraph = m_DataGraph1;
            }
        }

        public string Directory
        {
            get { return m_Directory; }
            set { m_Directory = value; }
        }
        #region Delegates and Events

        /// <summary>
        /// Added to the shared menu by AddCalculator when the menu is still empty; its click goes
        /// through CalculatorMenu_Clicked with a null calculator.
        /// </summary>
        MenuItem m_MenuItemCalculateAll = new MenuItem("Calculate all");
        ToolStripSeparator m_ToolStripSeparator1 = new ToolStripSeparator();
        ToolStripSeparator m_ToolStripSeparator2 = new ToolStripSeparator();

        ToolStripMenuItem m_MenuItem_ShowHideGraphs1 = new ToolStripMenuItem();
        ToolStripMenuItem m_MenuItem_ShowHideGraphs2 = new ToolStripMenuItem();


        #endregion
        #endregion
        #region Constructor, Initialization

        public  CalculatorsContainer()
        {
            InitializeComponent();
            m_Menu = new ContextMenu();
            m_Menu.Popup += new EventHandler(m_Menu_Popup);
            m_MenuItemCalculateAll.Click += delegate { CalculatorMenu_Clicked(null, "Calculate all"); };

            m_DataGraph1 = new DataGraph();
            m_DataGraph2 = new DataGraph();

            m_DataGraph1.OnPanelGraphClick += new EventHandler(m_DataGraph1_OnPanelGraphClick);
            m_DataGraph2.OnPanelGraphClick += new EventHandler(m_DataGraph2_OnPanelGraphClick);
            
            m_DataGraph1.ColorSchema = new DataGraphColorSchema(new Color[] { Color.Black, Color.Red, Color.Green, Color.Blue });
            m_DataGraph2.ColorSchema = new DataGraphColorSchema(new Color[] { Color.Black, Color.Red, Color.Green, Color.Blue });
            m_DataGraph1.Dock = DockStyle.Fill;
            m_DataGraph2.Dock = DockStyle.Fill;
            m_DataGraph1.Title.Text = "No results";
            m_DataGraph2.Title.Text = "No results";
            m_DataGraph1.Margin = new System.Windows.Forms.Padding(10);
            m_DataGraph2.Margin = new System.Windows.Forms.Padding(10);
            m_DataGraph1.ControlsContainerVisible = false;
            m_DataGraph2.ControlsContainerVisible = false;

            // The DataGraph setter depends on this nesting when it walks two Parent links up from
            // a graph.
            m_Panel1_DataGraph.Controls.Add(m_DataGraph1);
            m_Panel2_DataGraph.Controls.Add(m_DataGraph2);
            
            m_MenuItem_ShowHideGraphs1.Click += new EventHandler(m_MenuItem_ShowHideGraphs1_Click);
            m_MenuItem_ShowHideGraphs2.Click += new EventHandler(m_MenuItem_ShowHideGraphs2_Click);

            m_DataGraph1.ContextMenuStrip.Items.Add(m_ToolStripSeparator1);
            m_DataGraph1.ContextMenuStrip.Items.Add(m_MenuItem_ShowHideGraphs1);
            m_DataGraph2.ContextMenuStrip.Items.Add(m_ToolStripSeparator2);
            m_DataGraph2.ContextMenuStrip.Items.Add(m_MenuItem_ShowHideGraphs2);

            // Starts with only the first plot shown. This also makes the first graph current and
            // sets its item to "Show second plot", so it has to run after the menu items exist.
            DataGraph2Visible = false;
        }

        #endregion
        #region Event handlers
        /// <summary>
        /// Hides this plot when both are shown, otherwise shows the second one, matching the item
        /// text the visibility setters put in place.
        /// </summary>
        private void m_MenuItem_ShowHideGraphs1_Click(object sender, EventArgs e)
        {
            if (DataGraph2Visible)
                DataGraph1Visible = false;
            else
                DataGraph2Visible = true;
        }
        private void m_MenuItem_ShowHideGraphs2_Click(object sender, EventArgs e)
        {
            if (DataGraph1Visible)
                DataGraph2Visible = false;
            else
                DataGraph1Visible = true;
        }
        private void m_DataGraph1_OnPanelGraphClick(object sender, EventArgs e)
        {
            DataGraph = m_DataGraph1;
        }
        private void m_DataGraph2_OnPanelGraphClick(object sender, EventArgs e)
        {
            DataGraph = m_DataGraph2;
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Stores the calculator and adds its menu items to the shared menu as a submenu titled
        /// with its Name. When the menu is still empty, a separator and the Calculate all item are
        /// added first, ahead of every calculator submenu. The items are copied into an array
        /// because the submenu overload of MenuItems.Add takes one.
        /// </summary>
        public void AddCalculator(Calculator calculator)
        {
            m_Calculators.Add(calculator);
            MenuItem[] menuItems = new MenuItem[calculator.Menu.MenuItems.Count];
            for (int i = 0; i < calculator.Menu.MenuItems.Count; i++)
                menuItems[i] = calculator.Menu.MenuItems[i];

            if(Menu.MenuItems.Count == 0)
            {
                Menu.MenuItems.Add("-");
                Menu.MenuItems.Add(m_MenuItemCalculateAll);
            }

            Menu.MenuItems.Add(calculator.Name, menuItems);
        }
        /// <summary>
        /// The command argument is not passed on: subscribers always receive "Calculate", and only
        /// the calculator argument, null for Calculate all, tells requests apart. Nothing is raised
        /// without subscribers.
        /// </summary>
        public void CalculatorMenu_Clicked(Calculator calculator, string command)
        {
            if (OnMenuClick != null)
                OnMenuClick(calculator, "Calculate");
        }

        /// <summary>
        /// Each batch method passes its arguments unchanged to every calculator in list order; an
        /// exception from one calculator ends the loop and skips the rest.
        /// </summary>
        public void InitializeCalculators(long sizeInScans, double sampleRate, DataChannelInfo[] channelInfos)
        {
            foreach (Calculator calculator in this.Calculators)
                calculator.Initialize(sizeInScans, sampleRate, channelInfos);
        }
        
        public void CreateResults(long sizeInScans, double sampleRate, DataChannelInfo[] channelInfos, DateTime dateTime)
        {
            foreach (Calculator calculator in Calculators)
                calculator.CreateResult(sizeInScans, sampleRate, channelInfos, dateTime,
                    new CalcResultDrawSettings(0, 0));
        }
        public void FeedData(object[] data, long sizeInScans)
        {
            foreach (Calculator calculator in Calculators)
                calculator.FeedData(data, sizeInScans);
        }
        public void Calculate()
        {
            foreach (Calculator calculator in Calculators)
                calculator.Calculate();
        }
        public void RefreshGraphs()
        {}

        #endregion
        #region Private Methods
        
        /// <summary>
        /// SelectedIndexChanged also fires when the selection is cleared, hence the early return.
        /// The Tag must hold a CalcResult or the cast throws. The result becomes its calculator's
        /// current result and is drawn into the graph that is current now.
        /// </summary>
        private void m_listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_ListView.SelectedItems.Count == 0)
                return;

            CalcResult calcResult = (CalcResult)m_ListView.SelectedItems[0].Tag;
            calcResult.Calculator.CurrentResult = calcResult;
            calcResult.Calculator.CurrentResult.DrawResult(m_CurrentDataGraph);
        }
        #endregion
        
        /// <summary>
        /// Runs as the shared menu opens, so each calculator can update its own items first.
        /// </summary>
        public void m_Menu_Popup(object sender, System.EventArgs e)
        {
            foreach (Calculator calculator in Calculators)
                calculator.m_Menu_Popup(sender, e);
        }
    }
}
