/*
 * Keeps a named set of graph appearance options: colours, fonts, grid flags, zoom, scales,
 * thresholds and visibility switches. A settings object can be built empty, built with a name,
 * copied from another settings object, or captured from a live DataGraphT through
 * CreateFromDataGraph. It is pushed back onto a DataGraphT or a DataGraph with ApplyToDataGraph.
 * Colours and fonts are stored as System.Drawing values and exposed through XmlColor and XmlFont
 * wrapper properties. The copy constructor, CreateFromDataGraph and both ApplyToDataGraph
 * overloads move thresholds item by item into the receiving collection instead of passing the
 * collection object itself.
 */
using System ;
using System.Drawing ;

namespace FenreLin.BData
{
/// <summary>
/// Summary description for DataGraphSettings.
/// </summary>
public class DataGraphSettings
{
	#region Graphic appearance

	string				m_Name = "" ;

	/// <summary>
	/// Has no initializer, so it starts at the default value of GraphViewMode.
	/// </summary>
	GraphViewMode		m_ViewMode ;
	bool  				m_eventsBar = false;

	Color				m_eventsBackColor = Color.Transparent ;
	Color				m_eventsForeColor = Color.Blue ;
	/// <summary>
	/// Each settings object creates its own default Font objects here. The copy constructor and
	/// CreateFromDataGraph replace them with references to existing fonts.
	/// </summary>
	Font				m_eventsFont = new Font( "Times New Roman", 10 ) ;

	/// <summary>
	/// Labels, title and both axes default to the system Info colour with black 8-point Arial text.
	/// </summary>
	Color				m_LabelsBackColor = Color.FromKnownColor(KnownColor.Info) ;
	Color				m_LabelsForeColor = Color.Black ;
	Font				m_LabelsFont = new Font( "Arial", 8 ) ;

	Color				m_TitleBackColor = Color.FromKnownColor(KnownColor.Info) ;
	Color				m_TitleForeColor = Color.Black ;
	Font				m_TitleFont = new Font( "Arial", 8 ) ;

	Color				m_AxisXBackColor = Color.FromKnownColor(KnownColor.Info) ;
	Color				m_AxisXForeColor = Color.Black ;
	Font				m_AxisXFont = new Font( "Arial", 8 ) ;

	Color				m_AxisYBackColor = Color.FromKnownColor(KnownColor.Info) ;
	Color				m_AxisYForeColor = Color.Black ;
	Font				m_AxisYFont = new Font( "Arial", 8 ) ;

	Font				m_EventsListFont = new Font( "Arial", 8 ) ;


	#endregion Graphic appearance

	#region Grid
	/// <summary>
	/// By default the grid is drawn in both directions, as solid lines, in light grey.
	/// </summary>
	bool				m_gridVert = true ;
	bool				m_gridHorz = true ;

	bool				m_gridDashedVert = false ;
	bool				m_gridDashedHorz = false ;

	Color				m_gridColor = Color.LightGray ;
	#endregion Grid

	Color				m_dataBackColor = Color.White ;
	double				m_DefaultZoom = 1.0 ;

	/// <summary>
	/// m_Scale is what ApplyToDataGraph hands to CombineScale and what CreateFromDataGraph reads
	/// back. m_ChannelScale is carried only by its property and the copy constructor.
	/// </summary>
	DataGraphChannelScale	m_Scale = new DataGraphChannelScale() ;
	DataGraphChannelScale	m_ChannelScale = new DataGraphChannelScale() ;

	/// <summary>
	/// With the .NET custom format "h:mm:ss tt", a time of 15:07:09 is shown as "3:07:09 PM" under
	/// an English culture.
	/// </summary>
	String						m_TimeBreakTimeFormatString = "h:mm:ss tt";

	DataGraphThresholds			m_Thresholds = new DataGraphThresholds() ;

	bool						m_EventListVisible = true ;

	#region Public Properties
	
	/// <summary>
	/// General
	/// </summary>
	public string Name
	{
		get { return m_Name ; }
		set { m_Name = value ; }
	}


	public	GraphViewMode ViewMode
	{
		get { return m_ViewMode ; }
		set 
		{
			m_ViewMode = value ;			
		}
	}

