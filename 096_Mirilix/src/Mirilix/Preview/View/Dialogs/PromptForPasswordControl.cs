using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using System.IO;
using System.Drawing.Drawing2D;
using Mirilix.Core.Utilities;

namespace Mirilix.Preview.View.Dialogs
{
	public class PromptForPasswordControl : UserControl
	{
		private PreviewDocumentContext _previewDocumentContext;
		private bool _badPassword;

		public PromptForPasswordControl()
		{
			InitializeComponent();
			vectorIconWarning.SetPaintCallback(PaintWarning);
			vectorIconWarning.AddPath(new GraphicsPath(new PointF[]
			{
				new PointF(50f, 17.71f), new PointF(50.14f, 17.71f),
				new PointF(50.39f, 17.86f), new PointF(50.63f, 18.28f),
				new PointF(87.63f, 82.71f), new PointF(87.87f, 83.14f),
				new PointF(87.88f, 83.43f), new PointF(87.8f, 83.550f),
				new PointF(87.720f, 83.66999f), new PointF(87.48f, 83.81999f),
				new PointF(86.99001f, 83.81999f), new PointF(13f, 83.81999f),
				new PointF(12.510f, 83.81999f), new PointF(12.26f, 83.66999f),
				new PointF(12.19f, 83.55f), new PointF(12.120f, 83.43f),
				new PointF(12.12f, 83.13999f), new PointF(12.36f, 82.71f),
				new PointF(49.360f, 18.28f), new PointF(49.6f, 17.86f),
				new PointF(49.85f, 17.71f), new PointF(49.99f, 17.71f),
				new PointF(49.990f, 16.71f), new PointF(49.333730f, 16.771820f),
				new PointF(48.762950f, 17.185540f), new PointF(48.50f, 17.79f),
				new PointF(11.5f, 82.21f), new PointF(10.68f, 83.65f),
				new PointF(11.360f, 84.82f), new PointF(13.01f, 84.82f),
				new PointF(87.0f, 84.82f), new PointF(88.65f, 84.82f),
				new PointF(89.330f, 83.65f), new PointF(88.51f, 82.21f),
				new PointF(51.51f, 17.79f), new PointF(51.243680f, 17.179630f),
				new PointF(50.663690f, 16.76480f), new PointF(50.0f, 16.71f),
				new PointF(49.990f, 16.71f)
			},
			new byte[]
			{
				0x00, 0x03, 0x03, 0x03, 0x01, 0x03, 0x03, 0x03,
				0x03, 0x03, 0x03, 0x01, 0x03, 0x03, 0x03, 0x03,
				0x03, 0x03, 0x01, 0x03, 0x03, 0x03, 0x00, 0x03,
				0x03, 0x03, 0x01, 0x03, 0x03, 0x03, 0x01, 0x03,
				0x03, 0x03, 0x01, 0x03, 0x03, 0x03, // Closing point
				(byte)(PathPointType.Line | PathPointType.CloseSubpath)
			}));

			vectorIconWarning.AddPath(new GraphicsPath(new PointF[]
			{
				new PointF(50f, 75.5f), new PointF(48.81736f, 75.54568f), new PointF(47.66543f, 75.1173f), new PointF(46.8f, 74.31f), new PointF(45.14561f, 72.62874f),
				new PointF(45.14561f, 69.93126f), new PointF(46.8f, 68.25f), new PointF(47.65321f, 67.41692f), new PointF(48.80802f, 66.96583f),
				new PointF(50f, 67f), new PointF(51.18911f, 66.95116f), new PointF(52.34843f, 67.37961f), new PointF(53.22f, 68.19f),
				new PointF(54.87145f, 69.88024f), new PointF(54.87145f, 72.57977f), new PointF(53.22f, 74.27f), new PointF(52.35488f, 75.09496f),
				new PointF(51.1948f, 75.53809f), new PointF(50f, 75.5f), new PointF(50f, 68f), new PointF(49.07586f, 67.9515f),
				new PointF(48.17225f, 68.28403f), new PointF(47.5f, 68.92f), new PointF(46.87449f, 69.52682f), new PointF(46.5333f, 70.36891f),
				new PointF(46.56f, 71.24f), new PointF(46.52327f, 72.10992f), new PointF(46.86629f, 72.95289f), new PointF(47.5f, 73.55f),
				new PointF(48.95035f, 74.75088f), new PointF(51.04965f, 74.75088f), new PointF(52.5f, 73.55f), new PointF(53.75489f, 72.25787f),
				new PointF(53.75489f, 70.20212f), new PointF(52.5f, 68.91f), new PointF(51.82184f, 68.28463f), new PointF(50.92148f, 67.9569f),
				new PointF(50f, 68f), new PointF(50f, 68f), new PointF(53.42f, 64.14f), new PointF(46.57f, 64.14f), new PointF(45.7f, 38.5f),
				new PointF(54.27f, 38.5f), new PointF(53.42f, 64.14f), new PointF(47.55f, 63.14f), new PointF(52.45f, 63.14f), new PointF(53.25f, 39.46f),
				new PointF(46.75f, 39.46f), new PointF(47.55f, 63.14f)
			},
			new byte[]
			{
				0x00, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03,
				0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03,
				0x03, 0x03, // First figure
				(byte)(PathPointType.Bezier | PathPointType.CloseSubpath),
				0x00, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03,
				0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03, 0x03,
				0x03, 0x03, 0x03, // Second figure
				(byte)(PathPointType.Line | PathPointType.CloseSubpath),
				0x00, 0x01, 0x01, 0x01, // Third figure
				(byte)(PathPointType.Line | PathPointType.CloseSubpath),
				0x00, 0x01, 0x01, 0x01, // Fourth figure
				(byte)(PathPointType.Line | PathPointType.CloseSubpath),
			}));

			_badPassword = false;
		}

