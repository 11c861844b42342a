/*
 * Shows the document path read-only and collects check-in comments before the document closes. The
 * choice comes back as the DialogResult: Retry from the update-server button, Ignore from the
 * release-checkout button, or the inherited OK and Cancel. The caller reads CheckInComments after
 * the dialog closes.
 */
namespace Mirilix.Framework.DMS.DMSDialogs {
	using System.Windows.Forms;
	using System.ComponentModel;

	using Mirilix.Framework.Dialogs;

	/// <summary>
	/// Dialog used to collect check-in comments and to determine how the 
	/// document should be check-out state should be updated on the server.
	/// </summary>
	public class DialogSharePointCloseDoc : Dialog {

		private IContainer components;

		private TextBox textBoxCheckinComments;
		private GroupBox groupBoxCheckin;
		private Button buttonUpdateServer;
		private Label labelDocPath;
		private TextBox textBoxDocumentPath;
		private Button buttonReleaseCheckout;

		public DialogSharePointCloseDoc() {
			this.InitializeComponent();
		}

        /// <summary>
        /// The path is for display only, because the text box is read-only.
        /// </summary>
        public DialogSharePointCloseDoc(string pDocumentPath) {
            this.InitializeComponent();

            this.textBoxDocumentPath.Text = pDocumentPath;
        }

		public string CheckInComments {
			get { return this.textBoxCheckinComments.Text; }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSharePointCloseDoc));
			this.textBoxCheckinComments = new System.Windows.Forms.TextBox();
			this.groupBoxCheckin = new System.Windows.Forms.GroupBox();
			this.buttonUpdateServer = new System.Windows.Forms.Button();
			this.buttonReleaseCheckout = new System.Windows.Forms.Button();
			this.labelDocPath = new System.Windows.Forms.Label();
			this.textBoxDocumentPath = new System.Windows.Forms.TextBox();
			this.groupBoxCheckin.SuspendLayout();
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
			// textBoxCheckinComments
			// 
			resources.ApplyResources(this.textBoxCheckinComments, "textBoxCheckinComments");
			this.textBoxCheckinComments.Name = "textBoxCheckinComments";
			// 
			// groupBoxCheckin
			// 
			resources.ApplyResources(this.groupBoxCheckin, "groupBoxCheckin");
			this.groupBoxCheckin.Controls.Add(this.textBoxCheckinComments);
			this.groupBoxCheckin.Name = "groupBoxCheckin";
			this.groupBoxCheckin.TabStop = false;
			// 
			// buttonUpdateServer
			// 
			resources.ApplyResources(this.buttonUpdateServer, "buttonUpdateServer");
			this.buttonUpdateServer.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.buttonUpdateServer.Name = "buttonUpdateServer";
			this.buttonUpdateServer.UseVisualStyleBackColor = true;
			// 
			// buttonReleaseCheckout
			// 
			resources.ApplyResources(this.buttonReleaseCheckout, "buttonReleaseCheckout");
			this.buttonReleaseCheckout.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.buttonReleaseCheckout.Name = "buttonReleaseCheckout";
			this.buttonReleaseCheckout.UseVisualStyleBackColor = true;
			// 
			// labelDocPath
			// 
			resources.ApplyResources(this.labelDocPath, "labelDocPath");
			this.labelDocPath.Name = "labelDocPath";
			// 
			// textBoxDocumentPath
			// 
			resources.ApplyResources(this.textBoxDocumentPath, "textBoxDocumentPath");
			this.textBoxDocumentPath.Name = "textBoxDocumentPath";
			this.textBoxDocumentPath.ReadOnly = true;
			// 
			// dialogSharepointCloseDoc
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.textBoxDocumentPath);
			this.Controls.Add(this.labelDocPath);
			this.Controls.Add(this.groupBoxCheckin);
			this.Controls.Add(this.buttonReleaseCheckout);
			this.Controls.Add(this.buttonUpdateServer);
			this.Name = "DialogSharePointCloseDoc";
			
			this.Controls.SetChildIndex(this.buttonUpdateServer, 0);
			this.Controls.SetChildIndex(this.buttonReleaseCheckout, 0);
			this.Controls.SetChildIndex(this.groupBoxCheckin, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.labelDocPath, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.textBoxDocumentPath, 0);
			this.groupBoxCheckin.ResumeLayout(false);
			this.groupBoxCheckin.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
