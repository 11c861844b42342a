/*
 * Asks for a new folder name and keeps OK disabled while the box is empty. Typed path-reserved
 * characters are swallowed by the KeyPress handler. The caller reads NewFolderName after OK.
 */
namespace Mirilix.Framework.DMS.DMSDialogs {
	using System;
	using System.Windows.Forms;
	using Mirilix.Framework.Dialogs;
	using System.ComponentModel;
	
	public class DialogSharePointCreateFolder : Dialog {
		private IContainer components;
		private GroupBox groupBoxCreateFolder;
		private TextBox textBoxNewFolder;

		public DialogSharePointCreateFolder() {
			this.InitializeComponent();
			// Run once at construction so OK starts disabled while the box is empty.
			this.textBoxNewFolder_TextChanged(this, EventArgs.Empty);
		}

		public string NewFolderName {
			get {
				return this.textBoxNewFolder.Text;
			}
		}

		private void textBoxNewFolder_TextChanged(Object sender, EventArgs e) {
			if(String.IsNullOrEmpty(this.textBoxNewFolder.Text)) {
				this.buttonOK.Enabled = false;
			} else {
				this.buttonOK.Enabled = true;
			}
		}

		private void textBoxNewFolder_KeyPress(Object sender, KeyPressEventArgs e) {
			// Setting Handled to true drops the keystroke, so these characters never reach the
			// text box when typed.
			switch (e.KeyChar) {     
				case '<':     
				case '>':     
				case '"':     
				case '/':     
				case '\\':     
				case '|':     
				case '?':     
				case '*':     
				case ':':     
					e.Handled = true;     
					break;     
				default:     
					e.Handled = false;     
					break;     
			}     
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSharePointCreateFolder));
			this.groupBoxCreateFolder = new System.Windows.Forms.GroupBox();
			this.textBoxNewFolder = new System.Windows.Forms.TextBox();
			this.groupBoxCreateFolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			// 
			// groupBoxCreateFolder
			// 
			resources.ApplyResources(this.groupBoxCreateFolder, "groupBoxCreateFolder");
			this.groupBoxCreateFolder.Controls.Add(this.textBoxNewFolder);
			this.groupBoxCreateFolder.Name = "groupBoxCreateFolder";
			this.groupBoxCreateFolder.TabStop = false;
			// 
			// textBoxNewFolder
			// 
			resources.ApplyResources(this.textBoxNewFolder, "textBoxNewFolder");
			this.textBoxNewFolder.Name = "textBoxNewFolder";
			this.textBoxNewFolder.TextChanged += new System.EventHandler(this.textBoxNewFolder_TextChanged);
			this.textBoxNewFolder.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxNewFolder_KeyPress);
			// 
			// dialogSharePointCreateFolder
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxCreateFolder);
			this.Name = "DialogSharePointCreateFolder";

			this.Controls.SetChildIndex(this.groupBoxCreateFolder, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxCreateFolder.ResumeLayout(false);
			this.groupBoxCreateFolder.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
