/*
 * Shows a fixed-size modal form for post-processing options: a drop-down picks the PDF version and
 * six check boxes switch individual steps on or off. Each public property reads or writes its
 * control directly. Values set before the form is shown become the starting choices, and values
 * read after it closes are what the user left. The constructor builds the controls, swaps in
 * translated text, selects the first version and presets a Cancel result. The OK and Cancel
 * handlers set the result and close the form.
 */
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Localization;
using System;
using System.Windows.Forms;

namespace Mirilix.Distillery
{
    public class PostProcessDialog : Form
    {
        #region Windows Form Designer Components
        // These are referenced by Designer-generated code.

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds exactly three items, added in InitializeComponent; Version and LocalizeTextContent
        /// both rely on that count and order.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxVersion;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.CheckBox checkBoxWipeouts;
        private System.Windows.Forms.CheckBox checkBoxStriped;
        private System.Windows.Forms.CheckBox checkBoxCombineAdjacent;
        private System.Windows.Forms.CheckBox checkBoxOptimizeSolid;
        private System.Windows.Forms.CheckBox checkBoxRemoveClipping;
        private System.Windows.Forms.CheckBox checkBoxSimplifyPaths;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        
        #endregion //Windows Form Designer Components

        #region Accessors

        public PDFVersion Version
        {
            // Casts the list position straight to the enum, so item 0 gives enum value 0, item 1
            // gives 1, and so on; with nothing selected the index is -1.
            get { return (PDFVersion) this.comboBoxVersion.SelectedIndex; }
            // The ComboBox throws ArgumentOutOfRangeException for any value whose integer is below
            // -1 or above 2.
            set { this.comboBoxVersion.SelectedIndex = (int) value; }
        }
        
        public bool ProcessWipeouts
        {
            get { return this.checkBoxWipeouts.Checked; }
            set { this.checkBoxWipeouts.Checked = value; }
        }

        public bool FixStripedImage
        {
            get { return this.checkBoxStriped.Checked; }
            set { this.checkBoxStriped.Checked = value; }
        }

        public bool CombineAdjacentImages
        {
            get { return this.checkBoxCombineAdjacent.Checked; }
            set { this.checkBoxCombineAdjacent.Checked = value; }
        }

        public bool OptimizeSolidImage
        {
            get { return this.checkBoxOptimizeSolid.Checked; }
            set { this.checkBoxOptimizeSolid.Checked = value; }
        }

        public bool RemoveTextClipping
        {
            get { return this.checkBoxRemoveClipping.Checked; }
            set { this.checkBoxRemoveClipping.Checked = value; }
        }

        public bool SimplifyClippingPaths
        {
            get { return this.checkBoxSimplifyPaths.Checked; }
            set { this.checkBoxSimplifyPaths.Checked = value; }
        }

        #endregion //Accessors

        #region Constructor and Initialization

