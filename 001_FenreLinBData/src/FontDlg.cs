// FontDlg.cs - implementation of BData.FontDlg class

using System ;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using FenreLin.BData ;


namespace FenreLin.BData 
{
	/// <summary>
	/// Summary description for FontDlg.
	/// </summary>
	public class FontDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// The graph whose fonts are edited live. It is null when the parameterless constructor is
		/// used, and then applying, saving and cancelling all do nothing.
		/// </summary>
		private DataGraphT m_DataGraph;
		/// <summary>
		/// Snapshot taken in FontDlg_Load before any change, handed back to the graph on Cancel.
		/// </summary>
		private DataGraphSettings m_SettingsSaved;
		private System.Windows.Forms.CheckBox checkBoxTitle;
		private System.Windows.Forms.CheckBox checkBoxXAxis;
		private System.Windows.Forms.CheckBox checkBoxYAxis;
		private System.Windows.Forms.CheckBox checkBoxAll;
		private System.Windows.Forms.CheckBox checkBoxChannelNames;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.CheckBox checkBoxEvents;
		private System.Windows.Forms.ComboBox comboBoxSize;
		private System.Windows.Forms.ComboBox comboBoxStyle;
		private System.Windows.Forms.ComboBox comboBoxFont;
		private System.Windows.Forms.GroupBox groupBoxApply;
		private System.Windows.Forms.Label labelFont;
		private System.Windows.Forms.Label labelStyle;
		private System.Windows.Forms.Label labelSize;
		private System.Windows.Forms.Button buttonDone;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FontDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public FontDlg(DataGraphT dataGraph)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			
			m_DataGraph = dataGraph;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxTitle = new System.Windows.Forms.CheckBox();
			this.checkBoxXAxis = new System.Windows.Forms.CheckBox();
			this.checkBoxYAxis = new System.Windows.Forms.CheckBox();
			this.checkBoxAll = new System.Windows.Forms.CheckBox();
			this.checkBoxChannelNames = new System.Windows.Forms.CheckBox();
			this.buttonDone = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.checkBoxEvents = new System.Windows.Forms.CheckBox();
			this.comboBoxSize = new System.Windows.Forms.ComboBox();
			this.comboBoxStyle = new System.Windows.Forms.ComboBox();
			this.comboBoxFont = new System.Windows.Forms.ComboBox();
			this.groupBoxApply = new System.Windows.Forms.GroupBox();
			this.labelFont = new System.Windows.Forms.Label();
			this.labelStyle = new System.Windows.Forms.Label();
			this.labelSize = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// checkBoxTitle
			// 
			this.checkBoxTitle.Location = new System.Drawing.Point(80, 160);
			this.checkBoxTitle.Name = "checkBoxTitle";
			this.checkBoxTitle.Size = new System.Drawing.Size(56, 24);
			this.checkBoxTitle.TabIndex = 0;
			this.checkBoxTitle.Tag = "Title";
			this.checkBoxTitle.Text = "Title";
			this.checkBoxTitle.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxXAxis
			// 
			this.checkBoxXAxis.Location = new System.Drawing.Point(184, 160);
			this.checkBoxXAxis.Name = "checkBoxXAxis";
			this.checkBoxXAxis.Size = new System.Drawing.Size(64, 24);
			this.checkBoxXAxis.TabIndex = 1;
			this.checkBoxXAxis.Tag = "AxisX";
			this.checkBoxXAxis.Text = "X axis";
			this.checkBoxXAxis.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxYAxis
			// 
			this.checkBoxYAxis.Location = new System.Drawing.Point(184, 176);
			this.checkBoxYAxis.Name = "checkBoxYAxis";
			this.checkBoxYAxis.Size = new System.Drawing.Size(56, 24);
			this.checkBoxYAxis.TabIndex = 2;
			this.checkBoxYAxis.Tag = "AxisY";
			this.checkBoxYAxis.Text = "Y axis";
			this.checkBoxYAxis.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxAll
			// 
			this.checkBoxAll.Location = new System.Drawing.Point(24, 160);
			this.checkBoxAll.Name = "checkBoxAll";
			this.checkBoxAll.Size = new System.Drawing.Size(40, 24);
			this.checkBoxAll.TabIndex = 3;
			this.checkBoxAll.Tag = "All";
			this.checkBoxAll.Text = "All";
			this.checkBoxAll.CheckedChanged += new System.EventHandler(this.checkBoxAll_CheckedChanged);
			// 
			// checkBoxChannelNames
			// 
			this.checkBoxChannelNames.Location = new System.Drawing.Point(80, 176);
			this.checkBoxChannelNames.Name = "checkBoxChannelNames";
			this.checkBoxChannelNames.TabIndex = 4;
			this.checkBoxChannelNames.Tag = "ChannelNames";
			this.checkBoxChannelNames.Text = "Channel names";
			this.checkBoxChannelNames.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// buttonDone
			// 
			this.buttonDone.Location = new System.Drawing.Point(256, 232);
			this.buttonDone.Name = "buttonDone";
			this.buttonDone.Size = new System.Drawing.Size(56, 23);
			this.buttonDone.TabIndex = 7;
			this.buttonDone.Text = "Done";
			this.buttonDone.Click += new System.EventHandler(this.buttonDone_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(328, 232);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(56, 24);
			this.buttonCancel.TabIndex = 8;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// checkBoxEvents
			// 
			this.checkBoxEvents.Location = new System.Drawing.Point(272, 160);
			this.checkBoxEvents.Name = "checkBoxEvents";
			this.checkBoxEvents.Size = new System.Drawing.Size(64, 24);
			this.checkBoxEvents.TabIndex = 9;
			this.checkBoxEvents.Tag = "Events";
			this.checkBoxEvents.Text = "Events";
			this.checkBoxEvents.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// comboBoxSize
			// 
			this.comboBoxSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.comboBoxSize.Items.AddRange(new object[] {
															  "8",
															  "9",
															  "10",
															  "11",
															  "12",
															  "14",
															  "16",
															  "18",
															  "20",
															  "22",
															  "24",
															  "26",
															  "28",
															  "32",
															  "36",
															  "40",
															  "48",
															  "72"});
			this.comboBoxSize.Location = new System.Drawing.Point(336, 24);
			this.comboBoxSize.Name = "comboBoxSize";
			this.comboBoxSize.Size = new System.Drawing.Size(56, 96);
			this.comboBoxSize.TabIndex = 10;
			this.comboBoxSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxSize_SelectedIndexChanged);
			// 
			// comboBoxStyle
			// 
			this.comboBoxStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.comboBoxStyle.IntegralHeight = false;
			this.comboBoxStyle.Items.AddRange(new object[] {
															   "Regular",
															   "Italic",
															   "Bold",
															   "Bold Italic"});
			this.comboBoxStyle.Location = new System.Drawing.Point(224, 24);
			this.comboBoxStyle.Name = "comboBoxStyle";
			this.comboBoxStyle.Size = new System.Drawing.Size(96, 88);
			this.comboBoxStyle.TabIndex = 11;
			this.comboBoxStyle.SelectedIndexChanged += new System.EventHandler(this.comboBoxStyle_SelectedIndexChanged);
			// 
			// comboBoxFont
			// 
			this.comboBoxFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.comboBoxFont.Location = new System.Drawing.Point(8, 24);
			this.comboBoxFont.Name = "comboBoxFont";
			this.comboBoxFont.Size = new System.Drawing.Size(200, 96);
			this.comboBoxFont.TabIndex = 12;
			this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
			// 
			// groupBoxApply
			// 
			this.groupBoxApply.Location = new System.Drawing.Point(8, 144);
			this.groupBoxApply.Name = "groupBoxApply";
			this.groupBoxApply.Size = new System.Drawing.Size(384, 72);
			this.groupBoxApply.TabIndex = 13;
			this.groupBoxApply.TabStop = false;
			this.groupBoxApply.Text = "Apply to: ";
			// 
			// labelFont
			// 
			this.labelFont.Location = new System.Drawing.Point(8, 8);
			this.labelFont.Name = "labelFont";
			this.labelFont.Size = new System.Drawing.Size(48, 16);
			this.labelFont.TabIndex = 14;
			this.labelFont.Text = "&Font:";
			// 
			// labelStyle
			// 
			this.labelStyle.Location = new System.Drawing.Point(224, 8);
			this.labelStyle.Name = "labelStyle";
			this.labelStyle.Size = new System.Drawing.Size(100, 16);
			this.labelStyle.TabIndex = 15;
			this.labelStyle.Text = "Font st&yle:";
			// 
			// labelSize
			// 
			this.labelSize.Location = new System.Drawing.Point(336, 8);
			this.labelSize.Name = "labelSize";
			this.labelSize.Size = new System.Drawing.Size(56, 16);
			this.labelSize.TabIndex = 16;
			this.labelSize.Text = "&Size:";
			// 
			// FontDlg
			// 
			this.AcceptButton = this.buttonDone;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(408, 269);
			this.Controls.Add(this.labelSize);
			this.Controls.Add(this.labelStyle);
			this.Controls.Add(this.labelFont);
			this.Controls.Add(this.comboBoxFont);
			this.Controls.Add(this.comboBoxStyle);
			this.Controls.Add(this.comboBoxSize);
			this.Controls.Add(this.checkBoxEvents);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonDone);
			this.Controls.Add(this.checkBoxChannelNames);
			this.Controls.Add(this.checkBoxAll);
			this.Controls.Add(this.checkBoxYAxis);
			this.Controls.Add(this.checkBoxXAxis);
			this.Controls.Add(this.checkBoxTitle);
			this.Controls.Add(this.groupBoxApply);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.Name = "FontDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Fonts";
			this.Load += new System.EventHandler(this.FontDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Sets All to Checked only when every enabled target box other than All is checked; with
		/// no such boxes it stays Checked. The handler is detached around the assignment so that
		/// setting All does not fire checkBoxAll_CheckedChanged and overwrite the individual boxes.
		/// </summary>
		private void UpdateAllCheckBox()
		{
			CheckState state = CheckState.Checked;
			// The target boxes are added directly to the form's Controls, not to groupBoxApply, so
			// this flat scan finds them.
			foreach(Control ctl in this.Controls )
			{
				if( ctl.GetType() == typeof(CheckBox) && ctl.Enabled && ctl != checkBoxAll )
				{
					CheckBox  cb = (CheckBox)ctl;
					if( cb.Checked == false ) 
					{
						state = CheckState.Unchecked ;
						break;
					}
				}
			}
			checkBoxAll.CheckedChanged -= new System.EventHandler(this.checkBoxAll_CheckedChanged);
			checkBoxAll.CheckState = state;
			checkBoxAll.CheckedChanged += new System.EventHandler(this.checkBoxAll_CheckedChanged);
		}

		/// <summary>
		/// For each checked target box, the Tag string names the graph element passed to GetFont
		/// and SetFont. A list with no selection keeps that element's current size, style or
		/// family. For example, a current font of Arial 8 Bold with only 12 picked gives Arial 12
		/// Bold. FontsUpdate runs once after the loop, and only if at least one box was checked;
		/// otherwise a reminder is shown.
		/// </summary>
		private void ApplyFontChanges()
		{
			if( m_DataGraph != null )
			{
				string strCtrlName=null;
				foreach(Control ctl in this.Controls )
				{
					if( ctl.GetType() == typeof(CheckBox) && ctl.Enabled && ctl != checkBoxAll )
					{
						CheckBox  cb = (CheckBox)ctl;
						if( cb.Checked == true ) 
						{
							strCtrlName = (string)cb.Tag;
							Font	currentFont = m_DataGraph.GetFont(strCtrlName);
							float	size = (comboBoxSize.SelectedItem==null)? currentFont.Size : float.Parse(comboBoxSize.SelectedItem.ToString());
							// FontStyle.ToString writes combined flags as "Bold, Italic", hence
							// the extra case below. Any other string, such as "Underline", falls
							// through to Regular.
							string	style = (comboBoxStyle.SelectedItem==null)? currentFont.Style.ToString() : comboBoxStyle.SelectedItem.ToString();
							string	family = (comboBoxFont.SelectedItem==null)? currentFont.FontFamily.Name : comboBoxFont.SelectedItem.ToString();
							FontStyle	eFontStyle = FontStyle.Regular;
							switch(style)
							{
								case "Bold": eFontStyle = FontStyle.Bold; break;
								case "Italic": eFontStyle = FontStyle.Italic; break;
								case "Bold Italic":
								case "Bold, Italic": eFontStyle = FontStyle.Bold|FontStyle.Italic; break;
							}
							Font	newFont = new Font(family, size, eFontStyle); 
							m_DataGraph.SetFont(newFont, strCtrlName );
						}
					}
				}
				if( strCtrlName != null )
				{
					m_DataGraph.FontsUpdate();
				}
				else
				{
					string	strMess;
					strMess = "Please check at least one check box in 'Apply to:' section\n";
					strMess += "to change the required font.\n";
					MessageBox.Show(strMess,"Reminder");
				}
			}
		}

		/// <summary>
		/// Lists the installed font families, then takes the snapshot. Every later list or box
		/// change is applied to the graph at once, so the snapshot has to exist before the user
		/// touches anything.
		/// </summary>
		private void FontDlg_Load(object sender, System.EventArgs e)
		{
			
			foreach( FontFamily family in FontFamily.Families)
			{
				comboBoxFont.Items.Add(family.Name) ;
			}
			
			// Save a current settings
			if( m_DataGraph != null )
				m_SettingsSaved = DataGraphSettings.CreateFromDataGraph(m_DataGraph);
		}

		/// <summary>
		/// Each list selection is applied to the graph immediately.
		/// </summary>
		private void comboBoxSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ApplyFontChanges();		
		}

		private void comboBoxStyle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ApplyFontChanges();		
		}

		private void comboBoxFont_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ApplyFontChanges();		
		}

		private void checkBoxAll_CheckedChanged(object sender, System.EventArgs e)
		{
			bool state = checkBoxAll.Checked;
			foreach(Control ctl in this.Controls )
			{
				if( ctl.GetType() == typeof(CheckBox) && ctl.Enabled && ctl != checkBoxAll )
				{
					CheckBox  cb = (CheckBox)ctl;
					// Each change raises checkBox_CheckedChanged, which applies fonts too, so
					// fonts are applied per changed box and, when checking, once more after the
					// loop; unchecking would only repeat the reminder.
					cb.Checked = state ;
				}
			}
			if( state )
				ApplyFontChanges();		


		}

		/// <summary>
		/// Keeps All in step first, then applies the fonts to the boxes that are now checked.
		/// </summary>
		private void checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateAllCheckBox();
			ApplyFontChanges();		
		}

		/// <summary>
		/// The changes are already on the graph, so Done only closes the dialog.
		/// </summary>
		private void buttonDone_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Also reached with Esc, since this is the form's CancelButton. It hands the snapshot from
		/// Load back to the graph through ApplySettings to undo the live changes.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			if( m_DataGraph != null )
				m_DataGraph.ApplySettings(m_SettingsSaved,true);
			Close();
		}

	}
}
