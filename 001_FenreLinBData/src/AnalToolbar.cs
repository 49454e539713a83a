/*
 * Builds the analysis graph's toolbar, which holds one navigation button that asks the owning
 * analyzer's exam component to switch to the navigation view; the Analyzer property must be set
 * before that button can be clicked.
 */
using System;
using System.Windows.Forms;

using FenreLin.EegControls;

namespace FenreLin.BData
{
	//
	// AnalToolbar is a Toolbar of the analysis view: btNavigate goes back to navigation.
	//
	public class AnalToolbar : zToolbar
	{
		public EegControls.CustomButton btNavigate;
		private System.Windows.Forms.ToolTip toolTip1;
		private Analyzer m_Analyzer;

		public AnalToolbar()
		{
			this.toolTip1 = new System.Windows.Forms.ToolTip();
			this.btNavigate = new EegControls.CustomButton();
			this.SuspendLayout();
			// 
			// btNavigate
			// 
			this.btNavigate.BtnShape = EegControls.enumType.BtnShape.Rectangle;
			this.btNavigate.BtnStyle = EegControls.enumType.BtnStyle.Transparent;
			this.btNavigate.InnerColor1 = System.Drawing.Color.FromArgb(250, 250, 248);
			this.btNavigate.InnerColor2 = System.Drawing.Color.FromArgb(240, 240, 234);
			this.btNavigate.Dock = System.Windows.Forms.DockStyle.Left;
			this.btNavigate.Location = new System.Drawing.Point(0, 0);
			this.btNavigate.Name = "btNavigate";
			this.btNavigate.Size = new System.Drawing.Size(16, 15);
			this.toolTip1.SetToolTip(this.btNavigate, "Switch to Navigation view");
			// The button starts hidden, and zToolbar sizes itself to its visible children, so this
			// toolbar is only its right margin wide until something shows the button.
			this.btNavigate.Visible = false;
			this.btNavigate.Click += new System.EventHandler(this.btNavigate_Click);
			// 
			// AnalToolbar
			// 
			this.BackColor = System.Drawing.Color.FromArgb(255, 255, 225);
			this.Controls.Add(this.btNavigate);
			this.Name = "AnalToolbar";
			this.Size = new System.Drawing.Size(16, 15);
			this.ResumeLayout(false);
		}

		public Analyzer Analyzer
		{
			get { return m_Analyzer; }
			set { m_Analyzer = value; }
		}

		private void btNavigate_Click(object sender, System.EventArgs e)
		{
			// Reaches the exam component through the analyzer stored by the Analyzer property;
			// Analyzer's constructor sets it, and a toolbar without one throws here.
			m_Analyzer.ExamComponent.SwitchToNavigation();
		}
	}
}