	/// <summary>
	/// Boolean, true displays an event type bar on the graph
	/// </summary>
	public bool EventsBar
	{
		get { return m_eventsBar ; }
		set 
		{ 
			m_eventsBar = value ; 
		}
	}
	
	/// <summary>
	/// The getter wraps a copy of the Color value in a new XmlColor on every read, so changing the
	/// returned wrapper has no effect until it is assigned back. The setter converts the wrapper
	/// with ToColor.
	/// </summary>
	public XmlColor EventsBackColorXml
	{
		get { return new XmlColor(m_eventsBackColor) ; }
		set	{ m_eventsBackColor = value.ToColor() ; }
	}

	public XmlColor EventsForeColorXml
	{
		get { return new XmlColor(m_eventsForeColor) ; }
		set	{ m_eventsForeColor = value.ToColor() ; }
	}

	/// <summary>
	/// The getter builds a new XmlFont from the stored Font on every read. The setter replaces the
	/// stored Font with the one produced by ToFont.
	/// </summary>
	public XmlFont EventsFontXml
	{
		get { return new XmlFont(m_eventsFont) ; }
		set	{ m_eventsFont = value.ToFont() ; }
	}

	public XmlColor LabelsBackColorXml
	{
		get { return new XmlColor(m_LabelsBackColor) ; }
		set	{ m_LabelsBackColor = value.ToColor() ; }
	}

	public XmlColor LabelsForeColorXml
	{
		get { return new XmlColor(m_LabelsForeColor) ; }
		set	{ m_LabelsForeColor = value.ToColor() ; }
	}

	public XmlFont LabelsFontXml
	{
		get { return new XmlFont(m_LabelsFont); }
		set { m_LabelsFont = value.ToFont() ; }
	}

	public XmlColor TitleBackColorXml
	{
		get { return new XmlColor(m_TitleBackColor) ; }
		set	{ m_TitleBackColor = value.ToColor() ; }
	}

	public XmlColor TitleForeColorXml
	{
		get { return new XmlColor(m_TitleForeColor) ; }
		set	{ m_TitleForeColor = value.ToColor() ; }
	}

	public XmlFont TitleFontXml
	{
		get { return new XmlFont(m_TitleFont); }
		set { m_TitleFont = value.ToFont() ; }
	}
	
	public XmlColor AxisXBackColorXml
	{
		get { return new XmlColor(m_AxisXBackColor) ; }
		set	{ m_AxisXBackColor = value.ToColor() ; }
	}

	public XmlColor AxisXForeColorXml
	{
		get { return new XmlColor(m_AxisXForeColor) ; }
		set	{ m_AxisXForeColor = value.ToColor() ; }
	}

	public XmlFont AxisXFontXml
	{
		get { return new XmlFont(m_AxisXFont); }
		set { m_AxisXFont = value.ToFont() ; }
	}

	public XmlColor AxisYBackColorXml
	{
		get { return new XmlColor(m_AxisYBackColor) ; }
		set	{ m_AxisYBackColor = value.ToColor() ; }
	}
	
	public XmlColor AxisYForeColorXml
	{
		get { return new XmlColor(m_AxisYForeColor) ; }
		set { m_AxisYForeColor = value.ToColor() ; }
	}

	public XmlFont AxisYFontXml
	{
		get { return new XmlFont(m_AxisYFont); }
		set { m_AxisYFont = value.ToFont() ; }
	}

	public XmlFont EventsListFontXml
	{
		get { return new XmlFont(m_EventsListFont); }
		set { m_EventsListFont = value.ToFont() ; }
	}

	/// <summary>
	/// Boolean, true shows vertical dotte grid lines on the graph
	/// </summary>
	public bool GridVert
	{
		get { return m_gridVert ; }
		set 
		{ 
			m_gridVert = value ; 
		}
	}

	/// <summary>
	/// Boolean, true shows horizontal dotte grid lines on the graph
	/// </summary>
	public bool GridHorz
	{
		get { return m_gridHorz ; }
		set 
		{ 
			m_gridHorz = value ; 
		}
	}

