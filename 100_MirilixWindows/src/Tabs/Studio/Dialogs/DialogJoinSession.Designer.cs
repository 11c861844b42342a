using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
	/// <summary>
	/// Dialog to join a session
	/// </summary>
	public partial class DialogJoinSession : Mirilix.Framework.Dialogs.Dialog
	{
		/// <summary>
		/// The container needed for dispose()
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Label for instructions
		/// </summary>
		private System.Windows.Forms.Label labelSessionID;
		
		/// <summary>
		/// Holds result sessionID
		/// </summary>
		private System.Windows.Forms.TextBox textBoxSessionID;

        /// <summary>
        /// Disposes this instance
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogJoinSession));
            this.labelSessionID = new System.Windows.Forms.Label();
            this.textBoxSessionID = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelSessionID
            // 
            resources.ApplyResources(this.labelSessionID, "labelSessionID");
            this.labelSessionID.Name = "labelSessionID";
            // 
            // textBoxSessionID
            // 
            resources.ApplyResources(this.textBoxSessionID, "textBoxSessionID");
            this.textBoxSessionID.Name = "textBoxSessionID";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelSessionID);
            this.Controls.Add(this.textBoxSessionID);
            this.Name = "DialogJoinSession";
            this.Controls.SetChildIndex(this.textBoxSessionID, 0);
            this.Controls.SetChildIndex(this.labelSessionID, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
