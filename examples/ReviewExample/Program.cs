// The host's part for the FenreLin.BData review controls: opens recordings into an
// ExamContainer, gives each exam a calculator, and offers the analysis calls as a menu.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FenreLin.BData;

namespace ReviewExample
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			ExamComponent.ExamComponentCreator = new ExamComponentCreator("ReviewExample");
			if (args.Length == 0)
				args = new string[] { DefaultSample() };
			Application.Run(new ReviewForm(args));
		}

		// The sample recording of the repository, found from the exe (bin/Debug/net48) or from
		// the current directory (the repository root).
		static string DefaultSample()
		{
			string fromExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
				"../../../../data/sample.info");
			if (File.Exists(fromExe))
				return Path.GetFullPath(fromExe);
			return Path.GetFullPath("examples/data/sample.info");
		}
	}

	public class ReviewForm : Form
	{
		readonly ExamContainer m_ExamContainer = new ExamContainer();

		public ReviewForm(string[] paths)
		{
			Text = "FenreLin review example";
			Size = new System.Drawing.Size(1000, 700);

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem analysis = new ToolStripMenuItem("Analysis");
			analysis.DropDownItems.Add("Start", null, delegate { Active(c => c.StartAnalysis()); });
			analysis.DropDownItems.Add("Pause", null, delegate { Active(c => c.PauseAnalysis()); });
			analysis.DropDownItems.Add("Resume", null, delegate { Active(c => c.ResumeAnalysis()); });
			analysis.DropDownItems.Add("Reset", null, delegate { Active(c => c.ResetAnalysis()); });
			menu.Items.Add(analysis);

			m_ExamContainer.Dock = DockStyle.Fill;
			m_ExamContainer.AllowDrop = true;
			m_ExamContainer.DragEnter += m_ExamContainer.ExamContainer_DragEnter;
			m_ExamContainer.DragDrop += m_ExamContainer.ExamContainer_DragDrop;
			// Exams added later by a drop get their calculator too: each added exam becomes active.
			m_ExamContainer.OnSetActiveComponent += delegate { AddCalculator(m_ExamContainer.ActiveExamComponent); };
			Controls.Add(m_ExamContainer);
			Controls.Add(menu);
			MainMenuStrip = menu;

			List<ExamComponent> exams = new List<ExamComponent>();
			foreach (string path in paths)
			{
				ExamComponent exam = ExamComponent.CreateFromFile(path);
				if (exam != null)
					exams.Add(exam);
			}
			if (exams.Count == 1)
				m_ExamContainer.AddExamComponent(exams[0]);
			else if (exams.Count > 1)
				m_ExamContainer.AddExamComponents(exams.ToArray());
		}

		static void AddCalculator(ExamComponent exam)
		{
			if (exam == null || exam.CalculatorsContainer != null)
				return;
			CalculatorsContainer calculators = new CalculatorsContainer();
			calculators.AddCalculator(new SampleCalculator("Sample", calculators));
			exam.CalculatorsContainer = calculators;
		}

		void Active(Action<ExamComponent> call)
		{
			if (m_ExamContainer.ActiveExamComponent != null)
				call(m_ExamContainer.ActiveExamComponent);
		}

		// Closing the exams stops their play and pump threads, which would keep the program alive.
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			foreach (ExamComponent exam in m_ExamContainer.Items)
				exam.Close();
			base.OnFormClosing(e);
		}
	}
}