	/// <summary>
	/// Boolean, true makes grid lines dashed
	/// </summary>
	public bool GridDashedVert
	{
		get { return m_gridDashedVert ; }
		set 
		{ 
			m_gridDashedVert = value ; 
		}
	}
	
	/// <summary>
	/// Boolean, true makes grid lines dashed
	/// </summary>
	public bool GridDashedHorz
	{
		get { return m_gridDashedHorz ; }
		set 
		{ 
			m_gridDashedHorz = value ; 
		}
	}



	/// <summary>
	/// grid color
	/// </summary>

	public XmlColor GridColorXml
	{
		get { return new XmlColor(m_gridColor) ; }
		set	{ m_gridColor = value.ToColor() ; }
	}

	public XmlColor DataBackColorXml
	{
		get { return new XmlColor(m_dataBackColor) ; }
		set	{ m_dataBackColor = value.ToColor() ; }
	}

	/// <summary>
	/// Default Zoom
	/// </summary>
	public double DefaultZoom
	{
		get { return m_DefaultZoom ; }
		set 
		{ 
			m_DefaultZoom = value ; 
		}
	}

	/// <summary>
	/// The setter stores the given object as it is; ApplyToDataGraph then assigns that same value
	/// to the graph's CombineScale.
	/// </summary>
	public DataGraphChannelScale Scale
	{
		get { return m_Scale ; }
		set { m_Scale = value ; }
	}

	public DataGraphChannelScale ChannelScale
	{
		get { return m_ChannelScale ; }
		set { m_ChannelScale = value ; }
	}


	/// <summary>
	/// The format of the time marks (ie: "hh:mm:ss")
	/// </summary>
	public String TimeBreakTimeFormatString
	{
		get	{ return m_TimeBreakTimeFormatString ; }
		set { m_TimeBreakTimeFormatString = value ; }
	}

	/// <summary>
	/// Unlike the copy paths, this setter replaces the threshold collection object itself.
	/// </summary>
	public DataGraphThresholds Thresholds 
	{
		get	{ return m_Thresholds ; }
		set { m_Thresholds = value ; }
	}

	public bool EventListVisible
	{
		get { return m_EventListVisible ; }
		set { m_EventListVisible = value ; }
	}

	#endregion Public Properties

	/// <summary>
	/// Every option keeps its field-initializer default, and the name stays empty.
	/// </summary>
	public DataGraphSettings()
	{
	}

	public DataGraphSettings(string name) 
	{
		m_Name = name ;
	}

	/// <summary>
	/// Copies the source field by field, so a null argument fails on the first read. Colours, flags
	/// and numbers are value copies. Font is a class, so the copy shares the source's Font objects.
	/// The two scales are assigned as they stand, so whether they are shared depends on
	/// DataGraphChannelScale.
	/// </summary>
	public DataGraphSettings(DataGraphSettings settings)
	{
		m_Name = settings.m_Name ;			

		m_ViewMode			= settings.m_ViewMode ;

		m_eventsBar			= settings.m_eventsBar ;
		m_eventsBackColor	= settings.m_eventsBackColor ;
		m_eventsForeColor	= settings.m_eventsForeColor ;
		m_eventsFont		= settings.m_eventsFont ;

		m_LabelsBackColor	= settings.m_LabelsBackColor ;
		m_LabelsForeColor	= settings.m_LabelsForeColor	  ;
		m_LabelsFont		= settings.m_LabelsFont ;

		m_TitleBackColor	= settings.m_TitleBackColor ;
		m_TitleForeColor	= settings.m_TitleForeColor	  ;
		m_TitleFont			= settings.m_TitleFont ;

		m_AxisXBackColor	= settings.m_AxisXBackColor ;
		m_AxisXForeColor	= settings.m_AxisXForeColor	  ;
		m_AxisXFont			= settings.m_AxisXFont ;

		m_AxisYBackColor	= settings.m_AxisYBackColor ;
		m_AxisYForeColor	= settings.m_AxisYForeColor ;
		m_AxisYFont			= settings.m_AxisYFont ;

		m_EventsListFont	= settings.m_EventsListFont ;

		m_gridVert			= settings.m_gridVert ;
		m_gridHorz			= settings.m_gridHorz ;
		m_gridDashedVert	= settings.m_gridDashedVert ;
		m_gridDashedHorz	= settings.m_gridDashedHorz ;
		m_gridColor			= settings.m_gridColor ;

		m_dataBackColor		= settings.m_dataBackColor ;
		m_DefaultZoom		= settings.m_DefaultZoom ;

		m_Scale				= settings.m_Scale ;		
		m_ChannelScale		= settings.m_ChannelScale ;

		m_TimeBreakTimeFormatString = settings.m_TimeBreakTimeFormatString ;

		// The copy gets its own threshold collection, filled with the source's items, so adding to
		// or clearing one settings object's list leaves the other's list unchanged.
		m_Thresholds = new DataGraphThresholds() ;

		foreach (	DataGraphThreshold	item in settings.m_Thresholds.Items	)
		{
			m_Thresholds.AddItem(item) ;
		}

		m_EventListVisible	= settings.m_EventListVisible ;
	}

