/*
 * User control with a fill panel between an up-button strip docked at the top and a down-button
 * strip docked at the bottom. It does no scrolling itself: button clicks and the fill panel's
 * paint, resize and mouse events are forwarded through public events. Each event is raised only
 * when a handler is attached and carries the original sender, so handlers receive the inner button
 * or panel rather than this control. Owners can also reach the panel and both buttons directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FenreLin.BData
{
	/// <summary>
	/// Summary description for ScrollingContainer.
	/// </summary>
	public class ScrollingContainer : UserControl
	{
		/// <summary>
		/// These events stay null until subscribed, and each handler below tests for null before
		/// raising.
		/// </summary>
		public event EventHandler OnButtonUp;
		public event EventHandler OnButtonDown;
		public event PaintEventHandler OnPanelPaint;
		public event EventHandler OnPanelResize;
		public event MouseEventHandler OnPanelMouseDown;
		public event MouseEventHandler OnPanelMouseMove;
		public event MouseEventHandler OnPanelMouseUp;
		public event EventHandler OnPanelMouseLeave;


		private System.Windows.Forms.Panel panelUp;
		private System.Windows.Forms.Panel panelDown;
		private System.Windows.Forms.Panel panelContainer;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.ImageList imageList;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public Panel PanelContainer
		{
			get{return panelContainer;}
		}
		/// <summary>
		/// Resizing a strip changes how much height the docked fill panel gets.
		/// </summary>
		public int ButtonUpHeight
		{
			get{return panelUp.Height;}
			set{panelUp.Height = value;}
		}
		public int ButtonDownHeight
		{
			get{return panelDown.Height;}
			set{panelDown.Height = value;}
		}

		public Button ButtonUp
		{
			get{return buttonUp;}
		}
		public Button ButtonDown
		{
			get{return buttonDown;}
		}
			
		public ScrollingContainer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components owns the image list, so disposing it also frees the button images.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScrollingContainer));
			this.panelUp = new System.Windows.Forms.Panel();
			this.buttonUp = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panelDown = new System.Windows.Forms.Panel();
			this.buttonDown = new System.Windows.Forms.Button();
			this.panelContainer = new System.Windows.Forms.Panel();
			this.panelUp.SuspendLayout();
			this.panelDown.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelUp
			// 
			this.panelUp.BackColor = System.Drawing.SystemColors.Info;
			this.panelUp.Controls.Add(this.buttonUp);
			this.panelUp.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelUp.Location = new System.Drawing.Point(0, 0);
			this.panelUp.Name = "panelUp";
			this.panelUp.Size = new System.Drawing.Size(150, 25);
			this.panelUp.TabIndex = 0;
			// 
			// buttonUp
			// 
			this.buttonUp.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonUp.FlatAppearance.BorderSize = 0;
			this.buttonUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonUp.ImageIndex = 0;
			this.buttonUp.ImageList = this.imageList;
			this.buttonUp.Location = new System.Drawing.Point(68, 6);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Size = new System.Drawing.Size(14, 13);
			this.buttonUp.TabIndex = 0;
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "up.GIF");
			this.imageList.Images.SetKeyName(1, "Down.GIF");
			// 
			// panelDown
			// 
			this.panelDown.BackColor = System.Drawing.SystemColors.Info;
			this.panelDown.Controls.Add(this.buttonDown);
			this.panelDown.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelDown.Location = new System.Drawing.Point(0, 226);
			this.panelDown.Name = "panelDown";
			this.panelDown.Size = new System.Drawing.Size(150, 25);
			this.panelDown.TabIndex = 1;
			// 
			// buttonDown
			// 
			this.buttonDown.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonDown.FlatAppearance.BorderSize = 0;
			this.buttonDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDown.ImageIndex = 1;
			this.buttonDown.ImageList = this.imageList;
			this.buttonDown.Location = new System.Drawing.Point(68, 6);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Size = new System.Drawing.Size(14, 13);
			this.buttonDown.TabIndex = 0;
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// panelContainer
			// 
			this.panelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContainer.Location = new System.Drawing.Point(0, 25);
			this.panelContainer.Name = "panelContainer";
			this.panelContainer.Size = new System.Drawing.Size(150, 201);
			this.panelContainer.TabIndex = 2;
			this.panelContainer.MouseLeave += new System.EventHandler(this.panelContainer_MouseLeave);
			this.panelContainer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelContainer_MouseDown);
			this.panelContainer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelContainer_MouseMove);
			this.panelContainer.Resize += new System.EventHandler(this.panelContainer_Resize);
			this.panelContainer.Paint += new System.Windows.Forms.PaintEventHandler(this.panelContainer_Paint);
			this.panelContainer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelContainer_MouseUp);
			// 
			// ScrollingContainer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.panelContainer,
            this.panelDown,
            this.panelUp});
			this.Name = "ScrollingContainer";
			this.Size = new System.Drawing.Size(150, 251);
			this.panelUp.ResumeLayout(false);
			this.panelDown.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonDown_Click(object sender, System.EventArgs e)
		{
			if(OnButtonDown != null)
				OnButtonDown(sender, e);
		}

		private void buttonUp_Click(object sender, System.EventArgs e)
		{
			if(OnButtonUp != null)
				OnButtonUp(sender, e);
		}

		private void panelContainer_Resize(object sender, System.EventArgs e)
		{
			if(OnPanelResize != null)
				OnPanelResize(sender, e);
		}

		private void panelContainer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(OnPanelMouseDown != null)
				OnPanelMouseDown(sender, e);
		}

		private void panelContainer_MouseLeave(object sender, System.EventArgs e)
		{
			if(OnPanelMouseLeave != null)
				OnPanelMouseLeave(sender, e);
		}

		private void panelContainer_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(OnPanelMouseMove != null)
				OnPanelMouseMove(sender, e);
		}

		private void panelContainer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(OnPanelMouseUp != null)
				OnPanelMouseUp(sender, e);
		}

		private void panelContainer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Handlers draw with e.Graphics, whose coordinates are relative to the fill panel, not
			// to this control.
			if(OnPanelPaint != null)
				OnPanelPaint(sender, e);
		}

	}
}
