namespace Mirilix.Preview.View.Dialogs
{
	partial class DisplayErrorMessageDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose (bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent ()
		{
			this.textBoxMessage = new System.Windows.Forms.TextBox ();
			this.buttonOK = new System.Windows.Forms.Button ();
			this.vectorIconError = new VectorIcon ();
			this.SuspendLayout ();
			// 
			// textBoxMessage
			// 
			this.textBoxMessage.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxMessage.BackColor = System.Drawing.Color.FromArgb (30, 32, 34);
			this.textBoxMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxMessage.ForeColor = System.Drawing.SystemColors.InactiveBorder;
			this.textBoxMessage.Location = new System.Drawing.Point (115, 15);
			this.textBoxMessage.Margin = new System.Windows.Forms.Padding (2);
			this.textBoxMessage.Multiline = true;
			this.textBoxMessage.Name = "textBoxMessage";
			this.textBoxMessage.ReadOnly = true;
			this.textBoxMessage.Size = new System.Drawing.Size (671, 199);
			this.textBoxMessage.TabIndex = 14;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.BackColor = System.Drawing.Color.FromArgb (30, 32, 34);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.ForeColor = System.Drawing.Color.White;
			this.buttonOK.Location = new System.Drawing.Point (706, 218);
			this.buttonOK.Margin = new System.Windows.Forms.Padding (2);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size (76, 32);
			this.buttonOK.TabIndex = 12;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new System.EventHandler (this.buttonOK_Click);
			// 
			// vectorIconError
			// 
			this.vectorIconError.Location = new System.Drawing.Point (10, 10);
			this.vectorIconError.Name = "vectorIconError";
			this.vectorIconError.Size = new System.Drawing.Size (100, 100);
			this.vectorIconError.TabIndex = 15;
			// 
			// DisplayErrorMessageDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (144F, 144F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb (30, 32, 34);
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add (this.vectorIconError);
			this.Controls.Add (this.textBoxMessage);
			this.Controls.Add (this.buttonOK);
			this.Margin = new System.Windows.Forms.Padding (2);
			this.Name = "DisplayErrorMessageDialog";
			this.Size = new System.Drawing.Size (800, 260);
			this.ResumeLayout (false);
			this.PerformLayout ();
		}

		#endregion

		private System.Windows.Forms.TextBox textBoxMessage;
		private System.Windows.Forms.Button buttonOK;
		private VectorIcon vectorIconError;
	}
}
