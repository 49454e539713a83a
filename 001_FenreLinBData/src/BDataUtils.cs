/*
 * Static helpers for WinForms graph panels, fonts and drag-and-drop. SetupGraphsLayout clears an
 * owner control and docks the given graphs in a row or a column, with 4-pixel splitters between
 * them and the first graph filling whatever space is left. AdjustGraphsLayout later re-splits the
 * owner's current size among the controls already placed there, telling splitters apart by their
 * type. ChangeFontSize maps a size name to a fixed point size, and GetURLFromDragEventArgs pulls a
 * text or URL payload out of a drop.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text;

namespace FenreLin.BData
{
	public static class BDataUtils
	{
		public static void SetupVertGraphsLayout(Control owner, Control[] graphs)
		{
            SetupGraphsLayout(owner, graphs, LayoutStyle.Vert);
		}
		public static void SetupHorzGraphsLayout(Control owner, Control[] graphs)
		{
            SetupGraphsLayout(owner, graphs, LayoutStyle.Horz);
		}


        /// <summary>
        /// Each graph after the first gets an equal share of the owner's width (Horz) or height
        /// (Vert), after 4 pixels per splitter are taken off. For example, 3 graphs in an owner 400
        /// pixels high get (400 - 2*4) / 3 = 130 pixels each. A null or empty graphs array returns
        /// without touching the owner, and any controls already in owner are removed first.
        /// </summary>
        public static void SetupGraphsLayout(Control owner, Control[] graphs, LayoutStyle style)
		{
            if (graphs == null || graphs.Length == 0)
                return;

            owner.SuspendLayout();
            owner.Controls.Clear();

            int splittersWidth = (graphs.Length - 1) * 4;
            int totHeight = (style == LayoutStyle.Horz) ? owner.Width : owner.Height;
            int height = (totHeight - splittersWidth) / graphs.Length;

            // The first graph is special
            //
            graphs[0].Dock = DockStyle.Fill;
            // Fill docking sizes the first graph to the space the docked splitters and the other
            // graphs leave, so the height set here is not its final size.
            graphs[0].Height = height;
            owner.Controls.Add(graphs[0]);

            // Add the rest of the graphs
            //
            for (int i = 1; i < graphs.Length; i++)
            {
                // Add splitter
                //
                Splitter splitter = new Splitter();
                // 4 matches the per-splitter allowance in splittersWidth.
                splitter.Width = 4;
                splitter.BackColor = System.Drawing.SystemColors.Control;
                // Splitters and the later graphs dock against the right edge (Horz) or the bottom
                // edge (Vert), so they stack inward from that edge with a splitter between
                // neighbours.
                splitter.Dock = (style == LayoutStyle.Horz) ? DockStyle.Right : DockStyle.Bottom ;
                owner.Controls.Add(splitter);

                // add the graph
                //
                switch (style)
                {
                    case LayoutStyle.Horz:
                        graphs[i].Width = height;
                        graphs[i].Dock = DockStyle.Right;
                        break;

                    case LayoutStyle.Vert:
                        graphs[i].Height = height;
                        graphs[i].Dock = DockStyle.Bottom;
                        break;

                }
               
                owner.Controls.Add(graphs[i]);
            }
            
            // Passing true makes the suspended layout run at once, so the docking and sizes take
            // effect before the method returns.
            owner.ResumeLayout(true);
		}



        /// <summary>
        /// Recomputes the per-graph size from the owner's current size, for example after a resize.
        /// Controls of exact type Splitter count as 4-pixel splitters and every other control
        /// counts as a graph. It expects at least one non-splitter control, because with none the
        /// division throws DivideByZeroException.
        /// </summary>
        public static void AdjustGraphsLayout(Control owner, LayoutStyle style)
        {

            owner.SuspendLayout();

            int graphCount = 0;
            int splitterCount = 0;

            int i;
            for (i = 0; i < owner.Controls.Count; i++)
            {
                if (owner.Controls[i].GetType() == typeof(System.Windows.Forms.Splitter))
                    splitterCount++;
                else
                    graphCount++;
            }

            int totHeight = (style == LayoutStyle.Horz) ? owner.Width : owner.Height;
            int height = (totHeight - splitterCount * 4) / graphCount;

            // The loop stops before index 0, which in an owner built by SetupGraphsLayout holds
            // the first graph, docked Fill and sized by docking.
            for (i = owner.Controls.Count - 1; i > 0; i--)
            {
                if (owner.Controls[i].GetType() != typeof(System.Windows.Forms.Splitter))
                {
                    switch (style)
                    {
                        case LayoutStyle.Horz:
                            owner.Controls[i].Width = height;
                            break;

                        case LayoutStyle.Vert:
                            owner.Controls[i].Height = height;
                            break;

                    }
                }
            }

            owner.ResumeLayout(true);
        }











        /// <summary>
        /// An unknown name, including null, keeps the 8.25 default. Only the family is taken from
        /// prototype, so style and unit fall back to the Font constructor defaults.
        /// </summary>
        public static Font ChangeFontSize(Font prototype, string size)
        {
            float emSize = 8.25f;
            switch (size)
            {
                case "Small":
                    emSize = 8.25f;
                    break;
                case "Smaller":
                    emSize = 10.0f;
                    break;
                case "Medium":
                    emSize = 12.0f;
                    break;
                case "Larger":
                    emSize = 16.0f;
                    break;
                case "Large":
                    emSize = 20.0f;
                    break;
                case "Colosal":
                    emSize = 24.0f;
                    break;

            }
            return new Font(prototype.FontFamily, emSize);
        }

        /// <summary>
        /// The drop's string data is tried first, keeping only the text before the first backslash,
        /// so "abc\def" gives "abc". If that yields nothing, the method reads at most 512 bytes of
        /// the "UniformResourceLocator" stream as ASCII and trims NUL characters from both ends.
        /// Any failure there is shown in a message box, and the method returns whatever the string
        /// step left, null or empty.
        /// </summary>
        public static string GetURLFromDragEventArgs(DragEventArgs e)
        {
            string urlName = e.Data.GetData(typeof(string)) as string;
            if (urlName != null && urlName != "")
            {
                string[] splits = urlName.Split(new Char[] { '\\' });
                if (splits.Length > 1)
                    urlName = splits[0];
            }
            if (urlName != null && urlName != "")
                return urlName;

            // else continue ....try to find some string
            //
            try
            {

                Stream stream = (Stream)e.Data.GetData("UniformResourceLocator");

                byte[] bytes = new byte[512];
                stream.Read(bytes, 0, 512);
                stream.Close();
                ASCIIEncoding encoding = new ASCIIEncoding();
                urlName = encoding.GetString(bytes);
                urlName = urlName.Trim(new Char[] { (char)0 });

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return urlName;
        }

        /// <summary>
        /// Nested in BDataUtils: Horz places graphs side by side across the width, and Vert stacks
        /// them down the height.
        /// </summary>
        public enum LayoutStyle { Vert, Horz };

	}
}
