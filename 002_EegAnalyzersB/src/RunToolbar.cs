using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using FenreLin.EegControls;

namespace EegAnalyzersB
{
	//
	// RunToolbar is the analyzer's Toolbar: its buttons call EegAnalyzer's Run, Step, Home,
	// End, Reset, Print, PrintPreview, Setup and Help clicks. Its art is a blank placeholder:
	// the buttons show short texts instead of images.
	//
	[ComVisible(false)]
	public class RunToolbar : zToolbar
	{
		private CustomButton btRun;
		private CustomButton btStep;
		private CustomButton btHome;
		private CustomButton btEnd;
		private CustomButton btReset;
		private CustomButton btPrint;
		private CustomButton btPrintPreview;
		private CustomButton btSetup;
		private CustomButton btHelp;
		private ToolTip toolTip1;
		private EegAnalyzer m_analyzer;

		private delegate void SetRunStateCallback(RunAnalyzerState state);

		public RunToolbar()
		{
			this.toolTip1 = new ToolTip();
			this.SuspendLayout();
			// added right to left, since each button docks at the left
			btHelp = AddButton("btHelp", "Help", "Help", delegate { m_analyzer.HelpClick(); });
			btSetup = AddButton("btSetup", "Setup", "Setup", delegate { m_analyzer.SetupClick(); });
			btPrintPreview = AddButton("btPrintPreview", "Prev", "Print preview", delegate { m_analyzer.PrintPreviewClick(); });
			btPrint = AddButton("btPrint", "Print", "Print", delegate { m_analyzer.PrintClick(); });
			btReset = AddButton("btReset", "Reset", "Reset", delegate { m_analyzer.ResetClick(); });
			btEnd = AddButton("btEnd", ">|", "Goto End", delegate { m_analyzer.EndClick(); });
			btHome = AddButton("btHome", "|<", "Home", delegate { m_analyzer.HomeClick(); });
			btStep = AddButton("btStep", "Step", "Step", delegate { m_analyzer.StepClick(); });
			btRun = AddButton("btRun", "Run", "Run", delegate { m_analyzer.RunClick(); });
			// 
			// RunToolbar
			// 
			this.BackColor = Color.FromArgb(255, 255, 225);
			this.Name = "RunToolbar";
			this.Size = new Size(360, 18);
			this.ResumeLayout(false);
		}

		private CustomButton AddButton(string name, string text, string tip, EventHandler click)
		{
			CustomButton bt = new CustomButton();
			bt.BtnShape = enumType.BtnShape.Rectangle;
			bt.BtnStyle = enumType.BtnStyle.Transparent;
			bt.InnerColor1 = Color.FromArgb(250, 250, 248);
			bt.InnerColor2 = Color.FromArgb(240, 240, 234);
			bt.Dock = DockStyle.Left;
			bt.Name = name;
			bt.Text = text;
			bt.Size = new Size(40, 18);
			toolTip1.SetToolTip(bt, tip);
			bt.Click += click;
			this.Controls.Add(bt);
			return bt;
		}

		/// <summary>
		/// The analyzer whose clicks the buttons call.
		/// </summary>
		public EegAnalyzer Analyzer
		{
			get { return m_analyzer; }
			set { m_analyzer = value; }
		}

		/// <summary>
		/// Shows the run state: Run reads "Pause" while running; Step, Home and End are enabled
		/// only when not running.
		/// </summary>
		public void SetRunState(RunAnalyzerState state)
		{
			if (InvokeRequired) {
				Invoke(new SetRunStateCallback(SetRunState), state);
				return;
			}
			bool running = (state == RunAnalyzerState.Running);
			btRun.Text = running ? "Pause" : "Run";
			toolTip1.SetToolTip(btRun, running ? "Pause" : "Run");
			btStep.Enabled = !running;
			btHome.Enabled = !running;
			btEnd.Enabled = !running;
		}

		/// <summary>
		/// In acquisition mode there is no recording to move in: Run, Step, Home and End go.
		/// </summary>
		public void HideReviewOnlyControls()
		{
			btRun.Visible = false;
			btStep.Visible = false;
			btHome.Visible = false;
			btEnd.Visible = false;
		}
	}
}
