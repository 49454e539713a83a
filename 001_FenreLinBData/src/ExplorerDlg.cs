/*
 * Dialog that shows a settings or results file in an embedded browser, with a button that switches
 * to the other kind of file with the same base name. openFileDialog's DefaultExt records which
 * kind is shown, and the button flips it before it looks for the other file.
 */
using System;
using System.Windows.Forms;
using System.IO;


namespace FenreLin.BData
{
	public partial class ExplorerDlg : Form
	{
		

		

		public ExplorerDlg()
		{
			InitializeComponent();

			// Hidden until a caller calls ShowBrowseButton(true).
			ShowBrowseButton(false);
		}


		/// <summary>
		/// Storing the path lets the browse button derive the other file by changing its extension.
		/// </summary>
		public void Open(string filePath)
		{
			openFileDialog.FileName = filePath;

			this.webBrowser.Navigate(filePath);
		}

		public void ShowBrowseButton(bool show)
		{
			this.buttonBrowse.Visible = show;
		}



        private void buttonClose_Click(object sender, EventArgs e)
		{
			this.Close();
		}

        /// <summary>
        /// E.g. while data.settings is shown, the button targets data.results. That file opens at
        /// once if it exists or is a web file; otherwise the user is asked to pick one.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
		{
			if (openFileDialog.DefaultExt != "results")
			{
				openFileDialog.DefaultExt = "results";
				openFileDialog.Filter = "ESWP result files|*.results";
				openFileDialog.Title = "Open results file";
			}
            else
            {
                openFileDialog.DefaultExt = "settings";
                openFileDialog.Filter = "ESWP settings files|*.settings";
                openFileDialog.Title = "Open settings file";
            }

            openFileDialog.FileName = Path.ChangeExtension(openFileDialog.FileName, openFileDialog.DefaultExt);

			DialogResult result = DialogResult.OK;

			if (!DataReader.IsWebFile(openFileDialog.FileName) && (!File.Exists(openFileDialog.FileName)))
			{
				result = openFileDialog.ShowDialog();
			}

			if (result == DialogResult.OK)
			{
				if (openFileDialog.DefaultExt != "results")
				{
					buttonBrowse.Text = "Show results...";
					this.Text = "Data Settings";
				}
				else
				{
					buttonBrowse.Text = "Show settings...";
					this.Text = "Data Results";
				}

				Open(openFileDialog.FileName);
			}
			else
			{
				// On cancel the extension, filter and title are flipped back, so the button text
				// still matches and the next click tries the same switch.
				if (openFileDialog.DefaultExt != "results")
				{
					openFileDialog.DefaultExt = "results";
					openFileDialog.Filter = "ESWP result files|*.results";
					openFileDialog.Title = "Open results file";
				}
				else
				{
					openFileDialog.DefaultExt = "settings";
					openFileDialog.Filter = "ESWP settings files|*.settings";
					openFileDialog.Title = "Open settings file";
				}
			}


		}

		
	}
}
