/*
 * Message dialog with an extra checkbox; ShowAgain returns the inverse of that checkbox, so a
 * checked box yields false.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Redline.Properties;
using Mirilix.Redline.Dialogs;

namespace Mirilix.Redline.Dialogs
{
	public class DialogMessageShowAgain2 : DialogMessage
	{
		#region DECLARATIONS
		private IContainer components;
		private CheckBox checkBoxShowAgain;
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogMessageShowAgain2));
			this.checkBoxShowAgain = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// textBoxStatement
			// 
			resources.ApplyResources(this.textBoxStatement, "textBoxStatement");
			this.textBoxStatement.TabStop = false;
			resources.ApplyResources(this.buttonOK, "buttonOK");
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// checkBoxShowAgain
			// 
			resources.ApplyResources(this.checkBoxShowAgain, "checkBoxShowAgain");
			this.checkBoxShowAgain.Name = "checkBoxShowAgain";
			this.checkBoxShowAgain.UseVisualStyleBackColor = true;
			// 
			// DialogMessageShowAgain2
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.checkBoxShowAgain);
			this.EnableCancel = true;
			this.Name = "DialogMessageShowAgain2";
			this.Load += new System.EventHandler(this.DialogMessageFontSelection_Load);
			this.Controls.SetChildIndex(this.checkBoxShowAgain, 0);
			this.Controls.SetChildIndex(this.textBoxStatement, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region CONSTRUCTORS
		public DialogMessageShowAgain2()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Every constructor builds the layout with InitializeComponent after the base constructor
		/// has run.
		/// </summary>
		public DialogMessageShowAgain2(Redline pRedline, DialogMessageEnum pDiaglogMsgType)
			: base(pRedline, pDiaglogMsgType)
		{
			InitializeComponent();
		}
		/// <summary>
		/// Height is captured before Statement is assigned and restored if that assignment shrank
		/// the dialog, so the designer height acts as a minimum.
		/// </summary>
		public DialogMessageShowAgain2(Redline pRedline, DialogMessageEnum pDiaglogMsgType, string pTitle, string pStatement)
			: base(pRedline, pDiaglogMsgType, pStatement)
		{
			InitializeComponent();
			Text = pTitle;
            int startHeight = Height;
			Statement = pStatement;
			if (Height < startHeight)
				Height = startHeight;
		}
		#endregion

		#region PROPERTIES
		public bool ShowAgain
		{
			get { return !checkBoxShowAgain.Checked; }
		}
		#endregion

		#region FUNCTIONS
		protected override bool CenterOkButtonWithNoCancel { get { return false; } }
		#endregion

		#region EVENT METHODS
		private void DialogMessageFontSelection_Load(object sender, System.EventArgs e)
		{
		}
		#endregion
	}
}
