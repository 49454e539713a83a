/*
 * Hosts a list of exam components, laid out side by side with an events list, and keeps three
 * things in step: the item list, the events list's linked data graphs, and the split panels built
 * from each item's ComponentContainer. Adding or removing a component updates the list first, then
 * rebuilds the layout through SetupLayout, then links or unlinks the navigator graph and refreshes
 * the events list. Drag and drop accepts files, directories and one dropped URL, and turns each
 * into a component. Every add makes the new component active, which refreshes all graph captions
 * and raises OnSetActiveComponent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

namespace FenreLin.BData
{
	/// <summary>
	/// Contains the exam component list.
	/// </summary>
	public class ExamContainer : UserControl
	{
		#region public fields
		private System.Windows.Forms.SplitContainer splitContainer_EventsAndComponents;
		private EventsListControl eventsListControl;
		public System.Windows.Forms.Panel ComponentsPanel;
		#endregion

		#region private fields
		private System.ComponentModel.Container components = null;
		private EventHandler m_OnSetActiveComponentEventHandler;
		/// <summary>
		/// Changed only through SetActiveExamComponent. The add methods and RemoveExamComponent
		/// call that method.
		/// </summary>
		private ExamComponent m_ActiveExamComponent = null;

		/// <summary>
		/// Replaced with a new instance on every SetupLayout call. ChangeExamComponentLocation
		/// reuses its panels, so it needs a layout built from the current item count.
		/// </summary>
		private MultiSplitContainer m_ComponentsContainer = null;
		/// <summary>
		/// List order is display order: SetupLayout passes the containers to the split container in
		/// this order, and ChangeExamComponentLocation reorders both together.
		/// </summary>
		private List<ExamComponent> m_itemsList = new List<ExamComponent>();
		#endregion

		#region events
		public event EventHandler OnSetActiveComponent
		{
			add { m_OnSetActiveComponentEventHandler += value; }
			remove { m_OnSetActiveComponentEventHandler -= value; }
		}
		#endregion

		#region properties
		public ExamComponent ActiveExamComponent
		{
			get { return m_ActiveExamComponent; }
		}

		public EventsListControl EventsListControl
		{
			get { return eventsListControl; }
		}

		public List<ExamComponent> Items
		{
			get { return m_itemsList; }
		}
		#endregion

		#region constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ExamContainer()
		{
			InitializeComponent();
		}
		#endregion

		#region overrides
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region initialization
		private void InitializeComponent()
		{
			FontModifier fontModifier = new FontModifier();
			this.splitContainer_EventsAndComponents = new System.Windows.Forms.SplitContainer();
			this.eventsListControl = new FenreLin.BData.EventsListControl();
			this.ComponentsPanel = new System.Windows.Forms.Panel();
			this.splitContainer_EventsAndComponents.Panel1.SuspendLayout();
			this.splitContainer_EventsAndComponents.Panel2.SuspendLayout();
			this.splitContainer_EventsAndComponents.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer_EventsAndComponents
			// 
			this.splitContainer_EventsAndComponents.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer_EventsAndComponents.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer_EventsAndComponents.Location = new System.Drawing.Point(0, 0);
			this.splitContainer_EventsAndComponents.Name = "splitContainer_EventsAndComponents";
			// 
			// splitContainer_EventsAndComponents.Panel1
			// 
			this.splitContainer_EventsAndComponents.Panel1.Controls.Add(this.eventsListControl);
			// 
			// splitContainer_EventsAndComponents.Panel2
			// 
			this.splitContainer_EventsAndComponents.Panel2.Controls.Add(this.ComponentsPanel);
			this.splitContainer_EventsAndComponents.Size = new System.Drawing.Size(811, 376);
			this.splitContainer_EventsAndComponents.SplitterDistance = 191;
			this.splitContainer_EventsAndComponents.TabIndex = 3;
			// 
			// eventsListControl
			// 
			this.eventsListControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.eventsListControl.FontModifier = fontModifier;
			this.eventsListControl.Location = new System.Drawing.Point(0, 0);
			this.eventsListControl.Name = "eventsListControl";
			this.eventsListControl.Size = new System.Drawing.Size(191, 376);
			this.eventsListControl.TabIndex = 1;
			this.eventsListControl.Tag = "ExamContainer";
			// 
			// ComponentsPanel
			// 
			this.ComponentsPanel.BackColor = System.Drawing.SystemColors.Control;
			this.ComponentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ComponentsPanel.Location = new System.Drawing.Point(0, 0);
			this.ComponentsPanel.Name = "ComponentsPanel";
			this.ComponentsPanel.Size = new System.Drawing.Size(616, 376);
			this.ComponentsPanel.TabIndex = 3;
			// 
			// ExamContainer
			// 
			this.Controls.Add(this.splitContainer_EventsAndComponents);
			this.Name = "ExamContainer";
			this.Size = new System.Drawing.Size(811, 376);
			this.splitContainer_EventsAndComponents.Panel1.ResumeLayout(false);
			this.splitContainer_EventsAndComponents.Panel2.ResumeLayout(false);
			this.splitContainer_EventsAndComponents.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region interface methods
		#region public property modifiers
		public void SetFontSizes( string size )
		{
			foreach( ExamComponent examComponent in m_itemsList )
				examComponent.SetFontSizes( size );

			eventsListControl.ChangeFontSize( size );
		}

		public string GetFontSizeName()
		{
			// Uses the events list font as the reference size. A single component that differs
			// makes the result "Unknown", the same string ExamContainerSettings uses as its
			// default.
			string fontSizeName = eventsListControl.FontModifier.GetFontSizeName(
				eventsListControl.Font );
			foreach( ExamComponent examComponent in m_itemsList )
			{
				if( examComponent.GetFontSizeName() != fontSizeName )
					return "Unknown";
			}
			return fontSizeName;
		}
		#endregion

		#region public control methods
		/// <summary>
		/// SetActiveExamComponent
		/// </summary>
		/// <param name="examComponent"></param>
		public void SetActiveExamComponent( ExamComponent examComponent )
		{
			m_ActiveExamComponent = examComponent;
			// Captions are refreshed on every item's navigator and analyzer graphs, not only on
			// the old and new active components.
			foreach( ExamComponent eComponent in m_itemsList )
			{
				eComponent.Navigator.DataGraph.UpdateCaption();
				eComponent.Analyzer.DataGraph.UpdateCaption();
			}

			// Raised with null sender and null args, so handlers must read ActiveExamComponent
			// themselves.
			if( m_OnSetActiveComponentEventHandler != null )
				m_OnSetActiveComponentEventHandler( null, null );
		}

		/// <summary>
		/// Clear
		/// </summary>
		public void Clear()
		{
			// Empties only the item list. Linked graphs, panels and each component's ExamContainer
			// back-reference stay as they are.
			m_itemsList.Clear();
		}

		/// <summary>
		/// AddExamComponentToItems
		/// </summary>
		/// <param name="examComponent"></param>
		public void AddExamComponentToItems( ExamComponent examComponent )
		{
			if( examComponent == null )
				return;

			m_itemsList.Add( examComponent );
			examComponent.ExamContainer = this;
			// Every single add makes the newest component the active one.
			SetActiveExamComponent( examComponent );
		}

		/// <summary>
		/// AddExamComponentsToItems
		/// </summary>
		/// <param name="examComponents"></param>
		public void AddExamComponentsToItems( ExamComponent[] examComponents )
		{
			foreach( ExamComponent examComponent in examComponents )
			{
				m_itemsList.Add( examComponent );
				examComponent.ExamContainer = this;
			}
			// The last component in the list becomes active after a batch add.
			SetActiveExamComponent( m_itemsList[m_itemsList.Count - 1] );
		}

		/// <summary>
		/// AddExamComponent
		/// </summary>
		/// <param name="examComponent"></param>
		public void AddExamComponent( ExamComponent examComponent )
		{
			if( examComponent == null )
				return;

			this.Visible = true;
			this.SuspendLayout();
			AddExamComponentToItems( examComponent );
			// Layout is rebuilt before the graph is linked and the navigator is homed, so the new
			// component's container is already placed in a panel.
			SetupLayout();
			EventsListControl.LinkDataGraph( examComponent.Navigator.DataGraph );
			examComponent.Navigator.Home();
			EventsListControl.UpdateEventsList();
			foreach( ExamComponent eComp in m_itemsList )
			{
				// Links the new component with every item, including the new component itself.
				eComp.LinkComponents( examComponent );
			}
			this.ResumeLayout();
		}

		/// <summary>
		/// AddExamComponents
		/// </summary>
		/// <param name="examComponents"></param>
		public void AddExamComponents( ExamComponent[] examComponents )
		{
			if( examComponents == null )
				return;

			Visible = true;
			this.SuspendLayout();
			// AddExamComponentToItems makes each component active in turn, so the last one in the
			// array ends up active.
			foreach( ExamComponent examComponent in examComponents )
			{
				AddExamComponentToItems( examComponent );
				EventsListControl.LinkDataGraph( examComponent.Navigator.DataGraph );
			}
			// The layout is rebuilt once for the whole batch instead of once per component.
			SetupLayout();
			EventsListControl.UpdateEventsList();

			// Links every new component with every item in the list, after all of them have been
			// added.
			foreach( ExamComponent newComponent in examComponents )
			{
				foreach( ExamComponent eComp in m_itemsList )
				{
					eComp.LinkComponents( newComponent );
				}
			}
			// Only the last component's navigator is homed, unlike the single add, which homes
			// each component.
			m_itemsList[m_itemsList.Count - 1].Navigator.Home();

			this.ResumeLayout();
		}

		/// <summary>
		/// RemoveExamComponent
		/// </summary>
		/// <param name="examComponent"></param>
		public void RemoveExamComponent( ExamComponent examComponent )
		{
			if( examComponent == null )
				return;

			RemoveItem( examComponent );
			SetupLayout();
			EventsListControl.UnlinkDataGraph( examComponent.Navigator.DataGraph );
			EventsListControl.UpdateEventsList();

			// If the active component was removed and others remain, the first remaining one
			// becomes active. If none remain, SetupLayout has already hidden the control.
			if( examComponent == m_ActiveExamComponent && m_itemsList.Count > 0 )
				SetActiveExamComponent( m_itemsList[0] );
		}

		/// <summary>
		/// RemoveAllExamComponents
		/// </summary>
		public void RemoveAllExamComponents()
		{
			// Clears the list, the events list and the displayed panels, but does not call
			// SetupLayout.
			m_itemsList.Clear();
			EventsListControl.Clear();
			ComponentsPanel.Controls.Clear();
		}

		public void RemoveActiveExamComponent()
		{
			RemoveExamComponent( m_ActiveExamComponent );
		}

		/// <summary>
		/// SetupLayout
		/// </summary>
		public void SetupLayout()
		{
			// An empty list hides the control, but an empty split container is still built and
			// installed below.
			if( m_itemsList.Count == 0 )
				Visible = false;

			Control[] newPanelList = new Control[m_itemsList.Count];
			for( int i = 0; i < m_itemsList.Count; i++ )
				newPanelList[i] = m_itemsList[i].ComponentContainer;
			m_ComponentsContainer = new MultiSplitContainer();

			ComponentsPanel.SuspendLayout();
			// Graph drawing stays suspended while the panel's controls are swapped, and resumes
			// before the panel layout resumes. AdjustLayout runs last, once the container is
			// docked and shown.
			SuspendDrawing();
			m_ComponentsContainer.SuspendLayout();
			m_ComponentsContainer.AddControls( newPanelList );
			m_ComponentsContainer.Dock = DockStyle.Fill;
			m_ComponentsContainer.ResumeLayout();
			ComponentsPanel.Controls.Clear();
			ComponentsPanel.Controls.Add( m_ComponentsContainer );
			ResumeDrawing();
			ComponentsPanel.ResumeLayout();
			m_ComponentsContainer.AdjustLayout();
		}

		public void SuspendDrawing()
		{
			foreach( ExamComponent examComponent in Items )
			{
				examComponent.Navigator.DataGraph.SuspendDrawing();
				examComponent.Analyzer.DataGraph.SuspendDrawing();
			}
		}

		public void ResumeDrawing()
		{
			foreach( ExamComponent examComponent in Items )
			{
				examComponent.Navigator.DataGraph.ResumeDrawing();
				examComponent.Analyzer.DataGraph.ResumeDrawing();
			}
		}

		/// <summary>
		/// Moves a component to the slot under a screen Y position. For example, with items at
		/// graph Y 0, 100 and 200, each 100 tall, dragging item 0 (Below) to Y 150 stops the scan
		/// at index 1, because 100 &lt;= 150 &lt;= 200, and item 0 moves to index 1.
		/// </summary>
		internal void ChangeExamComponentLocation( ExamComponent examComponent, Point screenLocation )
		{
			if( m_itemsList.Count == 0 )
				return;

			// Below means the drop point lies lower than the component's current graph top.
			// Otherwise the direction is Above, and the target index is bumped by one later.
			ElementsAlignment origItemDirection = examComponent.GraphScreenLocation.Y <
				screenLocation.Y ? ElementsAlignment.Below : ElementsAlignment.Above;
			ExamComponent movedItem = null;
			int movedItemIndex;
			for( movedItemIndex = 0; movedItemIndex < m_itemsList.Count;
				movedItemIndex++ )
			{
				if( m_itemsList[movedItemIndex] == examComponent )
				{
					movedItem = m_itemsList[movedItemIndex];
					break;
				}
			}
			if( movedItem == null )
				return;

			int newItemIndex = 0;
			// A drop above the first item's graph keeps newItemIndex at 0, so the component moves
			// to the top.
			if( screenLocation.Y >= m_itemsList[0].GraphScreenLocation.Y )
			{
				for( newItemIndex = 0; newItemIndex < m_itemsList.Count;
					newItemIndex++ )
				{
					ExamComponent item = m_itemsList[newItemIndex];
					if( item.GraphScreenLocation.Y <= screenLocation.Y )
						if( screenLocation.Y <= item.GraphScreenLocation.Y +
							item.ComponentContainer.Size.Height )
							break;
				}
				if( origItemDirection == ElementsAlignment.Above )
					newItemIndex++;
				// When no item spans the drop point, or the Above bump runs past the end, the
				// index is clamped to the last slot.
				if( newItemIndex == m_itemsList.Count )
					newItemIndex--;
			}

			if( movedItemIndex == newItemIndex )
				return;

			m_itemsList.Remove( movedItem );
			m_itemsList.Insert( newItemIndex, movedItem );
			List<Control> controlsList = m_ComponentsContainer.PanelsList;
			// The existing panels are reused; only their children are swapped to match the new
			// list order.
			for( int i = 0; i < m_itemsList.Count; i++ )
			{
				controlsList[i].Controls.Clear();
				controlsList[i].Controls.Add( m_itemsList[i].ComponentContainer );
			}
		}
		#endregion
		#endregion

		#region implementation methods
		private bool RemoveItem( ExamComponent examComponent )
		{
			foreach( ExamComponent eComp in m_itemsList )
			{
				if( eComp == examComponent )
				{
					// Returning right after Remove means enumeration never continues over the
					// changed list. Clearing the back-reference detaches the component from this
					// container.
					m_itemsList.Remove( eComp );
					examComponent.ExamContainer = null;
					return true;
				}
			}
			return false;
		}
		#endregion

		#region drag drop event handlers
		public void ExamContainer_DragEnter( object sender, DragEventArgs e )
		{
			// Dropped URL data gets a Link effect and file drops get All. Anything else is
			// refused.
			if( e.Data.GetData( "UniformResourceLocator", true ) != null )
				e.Effect = DragDropEffects.Link;
			else if( e.Data.GetDataPresent( DataFormats.FileDrop ) )
				e.Effect = DragDropEffects.All;
			else
				e.Effect = DragDropEffects.None;
		}

		public void ExamContainer_DragDrop( object sender, DragEventArgs e )
		{
			string[] files = null;
			try
			{
				files = (string[])e.Data.GetData( DataFormats.FileDrop );
				if( files == null )
				{
					// link data isn't passed in e.Data as a FileDrop, convert it here
					string url = BDataUtils.GetURLFromDragEventArgs( e );
					if( url == null )
						return; // can't handle whatever was dropped
					files = new string[] { url };
				}
			}
			catch( Exception exception )
			{
				// Any failure while reading the dropped data is shown to the user and nothing is
				// added.
				MessageBox.Show( exception.Message, m_ComponentsContainer.Name );
				return;
			}

			// sort the files so that files come before directories
			List<string> fileList = new List<string>( files );
			// List.Sort is not stable, so the order among plain files, or among directories, may
			// change.
			fileList.Sort( new DragAndDropComparer<string>() );

			this.SuspendLayout();

			// Components are added without a layout rebuild per file; SetupLayout runs once at the
			// end.
			AddFilesToContainer( fileList.ToArray() );
			this.ResumeLayout();
			this.Visible = true;

			SetupLayout();
		}

		private void AddFilesToContainer( string[] paths )
		{
			// A single web path is built with CreateFromFile and goes through AddExamComponent.
			// Local paths use CreateFromInfoFile below.
			if( paths.Length == 1 && DataReader.IsWebFile( paths[0] ) )
			{
				// One web url
				ExamComponent examComponent = ExamComponent.CreateFromFile( paths[ 0 ] );
				if( examComponent == null )
					return;
				AddExamComponent( examComponent );
				return;
			}

			for( int i = 0; i < paths.Length; i++ )
			{
				if( Directory.Exists( paths[i] ) )
				{
					// its a directory, recurse
					string[] files = Directory.GetFiles( paths[i] );
					string[] dirs = Directory.GetDirectories( paths[i] );
					string[] combinedFileArray = new string[files.Length + dirs.Length];
					files.CopyTo( combinedFileArray, 0 );
					dirs.CopyTo( combinedFileArray, files.Length );
					AddFilesToContainer( combinedFileArray );
					continue;
				}

				// Paths for which the creator returns null are skipped silently.
				ExamComponent examComponent = ExamComponent.ExamComponentCreator.CreateFromInfoFile( paths[i] );
				if( examComponent != null )
				{
					AddExamComponentToItems( examComponent );
					EventsListControl.LinkDataGraph(
						examComponent.Navigator.DataGraph );
					examComponent.Navigator.Home();
					EventsListControl.UpdateEventsList();
					foreach( ExamComponent eComp in Items )
					{
						eComp.LinkComponents( examComponent );
					}
				}
			}
		}
		#endregion
	}
}
