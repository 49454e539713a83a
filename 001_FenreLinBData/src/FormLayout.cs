using System.Windows.Forms;
using System.Drawing;

namespace FenreLin.BData
{
    /// <summary>
    /// This class preserves the layout of a form.
    /// This layout will consist of: WindowState, start position, location and size.
    /// It is able to apply that layout to the form later.
    /// </summary>
    public class FormLayout
    {
        public FormLayout()
        {
            WindowState = FormWindowState.Normal;
            StartPosition = FormStartPosition.CenterScreen;
            Location = new Point(0, 0);
            Size = new Size(600, 500);
        }

        /// <summary>
        /// While maximized or minimized only WindowState is recorded, so the last normal bounds
        /// survive for restoring.
        /// </summary>
        public void SetFromForm(Form form)
        {
            // The assignments in ApplyToForm raise move and resize events. If their handlers call
            // this, the flag keeps the half-applied state from being recorded.
            if (m_layoutBlocked)
                return;

            WindowState = form.WindowState;
            if (form.WindowState == FormWindowState.Normal)
            {
                StartPosition = form.StartPosition;
                Location = form.Location;
                Size = form.Size;
            }
        }

        public void ApplyToForm(Form form)
        {
            m_layoutBlocked = true;

            form.WindowState = WindowState;
            form.StartPosition = StartPosition;
            form.Location = Location;
            form.Size = Size;

            m_layoutBlocked = false;
        }
        private bool m_layoutBlocked = false;

        // the variables
        //
        public FormWindowState WindowState;
        public FormStartPosition StartPosition;
        public Point Location;
        public Size Size;
    }
}
