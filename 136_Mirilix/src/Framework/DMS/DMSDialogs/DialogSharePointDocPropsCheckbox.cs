namespace Mirilix.Framework.DMS.DMSDialogs {
	using System.Windows.Forms;
	using System.ComponentModel;

	using Mirilix.Framework.Dialogs;

	/// <summary>
	/// Generic dialog for asking the user for a single boolean 
	/// value.
	/// </summary>
	public class DialogSharePointDocPropsCheckbox : Dialog {
		private IContainer components;
		private CheckBox checkBoxBoolean;

		public DialogSharePointDocPropsCheckbox() {
			this.InitializeComponent();
		}

		/// <summary>
		/// pCaption becomes the window title and pText the checkbox label.
		/// </summary>
		public DialogSharePointDocPropsCheckbox(string pCaption, string pText) {
			this.InitializeComponent();
			this.Text = pCaption;
			this.checkBoxBoolean.Text = pText;
		}

		/// <summary>
		/// Set it before showing to give the initial state, and read it after closing.
		/// </summary>
		public bool BooleanValue {
			get {
				return this.checkBoxBoolean.Checked;
			}
			set {
				this.checkBoxBoolean.Checked = value;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSharePointDocPropsCheckbox));
			this.checkBoxBoolean = new System.Windows.Forms.CheckBox();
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
			// checkBoxBoolean
			// 
			resources.ApplyResources(this.checkBoxBoolean, "checkBoxBoolean");
			this.checkBoxBoolean.Name = "checkBoxBoolean";
			this.checkBoxBoolean.UseVisualStyleBackColor = true;
			// 
			// dialogSharepointDocPropsCheckbox
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.checkBoxBoolean);
			this.Name = "DialogSharePointDocPropsCheckbox";

			this.Controls.SetChildIndex(this.checkBoxBoolean, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
