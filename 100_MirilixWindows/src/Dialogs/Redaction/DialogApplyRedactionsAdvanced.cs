using Mirilix.Core.Localization.Properties;
using Mirilix.Framework.Dialogs;
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.Redaction
{
	using Redline = Mirilix.Framework.Redline;


	/// <summary>
	/// Provides results (and UI to obtain those results) to control the behaviors of the "Apply" command from the context menu
	/// when selecting one or more Redact Annotations.
	/// <para>An instance of this class can be passed within the batch dialog parameters to control the redaction filtering behavior.</para>
	/// </summary>
	public class DialogApplyRedactionsAdvanced : Dialog
	{
		/// <summary>
		/// Gets the value representing whether or not the Text filter is applied in Apply Redactions.
		/// </summary>
		public bool RedactText { get { return this.checkBoxText.Checked; } set { this.checkBoxText.Checked = value; } }

		/// <summary>
		/// Gets the value representing whether or not the Image filter is applied in Apply Redactions.
		/// </summary>
		public bool RedactImage { get { return this.checkBoxImage.Checked; } set { this.checkBoxImage.Checked = value; } }

		/// <summary>
		/// Gets the value representing whether or not the Vector filter is applied in Apply Redactions.
		/// </summary>
		public bool RedactVector { get { return this.checkBoxVector.Checked; } set { this.checkBoxVector.Checked = value; } }

		/// <summary>
		/// Constructor.
		/// </summary>
		public DialogApplyRedactionsAdvanced():base()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// <para>When "OK" is pressed, this method will make sure that at least one of the checkboxes for the filters is checked.</para>
		/// <para>If none of the checkboxes are checked, then the form will be prevented from closing.</para>
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			//If no redaction filter is selected, prevent the form from closing and show the App Alert
			if (!(this.RedactText || this.RedactImage || this.RedactVector))
			{
				// Click handlers run after a button passes its DialogResult to the form, so
				// resetting the result to None here is what keeps the form open.
				this.DialogResult = DialogResult.None;
				// The message appears while the dialog is still open, so the user can tick a
				// filter and press OK again.
				Redline.Core.DoErrorMessage(Resources.ErrStrNoRedactionFilter);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// All three filters start checked, so a caller that sets none of the Redact properties
		/// gets text, images and vector graphics removed.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogApplyRedactionsAdvanced));
			this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
			this.labelWarning = new System.Windows.Forms.Label();
			this.groupBoxRedactionFilters = new System.Windows.Forms.GroupBox();
			this.checkBoxVector = new System.Windows.Forms.CheckBox();
			this.checkBoxImage = new System.Windows.Forms.CheckBox();
			this.checkBoxText = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
			this.groupBoxRedactionFilters.SuspendLayout();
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
			// pictureBoxWarning
			// 
			this.pictureBoxWarning.Image = Mirilix.Properties.Resources.warning;
			resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.TabStop = false;
			// 
			// labelWarning
			// 
			resources.ApplyResources(this.labelWarning, "labelWarning");
			this.labelWarning.Name = "labelWarning";
			// 
			// groupBoxRedactionFilters
			// 
			this.groupBoxRedactionFilters.Controls.Add(this.checkBoxVector);
			this.groupBoxRedactionFilters.Controls.Add(this.checkBoxImage);
			this.groupBoxRedactionFilters.Controls.Add(this.checkBoxText);
			resources.ApplyResources(this.groupBoxRedactionFilters, "groupBoxRedactionFilters");
			this.groupBoxRedactionFilters.Name = "groupBoxRedactionFilters";
			this.groupBoxRedactionFilters.TabStop = false;
			// 
			// checkBoxVector
			// 
			resources.ApplyResources(this.checkBoxVector, "checkBoxVector");
			this.checkBoxVector.Checked = true;
			this.checkBoxVector.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxVector.Name = "checkBoxVector";
			this.checkBoxVector.UseVisualStyleBackColor = true;
			// 
			// checkBoxImage
			// 
			resources.ApplyResources(this.checkBoxImage, "checkBoxImage");
			this.checkBoxImage.Checked = true;
			this.checkBoxImage.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxImage.Name = "checkBoxImage";
			this.checkBoxImage.UseVisualStyleBackColor = true;
			// 
			// checkBoxText
			// 
			resources.ApplyResources(this.checkBoxText, "checkBoxText");
			this.checkBoxText.Checked = true;
			this.checkBoxText.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxText.Name = "checkBoxText";
			this.checkBoxText.UseVisualStyleBackColor = true;
			// 
			// DialogApplyRedactionsAdvanced
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxRedactionFilters);
			this.Controls.Add(this.labelWarning);
			this.Controls.Add(this.pictureBoxWarning);
			this.Name = "DialogApplyRedactionsAdvanced";
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.pictureBoxWarning, 0);
			this.Controls.SetChildIndex(this.labelWarning, 0);
			this.Controls.SetChildIndex(this.groupBoxRedactionFilters, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
			this.groupBoxRedactionFilters.ResumeLayout(false);
			this.groupBoxRedactionFilters.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.PictureBox pictureBoxWarning;
		private System.Windows.Forms.Label labelWarning;
		private System.Windows.Forms.GroupBox groupBoxRedactionFilters;
		private System.Windows.Forms.CheckBox checkBoxImage;
		private System.Windows.Forms.CheckBox checkBoxText;
		private System.Windows.Forms.CheckBox checkBoxVector;
	}
}
