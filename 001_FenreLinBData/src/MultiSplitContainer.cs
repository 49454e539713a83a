/*
 * A chain of nested SplitContainers that stacks any number of controls vertically. Each container
 * keeps one control in Panel1 and the next container in Panel2. Adding a control fills the first
 * container whose Panel1 is empty, attaches a fresh empty container below it and uncovers the
 * parent's Panel2, so the empty tail stays hidden in a collapsed Panel2. AdjustLayout walks the
 * same chain to give every control an equal height.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenreLin.BData
{
    public class MultiSplitContainer : SplitContainer
    {
        public MultiSplitContainer()
        {
            Orientation = Orientation.Horizontal;
            Height = 1000; // some large number to be sure the first split will take all the space
            Panel2Collapsed = true;
        }

        /// <summary>
        /// Walks the chain until it meets a collapsed Panel2. With n added controls it returns
        /// their n Panel1 panels from the top down and leaves out the empty tail container.
        /// </summary>
        public List<Control> PanelsList
        {
            get
            {
                List<Control> panelsList = new List<Control>();
                panelsList.Add(Panel1);
                if (!Panel2Collapsed)
                    panelsList.AddRange(((MultiSplitContainer)Panel2.Controls[0]).PanelsList);
                return panelsList;
            }
        }

        public List<MultiSplitContainer> ContainersList
        {
            get
            {
                List<MultiSplitContainer> containersList = new List<MultiSplitContainer>();
                containersList.Add(this);
                if (!Panel2Collapsed)
                    containersList.AddRange(((MultiSplitContainer)Panel2.Controls[0]).ContainersList);
                return containersList;
            }
        }

        /// <summary>
        /// Descends to the container whose Panel1 is empty and places the control there.
        /// Uncollapsing the parent's Panel2 is what makes this newly filled container visible. Its
        /// own Panel2 stays collapsed until the next control arrives, so three controls give four
        /// containers, with only the top two showing Panel2.
        /// </summary>
        public void AddControl(Control control)
        {
           if (Panel1.Controls.Count == 0) // this is the bottom container
            {
               control.Dock = DockStyle.Fill;
               Panel1.Controls.Add(control);

                // Add one more child
                //
                MultiSplitContainer child = new MultiSplitContainer();
                child.Dock = DockStyle.Fill;
                Panel2.Controls.Add(child);

                // Set visibility, if neccessary
                //
                SplitterPanel parentPanel = Parent as SplitterPanel;
                if (parentPanel != null)
                {
                    MultiSplitContainer parentContainer = parentPanel.Parent as MultiSplitContainer;
                    if (parentContainer != null)
                        parentContainer.Panel2Collapsed = false;
                }

            }
           else // else - pass the job to the child
           {
               MultiSplitContainer child = (MultiSplitContainer)Panel2.Controls[0];
               child.AddControl(control);
           }

        }

        public void AddControls(Control[] graphPanels)
        {
            SuspendLayout();
            foreach (Control graph in graphPanels)
            {
                AddControl(graph);
            }
            ResumeLayout();
        }




        public void AdjustLayout(int size)
        {
            SuspendLayout();
            SetOneItemSize(GetOneItemSize(size));
            ResumeLayout();
        }

        /// <summary>
        /// Uses this container's own Height as the space to divide.
        /// </summary>
        public void AdjustLayout()
        {
            SuspendLayout();
            SetOneItemSize(GetOneItemSize(Height));
            ResumeLayout();
        }

        /// <summary>
        /// Sets the same SplitterDistance at every level, so each control but the last gets exactly
        /// size. The last control's container has a collapsed Panel2, so its Panel1 fills whatever
        /// remains.
        /// </summary>
        void SetOneItemSize(int size)
        {
            if (Panel2Collapsed)   // this is the last panel
            {
                return;
            }

            SplitterDistance = size;

            MultiSplitContainer child = (MultiSplitContainer)Panel2.Controls[0];
            child.SetOneItemSize(size);
        }

        /// <summary>
        /// Divides the space among the controls after taking off one SplitterWidth per splitter.
        /// For example, 3 controls with a size of 600 and a SplitterWidth of 4 give (600 - 2*4) / 3
        /// = 197.
        /// </summary>
        int GetOneItemSize(int size)
        {
            // traverse the chilren to see how many level we have
            //
            int items = GetItemsCount();

            int splittersNum = items - 1;

            return (size - splittersNum*SplitterWidth)/items;
        }

        /// <summary>
        /// Counts containers down to the first collapsed Panel2, which equals the number of added
        /// controls. A container holding no control also reports 1.
        /// </summary>
        int GetItemsCount()
        {
            if (Panel2Collapsed)   // this is the last panel
            {
                return 1;
            }

            MultiSplitContainer child = (MultiSplitContainer)Panel2.Controls[0];
            return child.GetItemsCount() + 1;
        }


    }
}
