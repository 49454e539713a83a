/*
 * Prints or previews a screen capture of one control. Each Print or PrintPreview call updates the
 * control, disposes the previous capture and grabs a new bitmap of its window. The PrintDocument's
 * page handler then draws that bitmap scaled to the page width. Print picks the orientation or the
 * printer from its PrintMode, and if printing throws it falls back to the print dialog and a
 * second attempt. Control has to be set, through the constructor or the property, before either
 * call.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing;

namespace FenreLin.BData
{
    public class PrintScreenController
    {

        #region -- Public Types --

        public enum PrintMode
        {
            Default, Portrait, Landscape, Dialog
        }

        #endregion // types


        #region -- Constructions --

        /// <summary>
        /// Leaves Control null, so it must be assigned before printing or previewing.
        /// </summary>
        public PrintScreenController()
        {
            construct(null);
        }

        public PrintScreenController(Control control)
        {
            construct(control);
        }

        #endregion


        #region -- properties --

        public Control Control
        {
            get { return m_Control; }
            set { m_Control = value; }
        }

        /// <summary>
        /// Reads from the shared PrintDocument, so after a Dialog print it reports the printer
        /// chosen there.
        /// </summary>
        public string PrinterName { get { return m_PrintDocument.PrinterSettings.PrinterName; } }

        public string PageOrientation { get { return m_PrintDocument.DefaultPageSettings.Landscape ? "Landscape" : "Portrait"; } }

        #endregion


        #region -- private vars --
        private Control m_Control = null;
        private PrintDocument m_PrintDocument = new PrintDocument();
        Image m_ControlImage;
        PrintDialog printDialog;
        PrintPreviewDialog printPreviewDialog;
        #endregion


        #region -- private methods --

        /// <summary>
        /// The PrintPage handler is hooked up once here, and both dialogs are created once and
        /// reused by every call.
        /// </summary>
        void construct(Control control)
        {
            m_Control = control;
            m_PrintDocument.PrintPage += new PrintPageEventHandler(this.m_PrintDocument_PrintPage);

            // print dialog
            printDialog = new PrintDialog();
            printDialog.UseEXDialog = true;

            // preview dialog
            printPreviewDialog = new PrintPreviewDialog();
            printPreviewDialog.Location = new Point(100, 100);
            printPreviewDialog.ClientSize = new Size(600, 400);
            printPreviewDialog.Name = "Print Preview";
        }

        #endregion


        #region -- public methods --

        /// <summary>
        /// Always switches the document to landscape, and that setting stays in place for later
        /// Default prints. A failure while showing the preview is reported with the current printer
        /// name instead of being thrown.
        /// </summary>
        public void PrintPreview()
        {
            // Update the screen and get its image
            //
            m_Control.Update();
            if (m_ControlImage != null)
                m_ControlImage.Dispose();
            m_ControlImage = FenreLin.Utils.ScreenCapturing.GetWindowCaptureAsBitmap((int)m_Control.Handle);
            m_PrintDocument.DefaultPageSettings.Landscape = true;
            // Do preview
            printPreviewDialog.Document = m_PrintDocument;
            try
            {
                printPreviewDialog.ShowDialog();
            }
            catch
            {
                string msg = "Can not access printer:\n" + PrinterName + "\n";
                MessageBox.Show(msg, "Printing");
            }
        }






        // Set the page format
        // To print, we need the Click signal of the Print menu item
        //  set to the following function, which activates the PrintDialog box.
        //
        public void Print(PrintMode mode)
        {
            // Update the screen and get its image
            //
            m_Control.Update();

            // The old capture is disposed before it is replaced, so only the newest image is kept.
            if (m_ControlImage != null)
                m_ControlImage.Dispose();
            m_ControlImage = FenreLin.Utils.ScreenCapturing.GetWindowCaptureAsBitmap((int)m_Control.Handle);

            // Set the required print mode
            //
            try
            {
                // Landscape and Portrait set the orientation and then jump to Default printing,
                // and that orientation stays for later calls. Dialog lets the user pick a printer
                // and returns quietly on cancel. Any other value falls to the default label and
                // prints with the current settings.
                switch (mode)
                {
                    case PrintMode.Landscape:
                        m_PrintDocument.DefaultPageSettings.Landscape = true;
                        goto case PrintMode.Default;

                    case PrintMode.Portrait:
                        m_PrintDocument.DefaultPageSettings.Landscape = false;
                        goto case PrintMode.Default;

                    case PrintMode.Dialog:
                        {
                            DialogResult result = printDialog.ShowDialog();
                            if (result != DialogResult.OK)
                                return;

                            // Use the printer chosen by the dialog box.
                            //
                            m_PrintDocument.PrinterSettings = printDialog.PrinterSettings;
                        }
                        goto case PrintMode.Default;

                    default:
                    case PrintMode.Default:
                        // Print the document with the preset mode.
                        m_PrintDocument.Print();
                        break;
                }
            }
            catch
            {
                // Show the print dialog and let the user
                // use the dialog box to adjust the print settings
                // and then print the window.
                //
                DialogResult result = printDialog.ShowDialog();
                // The fallback prints only when the dialog is confirmed, and a second failure is
                // reported with the printer name rather than thrown.
                if (result == DialogResult.OK)
                {
                    try
                    {
                        // Use the printer chosen by the dialog box.
                        m_PrintDocument.PrinterSettings = printDialog.PrinterSettings;
                        m_PrintDocument.Print();
                    }
                    catch
                    {
                        string msg = "Can not access printer:\n" + PrinterName + "\n";
                        MessageBox.Show(msg, "Printing");
                    }
                }
            }
        }

        #endregion


        #region -- event Handlers --

        /// <summary>
        /// Keeps the image's aspect ratio by deriving its height from the printable width. For
        /// example, a 400x300 capture on an area 800 wide is drawn at 800x600 from the area's
        /// origin.
        /// </summary>
        private void m_PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            RectangleF area = e.Graphics.VisibleClipBounds;

            area.Height = area.Width / m_ControlImage.Width * m_ControlImage.Height;
            e.Graphics.DrawImage(m_ControlImage, area);
        }


        #endregion

    }
}
