namespace FenreLin.BData
{
	partial class LabelsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		internal System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		internal System.Windows.Forms.ToolStripMenuItem hideChannelToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem showOnlyToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem showAllHiddenToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		internal System.Windows.Forms.ToolStripMenuItem hideSelectedToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem hideSelectedOnlyToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem showSelectedToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem showSelectedOnlyToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
		internal System.Windows.Forms.ToolStripMenuItem unselectAllToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		internal System.Windows.Forms.ToolStripMenuItem adjustWidthToolStripMenuItem;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.hideChannelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showAllHiddenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.hideSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.hideSelectedOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showSelectedOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.unselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.adjustWidthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideChannelToolStripMenuItem,
            this.showOnlyToolStripMenuItem,
            this.showAllHiddenToolStripMenuItem,
            this.toolStripSeparator2,
            this.hideSelectedToolStripMenuItem,
            this.hideSelectedOnlyToolStripMenuItem,
            this.showSelectedToolStripMenuItem,
            this.showSelectedOnlyToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.unselectAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.adjustWidthToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStripLabels";
			this.contextMenuStrip.ShowImageMargin = false;
			this.contextMenuStrip.Size = new System.Drawing.Size(175, 236);
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			// 
			// hideChannelToolStripMenuItem
			// 
			this.hideChannelToolStripMenuItem.Name = "hideChannelToolStripMenuItem";
			this.hideChannelToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.hideChannelToolStripMenuItem.Text = "Hide channel";
			this.hideChannelToolStripMenuItem.Click += new System.EventHandler(this.hideChannelToolStripMenuItem_Click);
			// 
			// showOnlyToolStripMenuItem
			// 
			this.showOnlyToolStripMenuItem.Name = "showOnlyToolStripMenuItem";
			this.showOnlyToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showOnlyToolStripMenuItem.Text = "Show only";
			this.showOnlyToolStripMenuItem.Click += new System.EventHandler(this.showOnlyToolStripMenuItem_Click);
			// 
			// showAllHiddenToolStripMenuItem
			// 
			this.showAllHiddenToolStripMenuItem.Name = "showAllHiddenToolStripMenuItem";
			this.showAllHiddenToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showAllHiddenToolStripMenuItem.Text = "Show all";
			this.showAllHiddenToolStripMenuItem.Click += new System.EventHandler(this.showAllHiddenToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(171, 6);
			// 
			// hideSelectedToolStripMenuItem
			// 
			this.hideSelectedToolStripMenuItem.Name = "hideSelectedToolStripMenuItem";
			this.hideSelectedToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.hideSelectedToolStripMenuItem.Text = "Hide selected";
			this.hideSelectedToolStripMenuItem.Click += new System.EventHandler(this.hideSelectedToolStripMenuItem_Click);
			// 
			// hideSelectedOnlyToolStripMenuItem
			// 
			this.hideSelectedOnlyToolStripMenuItem.Name = "hideSelectedOnlyToolStripMenuItem";
			this.hideSelectedOnlyToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.hideSelectedOnlyToolStripMenuItem.Text = "Hide selected only";
			this.hideSelectedOnlyToolStripMenuItem.Click += new System.EventHandler(this.hideSelectedOnlyToolStripMenuItem_Click);
			// 
			// showSelectedToolStripMenuItem
			// 
			this.showSelectedToolStripMenuItem.Name = "showSelectedToolStripMenuItem";
			this.showSelectedToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showSelectedToolStripMenuItem.Text = "Show selected";
			this.showSelectedToolStripMenuItem.Click += new System.EventHandler(this.showSelectedToolStripMenuItem_Click);
			// 
			// showSelectedOnlyToolStripMenuItem
			// 
			this.showSelectedOnlyToolStripMenuItem.Name = "showSelectedOnlyToolStripMenuItem";
			this.showSelectedOnlyToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.showSelectedOnlyToolStripMenuItem.Text = "Show selected only";
			this.showSelectedOnlyToolStripMenuItem.Click += new System.EventHandler(this.showSelectedOnlyToolStripMenuItem_Click);
			// 
			// selectAllToolStripMenuItem
			// 
			this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
			this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.selectAllToolStripMenuItem.Text = "Select all";
			this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
			// 
			// unselectAllToolStripMenuItem
			// 
			this.unselectAllToolStripMenuItem.Name = "unselectAllToolStripMenuItem";
			this.unselectAllToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.unselectAllToolStripMenuItem.Text = "Unselect all";
			this.unselectAllToolStripMenuItem.Click += new System.EventHandler(this.unselectAllToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(171, 6);
			// 
			// adjustWidthToolStripMenuItem
			// 
			this.adjustWidthToolStripMenuItem.Name = "adjustWidthToolStripMenuItem";
			this.adjustWidthToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
			this.adjustWidthToolStripMenuItem.Text = "Adjust width";
			this.adjustWidthToolStripMenuItem.Click += new System.EventHandler(this.adjustWidthToolStripMenuItem_Click);
			// 
			// LabelsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ContextMenuStrip = this.contextMenuStrip;
			this.Name = "LabelsControl";
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
