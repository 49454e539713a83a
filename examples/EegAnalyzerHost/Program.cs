using System;
using System.IO;
using System.Windows.Forms;

namespace EegAnalyzerHost
{
	static class Program
	{
		/// <summary>
		/// Starts the host on the recording given as the first argument, else on
		/// examples/data/sample.info found from the current directory or from the exe.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			string path = args.Length > 0 ? args[0] : FindSample();
			Application.EnableVisualStyles();
			Application.Run(new HostForm(path));
		}

		static string FindSample()
		{
			string fromCurrent = Path.Combine(Environment.CurrentDirectory, "examples/data/sample.info");
			string fromExe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../data/sample.info"));
			return File.Exists(fromCurrent) ? fromCurrent : fromExe;
		}
	}
}
