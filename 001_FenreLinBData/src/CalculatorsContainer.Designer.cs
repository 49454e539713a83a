using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
    partial class CalculatorsContainer 
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer m_SplitContainer_ListviewAndDatagraphs;
        private System.Windows.Forms.ListView m_ListView;
        private System.Windows.Forms.SplitContainer m_SplitContainer_Datagraphs;
        private System.Windows.Forms.Panel m_Panel1_DataGraph;
        private System.Windows.Forms.Panel m_Panel2_DataGraph;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.m_SplitContainer_ListviewAndDatagraphs = new System.Windows.Forms.SplitContainer();
            this.m_ListView = new System.Windows.Forms.ListView();
            this.m_SplitContainer_Datagraphs = new System.Windows.Forms.SplitContainer();
            this.m_Panel1_DataGraph = new System.Windows.Forms.Panel();
            this.m_Panel2_DataGraph = new System.Windows.Forms.Panel();
            this.m_SplitContainer_ListviewAndDatagraphs.Panel1.SuspendLayout();
            this.m_SplitContainer_ListviewAndDatagraphs.Panel2.SuspendLayout();
            this.m_SplitContainer_ListviewAndDatagraphs.SuspendLayout();
            this.m_SplitContainer_Datagraphs.Panel1.SuspendLayout();
            this.m_SplitContainer_Datagraphs.Panel2.SuspendLayout();
            this.m_SplitContainer_Datagraphs.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_SplitContainer_ListviewAndDatagraphs
            // 
            this.m_SplitContainer_ListviewAndDatagraphs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SplitContainer_ListviewAndDatagraphs.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.m_SplitContainer_ListviewAndDatagraphs.Location = new System.Drawing.Point(0, 0);
            this.m_SplitContainer_ListviewAndDatagraphs.Name = "m_SplitContainer_ListviewAndDatagraphs";
            this.m_SplitContainer_ListviewAndDatagraphs.Panel1.Controls.Add(this.m_ListView);
            this.m_SplitContainer_ListviewAndDatagraphs.Panel1MinSize = 0;
            this.m_SplitContainer_ListviewAndDatagraphs.Panel2.Controls.Add(this.m_SplitContainer_Datagraphs);
            this.m_SplitContainer_ListviewAndDatagraphs.Size = new System.Drawing.Size(636, 348);
            this.m_SplitContainer_ListviewAndDatagraphs.SplitterDistance = 100;
            this.m_SplitContainer_ListviewAndDatagraphs.TabIndex = 0;
            // 
            // m_ListView
            // 
            this.m_ListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_ListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListView.Location = new System.Drawing.Point(0, 0);
            this.m_ListView.MultiSelect = false;
            this.m_ListView.Name = "m_ListView";
            this.m_ListView.Size = new System.Drawing.Size(100, 348);
            this.m_ListView.TabIndex = 0;
            this.m_ListView.UseCompatibleStateImageBehavior = false;
            this.m_ListView.View = System.Windows.Forms.View.List;
            this.m_ListView.SelectedIndexChanged += new System.EventHandler(this.m_listView_SelectedIndexChanged);
            // 
            // m_SplitContainer_Datagraphs
            // 
            this.m_SplitContainer_Datagraphs.BackColor = System.Drawing.SystemColors.Control;
            this.m_SplitContainer_Datagraphs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SplitContainer_Datagraphs.IsSplitterFixed = true;
            this.m_SplitContainer_Datagraphs.Location = new System.Drawing.Point(0, 0);
            this.m_SplitContainer_Datagraphs.Name = "m_SplitContainer_Datagraphs";
            // 
            // m_SplitContainer_Datagraphs.Panel1
            // 
            this.m_SplitContainer_Datagraphs.Panel1.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.m_SplitContainer_Datagraphs.Panel1.Controls.Add(this.m_Panel1_DataGraph);
            // 
            // m_SplitContainer_Datagraphs.Panel2
            // 
            this.m_SplitContainer_Datagraphs.Panel2.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.m_SplitContainer_Datagraphs.Panel2.Controls.Add(this.m_Panel2_DataGraph);
            this.m_SplitContainer_Datagraphs.Size = new System.Drawing.Size(532, 348);
            this.m_SplitContainer_Datagraphs.SplitterDistance = 264;
            this.m_SplitContainer_Datagraphs.TabIndex = 1;
            // 
            // m_Panel1_DataGraph
            // 
            this.m_Panel1_DataGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Panel1_DataGraph.BackColor = System.Drawing.SystemColors.Control;
            this.m_Panel1_DataGraph.Location = new System.Drawing.Point(2, 2);
            this.m_Panel1_DataGraph.Margin = new System.Windows.Forms.Padding(2);
            this.m_Panel1_DataGraph.Name = "m_Panel1_DataGraph";
            this.m_Panel1_DataGraph.Size = new System.Drawing.Size(260, 344);
            this.m_Panel1_DataGraph.TabIndex = 1;
            // 
            // m_Panel2_DataGraph
            // 
            this.m_Panel2_DataGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Panel2_DataGraph.BackColor = System.Drawing.SystemColors.Control;
            this.m_Panel2_DataGraph.Location = new System.Drawing.Point(2, 2);
            this.m_Panel2_DataGraph.Margin = new System.Windows.Forms.Padding(0);
            this.m_Panel2_DataGraph.Name = "m_Panel2_DataGraph";
            this.m_Panel2_DataGraph.Size = new System.Drawing.Size(260, 344);
            this.m_Panel2_DataGraph.TabIndex = 2;
            // 
            // CalculatorsContainer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_SplitContainer_ListviewAndDatagraphs);
            this.Name = "CalculatorsContainer";
            this.Size = new System.Drawing.Size(636, 348);
            this.m_SplitContainer_ListviewAndDatagraphs.Panel1.ResumeLayout(false);
            this.m_SplitContainer_ListviewAndDatagraphs.Panel2.ResumeLayout(false);
            this.m_SplitContainer_ListviewAndDatagraphs.ResumeLayout(false);
            this.m_SplitContainer_Datagraphs.Panel1.ResumeLayout(false);
            this.m_SplitContainer_Datagraphs.Panel2.ResumeLayout(false);
            this.m_SplitContainer_Datagraphs.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