		public void Colorize(PreviewTheme previewTheme)
		{
			buttonOK.BackColor = previewTheme.ControlBackColor;
			buttonOK.ForeColor = previewTheme.FontColor;

			textBoxPassword.BackColor = previewTheme.ControlBackColor;
			textBoxPassword.ForeColor = previewTheme.FontColor;

			textBoxPrompt.BackColor = previewTheme.ControlBackColor;
			textBoxPrompt.ForeColor = previewTheme.FontColor;

			labelPassword.BackColor = previewTheme.ControlBackColor;
			labelPassword.ForeColor = previewTheme.FontColor;

			BackColor = previewTheme.ControlBackColor;
			ForeColor = previewTheme.FontColor;
		}

		public void ShowPromptForPassword(PreviewDocumentContext previewDocumentContext)
		{
			_previewDocumentContext = previewDocumentContext;
			var name = Path.GetFileName(previewDocumentContext.FileName);
			var trans = Mirilix.Core.Localization.CoreLoc.Translated.StrIProtectedPrompt;
			textBoxPrompt.Text = name + " " + trans;
			Visible = true;
			textBoxPassword.Text = string.Empty;
		}

		internal void HidePromptForPassword()
		{
			textBoxPassword.Text = string.Empty;
			_badPassword = false;
			_previewDocumentContext = null;
			Visible = false;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			ActionOK();
		}

		private void textBoxPassword_KeyDown(object sender, KeyEventArgs e)
		{
			Keys keyData = e.KeyCode;
			switch (keyData)
			{
				case Keys.Return:
					ActionOK();
					break;

				default:
					break;
			}
		}
#if !NET5_0_OR_GREATER
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (_badPassword)
			{
				var rect = textBoxPassword.Bounds;
				rect.Inflate(1, 1);
				using (Pen badPasswordPen = new Pen(Color.Red, 2))
				{
					using (var roundedPath = GDIUtils.CreateRoundedRect(rect, 3))
						e.Graphics.DrawPath(badPasswordPen, roundedPath);
				}
			}
		}
#endif
		private void ActionOK()
		{
			_previewDocumentContext?.OpenDocument(textBoxPassword.Text);

			//We've checked the password -- The flag will be false if OK
			if (_previewDocumentContext?.PasswordRequired ?? false)
			{
				textBoxPassword.SelectAll();
				_badPassword = true;
				Invalidate();
			}
			else
			{
				_badPassword = false;
				Visible = false;
			}
		}

		private void PaintWarning(Graphics graphics, Rectangle bounds)
		{
			using (Pen warning = new Pen(Color.FromArgb(255, 204, 174, 47), 2f))
				vectorIconWarning.DrawPaths(graphics, new Rectangle(0, 0, 100, 100), bounds, warning);
		}

#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxPrompt = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.vectorIconWarning = new Mirilix.Preview.View.Dialogs.VectorIcon();
			this.SuspendLayout();
			// 
			// textBoxPrompt
			// 
			this.textBoxPrompt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.textBoxPrompt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(32)))), ((int)(((byte)(34)))));
			this.textBoxPrompt.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxPrompt.ForeColor = System.Drawing.Color.White;
			this.textBoxPrompt.Location = new System.Drawing.Point(124, 26);
			this.textBoxPrompt.Margin = new System.Windows.Forms.Padding(2);
			this.textBoxPrompt.Multiline = true;
			this.textBoxPrompt.Name = "textBoxPrompt";
			this.textBoxPrompt.ReadOnly = true;
			this.textBoxPrompt.Size = new System.Drawing.Size(464, 72);
			this.textBoxPrompt.TabIndex = 11;
			this.textBoxPrompt.Text = "is protected. Please enter password.";
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(32)))), ((int)(((byte)(34)))));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.ForeColor = System.Drawing.Color.White;
			this.buttonOK.Location = new System.Drawing.Point(491, 199);
			this.buttonOK.Margin = new System.Windows.Forms.Padding(2);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(76, 32);
			this.buttonOK.TabIndex = 7;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = false;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.textBoxPassword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(32)))), ((int)(((byte)(34)))));
			this.textBoxPassword.ForeColor = System.Drawing.Color.White;
			this.textBoxPassword.Location = new System.Drawing.Point(219, 111);
			this.textBoxPassword.Margin = new System.Windows.Forms.Padding(2);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(350, 26);
			this.textBoxPassword.TabIndex = 6;
			this.textBoxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPassword_KeyDown);
			// 
			// labelPassword
			// 
			this.labelPassword.AutoSize = true;
			this.labelPassword.ForeColor = System.Drawing.Color.White;
			this.labelPassword.Location = new System.Drawing.Point(120, 113);
			this.labelPassword.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(82, 20);
			this.labelPassword.TabIndex = 9;
			this.labelPassword.Text = "Password:";
			// 
			// vectorIconWarning
			// 
			this.vectorIconWarning.Location = new System.Drawing.Point(10, 10);
			this.vectorIconWarning.Name = "vectorIconWarning";
			this.vectorIconWarning.Size = new System.Drawing.Size(100, 100);
			this.vectorIconWarning.TabIndex = 12;
			// 
			// PromptForPasswordControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(32)))), ((int)(((byte)(34)))));
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.vectorIconWarning);
			this.Controls.Add(this.textBoxPrompt);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxPassword);
			this.Controls.Add(this.labelPassword);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "PromptForPasswordControl";
			this.Size = new System.Drawing.Size(600, 240);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private IContainer components;
		private TextBox textBoxPrompt;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.Label labelPassword;
		private VectorIcon vectorIconWarning;
	}
}