	/// <summary>
	/// Pushes every stored option onto the graph except m_ChannelScale and the time format string,
	/// which stay only in the settings object.
	/// </summary>
	public void ApplyToDataGraph(DataGraphT dataGraph)
	{
		dataGraph.Name = m_Name ;

		dataGraph.ViewMode			= m_ViewMode ;
  
		dataGraph.EventsBar			= m_eventsBar ;
		dataGraph.EventsBackColor	= m_eventsBackColor ;
		dataGraph.EventsFont		= m_eventsFont ;
		dataGraph.EventsForeColor	= m_eventsForeColor ;

		dataGraph.EventsListFont	= m_EventsListFont ;

		dataGraph.LabelsBackColor	= m_LabelsBackColor ;
		dataGraph.LabelsFont		= m_LabelsFont ;
		dataGraph.LabelsForeColor	= m_LabelsForeColor ;

		dataGraph.TitleBackColor	= m_TitleBackColor ;
		dataGraph.TitleFont			= m_TitleFont ;
		dataGraph.TitleForeColor	= m_TitleForeColor ;

		dataGraph.AxisXBackColor	= m_AxisXBackColor ;
		dataGraph.AxisXFont			= m_AxisXFont ;
		dataGraph.AxisXForeColor	= m_AxisXForeColor ;

		dataGraph.AxisYBackColor	= m_AxisYBackColor ;
		dataGraph.AxisYFont			= m_AxisYFont ;
		dataGraph.AxisYForeColor	= m_AxisYForeColor ;

		dataGraph.GridHorz			= m_gridHorz ;
		dataGraph.GridVert			= m_gridVert ;		
		dataGraph.GridDashedHorz	= m_gridDashedHorz ;
		dataGraph.GridDashedVert	= m_gridDashedVert ;

		dataGraph.GridColor			= m_gridColor ;

		dataGraph.DataBackColor		= m_dataBackColor ;
		dataGraph.DefaultZoom		= m_DefaultZoom ;

		dataGraph.CombineScale	= m_Scale ;

		// Clearing first makes the graph end up with exactly the settings' thresholds. For
		// example, a graph with 3 thresholds and settings holding 2 ends with those 2, not 5.
		dataGraph.Thresholds.Clear() ;

		foreach (	DataGraphThreshold	item in m_Thresholds.Items	)
		{
			dataGraph.Thresholds.AddItem(item) ;
		}

		dataGraph.EventListVisible	= m_EventListVisible ;
	}

