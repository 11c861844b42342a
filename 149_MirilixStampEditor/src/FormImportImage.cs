/*
 * Lets the user pick an image file, typed or browsed, and choose one of three import modes through
 * radio buttons, then exposes both through the ImageFile and ImportMode properties. The OK button
 * carries DialogResult.OK, so the form closes on OK unless the click handler resets the result to
 * None. That happens when the typed path does not exist, which keeps the dialog open for
 * correction. The mode starts as PlaceImage and is read from the radio buttons on each OK click.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.StampEditor;


#endregion

namespace Mirilix.StampEditor
{
	/// <summary>
	/// Summary description for FormImportImage.
	/// </summary>
	public class FormImportImage : System.Windows.Forms.Form
	{
		#region class variables
		private System.Windows.Forms.TextBox textBoxFileName;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label labelFileName;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.GroupBox groupBoxChooseImage;
		private System.Windows.Forms.GroupBox groupBoxChooseMode;
        private System.Windows.Forms.RadioButton radioButtonPlaceImage;
		private System.Windows.Forms.RadioButton radioButtonScaleImage;
		private System.Windows.Forms.RadioButton radioButtonResizeStamp;
		private System.ComponentModel.Container components = null;

		#endregion

		#region member variables
		/// <summary>
		/// Set only when OK finds an existing file, so it stays null until then.
		/// </summary>
		private string fileName;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        /// <summary>
        /// Mirrors the checked radio button once OK is clicked, and holds PlaceImage before that.
        /// </summary>
        private StampEditorConst.ImageImportEnum importMode;
        #endregion

		#region c'tor and dispose
		public FormImportImage()
		{
			InitializeComponent();
			// The default mode and the checked radio button are set together, so ImportMode and
			// the form agree even if OK never runs.
			importMode = StampEditorConst.ImageImportEnum.PlaceImage;
			radioButtonPlaceImage.Checked = true;
			radioButtonScaleImage.Checked = false;
            radioButtonResizeStamp.Checked = false;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		#endregion

		#region properties
        public string ImageFile
        {
            // Returns null if OK never saw an existing file.
            get { return fileName; }
        }
        public StampEditorConst.ImageImportEnum ImportMode
        {
            get { return importMode; }
        }
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormImportImage));
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelFileName = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.groupBoxChooseImage = new System.Windows.Forms.GroupBox();
            this.groupBoxChooseMode = new System.Windows.Forms.GroupBox();
            this.radioButtonResizeStamp = new System.Windows.Forms.RadioButton();
            this.radioButtonScaleImage = new System.Windows.Forms.RadioButton();
            this.radioButtonPlaceImage = new System.Windows.Forms.RadioButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBoxChooseImage.SuspendLayout();
            this.groupBoxChooseMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.AccessibleDescription = null;
            this.textBoxFileName.AccessibleName = null;
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.BackgroundImage = null;
            this.textBoxFileName.Font = null;
            this.textBoxFileName.Name = "textBoxFileName";
            // 
            // buttonHelp
            // 
            this.buttonHelp.AccessibleDescription = null;
            this.buttonHelp.AccessibleName = null;
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.BackgroundImage = null;
            this.buttonHelp.Font = null;
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // buttonOk
            // 
            this.buttonOk.AccessibleDescription = null;
            this.buttonOk.AccessibleName = null;
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.BackgroundImage = null;
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Font = null;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelFileName
            // 
            this.labelFileName.AccessibleDescription = null;
            this.labelFileName.AccessibleName = null;
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Font = null;
            this.labelFileName.Name = "labelFileName";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.AccessibleDescription = null;
            this.buttonBrowse.AccessibleName = null;
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.BackgroundImage = null;
            this.buttonBrowse.Font = null;
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Click += new System.EventHandler(this.OnBrowse);
            // 
            // groupBoxChooseImage
            // 
            this.groupBoxChooseImage.AccessibleDescription = null;
            this.groupBoxChooseImage.AccessibleName = null;
            resources.ApplyResources(this.groupBoxChooseImage, "groupBoxChooseImage");
            this.groupBoxChooseImage.BackgroundImage = null;
            this.groupBoxChooseImage.Controls.Add(this.textBoxFileName);
            this.groupBoxChooseImage.Controls.Add(this.labelFileName);
            this.groupBoxChooseImage.Controls.Add(this.buttonBrowse);
            this.groupBoxChooseImage.Font = null;
            this.groupBoxChooseImage.Name = "groupBoxChooseImage";
            this.groupBoxChooseImage.TabStop = false;
            // 
            // groupBoxChooseMode
            // 
            this.groupBoxChooseMode.AccessibleDescription = null;
            this.groupBoxChooseMode.AccessibleName = null;
            resources.ApplyResources(this.groupBoxChooseMode, "groupBoxChooseMode");
            this.groupBoxChooseMode.BackgroundImage = null;
            this.groupBoxChooseMode.Controls.Add(this.radioButtonResizeStamp);
            this.groupBoxChooseMode.Controls.Add(this.radioButtonScaleImage);
            this.groupBoxChooseMode.Controls.Add(this.radioButtonPlaceImage);
            this.groupBoxChooseMode.Font = null;
            this.groupBoxChooseMode.Name = "groupBoxChooseMode";
            this.groupBoxChooseMode.TabStop = false;
            // 
            // radioButtonResizeStamp
            // 
            this.radioButtonResizeStamp.AccessibleDescription = null;
            this.radioButtonResizeStamp.AccessibleName = null;
            resources.ApplyResources(this.radioButtonResizeStamp, "radioButtonResizeStamp");
            this.radioButtonResizeStamp.BackgroundImage = null;
            this.radioButtonResizeStamp.Font = null;
            this.radioButtonResizeStamp.Name = "radioButtonResizeStamp";
            // 
            // radioButtonScaleImage
            // 
            this.radioButtonScaleImage.AccessibleDescription = null;
            this.radioButtonScaleImage.AccessibleName = null;
            resources.ApplyResources(this.radioButtonScaleImage, "radioButtonScaleImage");
            this.radioButtonScaleImage.BackgroundImage = null;
            this.radioButtonScaleImage.Font = null;
            this.radioButtonScaleImage.Name = "radioButtonScaleImage";
            // 
            // radioButtonPlaceImage
            // 
            this.radioButtonPlaceImage.AccessibleDescription = null;
            this.radioButtonPlaceImage.AccessibleName = null;
            resources.ApplyResources(this.radioButtonPlaceImage, "radioButtonPlaceImage");
            this.radioButtonPlaceImage.BackgroundImage = null;
            this.radioButtonPlaceImage.Font = null;
            this.radioButtonPlaceImage.Name = "radioButtonPlaceImage";
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            // 
            // FormImportImage
            // 
            this.AcceptButton = this.buttonOk;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBoxChooseMode);
            this.Controls.Add(this.groupBoxChooseImage);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = null;
            this.Name = "FormImportImage";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormImportImage_Load);
            this.groupBoxChooseImage.ResumeLayout(false);
            this.groupBoxChooseImage.PerformLayout();
            this.groupBoxChooseMode.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region class methods
		/// <summary>
		/// User clicked on OK. Check if file is there and if the radio buttons are set correctly.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void buttonOk_Click(object sender, System.EventArgs e)
		{
            try
            {
                // Check if file is there.
                if (!System.IO.File.Exists(textBoxFileName.Text))
                {
                    FormStampEditor.MsgBox(this.Handle, "SE_IMAGE_NOT_FOUND");
                    // Overrides the OK result that the button would otherwise return, so the form
                    // stays open and the user can fix the path.
                    this.DialogResult = DialogResult.None;
                }
                else
                {
                    fileName = textBoxFileName.Text;
                }

                // The mode is taken even when the file check failed, and ResizeStamp is the
                // fallback whenever neither of the first two buttons is checked.
                if (radioButtonPlaceImage.Checked)
                    importMode = StampEditorConst.ImageImportEnum.PlaceImage;
                else if (radioButtonScaleImage.Checked)
                    importMode = StampEditorConst.ImageImportEnum.ScaleImage;
                else
                    importMode = StampEditorConst.ImageImportEnum.ResizeStamp;

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Browse button clicked. Opens the OpenFileDialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBrowse(object sender, System.EventArgs e)
        {
            // The filter is assigned before each showing, and the chosen path only fills the text
            // box, where OK checks it again.
            openFileDialog.Filter = Mirilix.StampEditor.Properties.Resources.FileImport_File_Filter;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                textBoxFileName.Text = openFileDialog.FileName;
        }
		/// <summary>
		/// Calls the help system with stamp editor help.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from showing help is caught and dropped, so the dialog stays
                // usable.
                FormStampEditor.bbMsgBox.ShowHelp(this, 16);
            }
            catch (Exception)
            {
            }
        }
		#endregion

        private void FormImportImage_Load(object sender, EventArgs e)
        {

        }
 	}
}
