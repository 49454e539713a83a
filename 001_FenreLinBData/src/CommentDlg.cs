/*
 * A small form that asks the user for a free-text comment. When it is shown with ShowDialog, Next
 * ends it with DialogResult.OK and Cancel ends it with DialogResult.Cancel; Cancel is also the
 * form's CancelButton, so Escape does the same. Callers then read the typed text through Comment.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace FenreLin.BData
{
	public class CommentDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBox_Comment;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button_Next;
        private System.Windows.Forms.Button button_Cancel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
	    		if( components != null )
		    		components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.textBox_Comment = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_Next = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBox_Comment
            // 
            this.textBox_Comment.Location = new System.Drawing.Point(14, 20);
            this.textBox_Comment.Multiline = true;
            this.textBox_Comment.Name = "textBox_Comment";
            this.textBox_Comment.Size = new System.Drawing.Size(416, 81);
            this.textBox_Comment.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(131, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Type your comment below";
            // 
            // button_Next
            // 
            this.button_Next.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_Next.Location = new System.Drawing.Point(351, 119);
            this.button_Next.Name = "button_Next";
            this.button_Next.Size = new System.Drawing.Size(78, 25);
            this.button_Next.TabIndex = 2;
            this.button_Next.Text = "Next";
            this.button_Next.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(271, 119);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(69, 24);
            this.button_Cancel.TabIndex = 3;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // CommentDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(443, 153);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Next);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_Comment);
            this.Name = "CommentDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CommentDlg";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Reads the text box on every call rather than keeping a copy, so it returns exactly what
        /// is in the box at that moment, including line breaks from the multiline box.
        /// </summary>
        public string Comment
        {
            get
            {
                return textBox_Comment.Text;
            }
        }

        //------------------------------------------------------------------------
        public CommentDlg()
        {
            InitializeComponent();
        }
        //------------------------------------------------------------------------
        private void button_Next_Click(object sender, EventArgs e)
        {
            this.Close();
        }
	}
}