	/// <summary>
	/// Pushes a smaller subset than the DataGraphT overload. The events bar, its colours and font,
	/// the events list font, the default zoom and event list visibility are not assigned, so the
	/// DataGraph keeps its own values for them.
	/// </summary>
	public void ApplyToDataGraph(DataGraph dataGraph)
	{
		dataGraph.Name = m_Name ;

		dataGraph.ViewMode			= m_ViewMode ;

		dataGraph.LabelsBackColor	= m_LabelsBackColor ;
		dataGraph.LabelsFont		= m_LabelsFont ;
		dataGraph.LabelsForeColor	= m_LabelsForeColor ;

		dataGraph.TitleBackColor	= m_TitleBackColor ;
		dataGraph.TitleFont			= m_TitleFont ;
		dataGraph.TitleForeColor	= m_TitleForeColor ;

		dataGraph.AxisXBackColor	= m_AxisXBackColor ;
		dataGraph.AxisXFont			= m_AxisXFont ;
		dataGraph.AxisXForeColor	= m_AxisXForeColor ;

		dataGraph.AxisYBackColor	= m_AxisYBackColor ;
		dataGraph.AxisYFont			= m_AxisYFont ;
		dataGraph.AxisYForeColor	= m_AxisYForeColor ;

		dataGraph.GridHorz			= m_gridHorz ;
		dataGraph.GridVert			= m_gridVert ;		
		dataGraph.GridDashedHorz	= m_gridDashedHorz ;
		dataGraph.GridDashedVert	= m_gridDashedVert ;

		dataGraph.GridColor			= m_gridColor ;

		dataGraph.DataBackColor		= m_dataBackColor ;

		dataGraph.CombineScale		= m_Scale ;

		dataGraph.Thresholds.Clear() ;

		foreach (	DataGraphThreshold	item in m_Thresholds.Items	)
		{
			dataGraph.Thresholds.AddItem(item) ;
		}

	}


	#region Create and Apply

	/// <summary>
	/// Reads the same members that ApplyToDataGraph(DataGraphT) writes, so applying the result to a
	/// graph restores those members. The channel scale and the time format string keep their
	/// defaults.
	/// </summary>
	public static DataGraphSettings CreateFromDataGraph(DataGraphT dataGraph)
	{
		DataGraphSettings settings = new DataGraphSettings() ;

		settings.Name					= dataGraph.Name ;			

		settings.m_ViewMode				= dataGraph.ViewMode ;
  
		settings.m_eventsBar			= dataGraph.EventsBar ;
		settings.m_eventsBackColor		= dataGraph.EventsBackColor ;
		settings.m_eventsFont			= dataGraph.EventsFont ;
		settings.m_eventsForeColor		= dataGraph.EventsForeColor ;

		settings.m_EventsListFont		= dataGraph.EventsListFont ;

		settings.m_LabelsBackColor		= dataGraph.LabelsBackColor ;
		settings.m_LabelsFont			= dataGraph.LabelsFont ;
		settings.m_LabelsForeColor		= dataGraph.LabelsForeColor ;

		settings.m_TitleBackColor		= dataGraph.TitleBackColor ;
		settings.m_TitleFont			= dataGraph.TitleFont ;
		settings.m_TitleForeColor		= dataGraph.TitleForeColor ;

		settings.m_AxisXBackColor		= dataGraph.AxisXBackColor ;
		settings.m_AxisXFont			= dataGraph.AxisXFont ;
		settings.m_AxisXForeColor		= dataGraph.AxisXForeColor ;

		settings.m_AxisYBackColor		= dataGraph.AxisYBackColor ;
		settings.m_AxisYFont			= dataGraph.AxisYFont ;
		settings.m_AxisYForeColor		= dataGraph.AxisYForeColor ;

		settings.m_gridHorz				= dataGraph.GridHorz ;
		settings.m_gridVert				= dataGraph.GridVert ;		
		settings.m_gridDashedHorz		= dataGraph.GridDashedHorz ;
		settings.m_gridDashedVert		= dataGraph.GridDashedVert ;

		settings.m_gridColor			= dataGraph.GridColor ;

		settings.m_dataBackColor		= dataGraph.DataBackColor ;
		settings.m_DefaultZoom			= dataGraph.DefaultZoom ;

		settings.m_Scale				= dataGraph.CombineScale ;

		// Empties whatever collection the field initializer created before copying the graph's
		// thresholds in.
		settings.m_Thresholds.Clear() ;

		foreach (	DataGraphThreshold	item in dataGraph.Thresholds.Items	)
		{
			settings.m_Thresholds.AddItem(item) ;
		}

		settings.m_EventListVisible			= dataGraph.EventListVisible ;

		return settings ;
	}


	#endregion Create and Apply

}
}