        public PostProcessDialog()
        {
            // Must run first, because it creates every control the later lines use and adds the
            // three items that localization overwrites by index.
            InitializeComponent();
            // Runs after the designer has applied its resources, so these translated strings
            // replace the resource text.
            this.LocalizeTextContent();

            // Defaults
            this.comboBoxVersion.SelectedIndex = 0;
            // A caller that checks the result when OK was never pressed therefore sees Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        private void LocalizeTextContent()
        {
            this.Text = CoreLoc.Translated.Text_PostProcessDialog;
            this.checkBoxCombineAdjacent.Text = CoreLoc.Translated.CheckBoxCombineAdjacentImages;
            this.checkBoxOptimizeSolid.Text = CoreLoc.Translated.CheckBoxRemoveSolidColorImages;
            this.checkBoxRemoveClipping.Text = CoreLoc.Translated.CheckBoxRemoveClipping;
            this.checkBoxSimplifyPaths.Text = CoreLoc.Translated.CheckBoxSimplifyPaths;
            this.checkBoxStriped.Text = CoreLoc.Translated.CheckBoxStriped;
            this.checkBoxWipeouts.Text = CoreLoc.Translated.CheckBoxWipeouts;
            // Replaces the existing entries in place instead of adding new ones, so the list keeps
            // three items and the index-to-version mapping stays the same.
            this.comboBoxVersion.Items[0] = CoreLoc.Translated.ComboBoxVersionItems;
            this.comboBoxVersion.Items[1] = CoreLoc.Translated.ComboBoxVersionItems1;
            this.comboBoxVersion.Items[2] = CoreLoc.Translated.ComboBoxVersionItems2;
            this.labelVersion.Text = CoreLoc.Translated.LabelVersion_PostProcessDialog;
            this.buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            this.buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
        }
        #endregion //Constructor and Initialization

        #region Event Handlers

        /// <summary>
        /// Event handler.  Called by Cancel button to Cancel.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Event handler.  Called by OK button to proceed.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Setting the result before closing makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion //Event Handlers
        #region //Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, the contained components are skipped and only the base
            // cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //Designer generated code
        #region Windows Form Designer Generated Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentLocalizer = new System.ComponentModel.ComponentResourceManager(typeof(PostProcessDialog));
            this.comboBoxVersion = new System.Windows.Forms.ComboBox();
            this.labelVersion = new System.Windows.Forms.Label();
            this.checkBoxWipeouts = new System.Windows.Forms.CheckBox();
            this.checkBoxStriped = new System.Windows.Forms.CheckBox();
            this.checkBoxCombineAdjacent = new System.Windows.Forms.CheckBox();
            this.checkBoxOptimizeSolid = new System.Windows.Forms.CheckBox();
            this.checkBoxRemoveClipping = new System.Windows.Forms.CheckBox();
            this.checkBoxSimplifyPaths = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxVersion
            // 
            this.comboBoxVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVersion.FormattingEnabled = true;
            this.comboBoxVersion.Items.AddRange(new object[] {
            "comboBoxVersion.Items",
            "comboBoxVersion.Items1",
            "comboBoxVersion.Items2"});
            componentLocalizer.ApplyResources(this.comboBoxVersion, "comboBoxVersion");
            this.comboBoxVersion.Name = "comboBoxVersion";
            // 
            // labelVersion
            // 
            componentLocalizer.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // checkBoxWipeouts
            // 
            componentLocalizer.ApplyResources(this.checkBoxWipeouts, "checkBoxWipeouts");
            this.checkBoxWipeouts.Name = "checkBoxWipeouts";
            this.checkBoxWipeouts.UseVisualStyleBackColor = true;
            // 
            // checkBoxStriped
            // 
            componentLocalizer.ApplyResources(this.checkBoxStriped, "checkBoxStriped");
            this.checkBoxStriped.Name = "checkBoxStriped";
            this.checkBoxStriped.UseVisualStyleBackColor = true;
            // 
            // checkBoxCombineAdjacent
            // 
            componentLocalizer.ApplyResources(this.checkBoxCombineAdjacent, "checkBoxCombineAdjacent");
            this.checkBoxCombineAdjacent.Name = "checkBoxCombineAdjacent";
            this.checkBoxCombineAdjacent.UseVisualStyleBackColor = true;
            // 
            // checkBoxOptimizeSolid
            // 
            componentLocalizer.ApplyResources(this.checkBoxOptimizeSolid, "checkBoxOptimizeSolid");
            this.checkBoxOptimizeSolid.Checked = true;
            this.checkBoxOptimizeSolid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxOptimizeSolid.Name = "checkBoxOptimizeSolid";
            this.checkBoxOptimizeSolid.UseVisualStyleBackColor = true;
            // 
            // checkBoxRemoveClipping
            // 
            componentLocalizer.ApplyResources(this.checkBoxRemoveClipping, "checkBoxRemoveClipping");
            this.checkBoxRemoveClipping.Checked = true;
            this.checkBoxRemoveClipping.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRemoveClipping.Name = "checkBoxRemoveClipping";
            this.checkBoxRemoveClipping.UseVisualStyleBackColor = true;
            // 
            // checkBoxSimplifyPaths
            // 
            componentLocalizer.ApplyResources(this.checkBoxSimplifyPaths, "checkBoxSimplifyPaths");
            this.checkBoxSimplifyPaths.Name = "checkBoxSimplifyPaths";
            this.checkBoxSimplifyPaths.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            componentLocalizer.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            componentLocalizer.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // form
            // 
            this.AcceptButton = this.buttonOK;
            componentLocalizer.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.checkBoxSimplifyPaths);
            this.Controls.Add(this.checkBoxRemoveClipping);
            this.Controls.Add(this.checkBoxOptimizeSolid);
            this.Controls.Add(this.checkBoxCombineAdjacent);
            this.Controls.Add(this.checkBoxStriped);
            this.Controls.Add(this.checkBoxWipeouts);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.comboBoxVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PostProcessDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form Designer Generated Code

    }

}
