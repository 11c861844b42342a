/*
 * Shows a modal dialog of PDF post-processing options, six checkboxes and a PDF version drop-down,
 * and carries the chosen values between caller and form. Each option lives in a backing field kept
 * in step with its control both ways: the property setter writes the field and then the control,
 * and the control's change handler copies user edits back into the field. The Get and Set method
 * pairs wrap those properties, passing the version as an int. A caller sets values, calls
 * DoShowDialog, then reads them back.
 */
namespace Mirilix.Brewery.GUI
{
    using System;
    using System.Windows.Forms;

    public class BBPostProcessDialog: Form
    {
        /// <summary>
        /// Backing fields for the properties below; they change as soon as the user clicks, so
        /// after Cancel they hold the edited values, not the ones set before showing.
        /// </summary>
        private bool m_bProcessMasks;
        private bool m_bFixStripedImageTransparency;
        private bool m_bCombineAdjacentImages;
        private bool m_bOptimizeSolidColorImages;
        private bool m_bRemoveTextClipping;
        private bool m_bSimplifyClippingPaths;
        private PdfVersionType m_ePDFVersion;

        /// <summary>
        /// Returns the enum as its integer value, which is also the combo box index it maps to.
        /// </summary>
        public int GetPDFVersion() {
            return (int)this.PDFVersion;
        }
        public void SetPDFVersion(int pPDFVersion) {
            // The int is cast without a range check; the PDFVersion setter then assigns it as
            // SelectedIndex, where the five-item list accepts only -1 to 4 and throws for other
            // values.
            this.PDFVersion = (PdfVersionType)pPDFVersion;
        }
        public bool GetProcessMasks()  {
            return this.ProcessMasks;
        }
        public void SetProcessMasks(bool pProcessMasks)  {
            this.ProcessMasks = pProcessMasks;
        }
        public bool GetFixStripedImageTransparency()  {
            return this.FixStripedImageTransparency;
        }
        public void SetFixStripedImageTransparency(bool pFixStripedImageTransparency) 
        {
            this.FixStripedImageTransparency = pFixStripedImageTransparency;
        }
        public bool GetCombineAdjacentImages() {
            return this.CombineAdjacentImages;
        }
        public void SetCombineAdjacentImages(bool pCombineAdjacentImages) 
        {
            this.CombineAdjacentImages = pCombineAdjacentImages;
        }
        public bool GetOptimizeSolidColorImages() {
            return this.OptimizeSolidColorImages;
        }
        public void SetOptimizeSolidColorImages(bool pOptimizeSolidColorImages) 
        {
            this.OptimizeSolidColorImages = pOptimizeSolidColorImages;
        }
        public bool GetRemoveTextClipping()  {
            return this.RemoveTextClipping;
        }
        public void SetRemoveTextClipping(bool pRemoveTextClipping)  {
            this.RemoveTextClipping = pRemoveTextClipping;
        }
        public int DoShowDialog(IWin32Window owner) 
        {
            // Blocks until the dialog closes; the OK and Cancel buttons carry DialogResult.OK and
            // DialogResult.Cancel, returned as 1 and 2, and Enter or Escape reach them through
            // AcceptButton and CancelButton.
            return (int)ShowDialog(owner);        
        }

        public bool GetSimplifyClippingPaths()
        {
            return this.SimplifyClippingPaths;
        }
        public void SetSimplifyClippingPaths(bool pSimplifyClippingPaths)
        {
            this.SimplifyClippingPaths = pSimplifyClippingPaths;
        }
        public BBPostProcessDialog()
        {
            // InitializeComponent must run first: it creates the controls and the five placeholder
            // combo items that LocalizeTextContent overwrites by index.
            InitializeComponent();
            this.LocalizeTextContent();
        }

        private void LocalizeTextContent()
        {
            this.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.Text_BBPostProcessDialog;
            this.checkBoxCombineAdjacentImages.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxCombineAdjacentImages;
            this.checkBoxFixStripedImageTransparency.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxStriped;
            this.checkBoxProcessWipeoutsTextmasksOLEObj.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxProcessWipeoutsTextmasksOLEObj;
            this.checkBoxRemoveSolidColorImages.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxRemoveSolidColorImages;
            this.checkBoxRemoveTextClipping.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxRemoveTextClipping;
            this.checkBoxSimplifyClippingPaths.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.CheckBoxSimplifyPaths;
            // Items are replaced by position, so their order must match the PdfVersionType values
            // that the selected index is cast to.
            this.comboBoxPDFVersion.Items[0] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxVersionItems;
            this.comboBoxPDFVersion.Items[1] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxVersionItems1;
            this.comboBoxPDFVersion.Items[2] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxVersionItems2;
            this.comboBoxPDFVersion.Items[3] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxVersionItems3;
            this.comboBoxPDFVersion.Items[4] = Mirilix.Plugin.Localization.CoreLoc.Translated.ComboBoxVersionItems4;
            this.groupBoxPostProcess.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.GroupBoxPostProcess_BBPostProcessDialog;
            this.labelPDFVersion.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.LabelPDFVersion;
            this.buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
            this.buttonOK.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
        }

        // UI member variable accessor
        public PdfVersionType PDFVersion
        {
            get
            {
                return this.m_ePDFVersion;
            }
            set
            {
                this.m_ePDFVersion = value;
                // Setting SelectedIndex raises SelectedIndexChanged when the index changes, and
                // that handler writes the same value back into the field, so the two agree.
                comboBoxPDFVersion.SelectedIndex = (int)this.m_ePDFVersion;
            }
        }

        public bool RemoveTextClipping
        {
            get
            {
                return this.m_bRemoveTextClipping;
            }
            set
            {
                this.m_bRemoveTextClipping = value;
                // Checked raises CheckedChanged only on an actual change; its handler copies the
                // same value into the field already set above.
                this.checkBoxRemoveTextClipping.Checked = this.m_bRemoveTextClipping;
            }
        }

        public bool SimplifyClippingPaths
        {
            get
            {
                return this.m_bSimplifyClippingPaths;
            }
            set
            {
                this.m_bSimplifyClippingPaths = value;
                this.checkBoxSimplifyClippingPaths.Checked = this.m_bSimplifyClippingPaths;
            }
        }

        public bool ProcessMasks
        {
            get
            {
                return this.m_bProcessMasks;
            }
            set
            {
                this.m_bProcessMasks = value;
                this.checkBoxProcessWipeoutsTextmasksOLEObj.Checked = this.m_bProcessMasks;
            }
        }

        public bool FixStripedImageTransparency
        {
            get
            {
                return this.m_bFixStripedImageTransparency;
            }
            set
            {
                this.m_bFixStripedImageTransparency = value;
                this.checkBoxFixStripedImageTransparency.Checked = this.m_bFixStripedImageTransparency;
            }
        }

        public bool CombineAdjacentImages
        {
            get
            {
                return this.m_bCombineAdjacentImages;
            }
            set
            {
                this.m_bCombineAdjacentImages = value;
                this.checkBoxCombineAdjacentImages.Checked = this.m_bCombineAdjacentImages;
            }
        }

        public bool OptimizeSolidColorImages
        {
            get
            {
                return this.m_bOptimizeSolidColorImages;
            }
            set
            {
                this.m_bOptimizeSolidColorImages = value;
                this.checkBoxRemoveSolidColorImages.Checked = this.m_bOptimizeSolidColorImages;
            }
        }

        // UI CONTROL CALLBACKS
        private void comboBoxPDFVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index is cast directly to PdfVersionType, so list position 0 to 4 is
            // the enum value; -1 from a cleared selection is stored as it is.
            this.m_ePDFVersion = (PdfVersionType)comboBoxPDFVersion.SelectedIndex;
         }
        private void checkBoxRemoveTextClipping_CheckedChanged(object sender, EventArgs e)
        {
            this.m_bRemoveTextClipping = checkBoxRemoveTextClipping.Checked;
        }
        private void checkBoxProcessWipeoutsTextmasksOLEObj_CheckedChanged(object sender, EventArgs e)
        {
            this.m_bProcessMasks = checkBoxProcessWipeoutsTextmasksOLEObj.Checked;
        }
        private void checkBoxComineImageStripes_CheckedChanged(object sender, EventArgs e)
        {
            // Wired to checkBoxFixStripedImageTransparency in InitializeComponent.
            this.m_bFixStripedImageTransparency = checkBoxFixStripedImageTransparency.Checked;
        }
        private void checkBoxCombineAdjacentImages_CheckedChanged(object sender, EventArgs e)
        {
            this.m_bCombineAdjacentImages = checkBoxCombineAdjacentImages.Checked;
        }
        private void checkBoxRemoveSolidColorImages_CheckedChanged(object sender, EventArgs e)
        {
            this.m_bOptimizeSolidColorImages = checkBoxRemoveSolidColorImages.Checked;
        }
        private void checkBoxSimplifyClippingPaths_CheckedChanged(object sender, EventArgs e)
        {
            this.m_bSimplifyClippingPaths = checkBoxSimplifyClippingPaths.Checked;
        }

        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBoxPostProcess;
        private System.Windows.Forms.Label labelPDFVersion;
        private System.Windows.Forms.ComboBox comboBoxPDFVersion;
        private System.Windows.Forms.CheckBox checkBoxRemoveTextClipping;
        private System.Windows.Forms.CheckBox checkBoxRemoveSolidColorImages;
        private System.Windows.Forms.CheckBox checkBoxFixStripedImageTransparency;
        private System.Windows.Forms.CheckBox checkBoxProcessWipeoutsTextmasksOLEObj;
        private System.Windows.Forms.CheckBox checkBoxCombineAdjacentImages;
        private System.Windows.Forms.CheckBox checkBoxSimplifyClippingPaths;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Builds the controls, loads their text, positions and sizes from the form's resources
        /// through ApplyResources, wires each control's change handler, and makes OK and Cancel the
        /// accept and cancel buttons of a fixed, non-resizable dialog kept out of the taskbar.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BBPostProcessDialog));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxPostProcess = new System.Windows.Forms.GroupBox();
            this.checkBoxSimplifyClippingPaths = new System.Windows.Forms.CheckBox();
            this.checkBoxCombineAdjacentImages = new System.Windows.Forms.CheckBox();
            this.checkBoxRemoveSolidColorImages = new System.Windows.Forms.CheckBox();
            this.checkBoxFixStripedImageTransparency = new System.Windows.Forms.CheckBox();
            this.checkBoxProcessWipeoutsTextmasksOLEObj = new System.Windows.Forms.CheckBox();
            this.checkBoxRemoveTextClipping = new System.Windows.Forms.CheckBox();
            this.labelPDFVersion = new System.Windows.Forms.Label();
            this.comboBoxPDFVersion = new System.Windows.Forms.ComboBox();
            this.groupBoxPostProcess.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // groupBoxPostProcess
            // 
            resources.ApplyResources(this.groupBoxPostProcess, "groupBoxPostProcess");
            this.groupBoxPostProcess.Controls.Add(this.checkBoxSimplifyClippingPaths);
            this.groupBoxPostProcess.Controls.Add(this.checkBoxCombineAdjacentImages);
            this.groupBoxPostProcess.Controls.Add(this.checkBoxRemoveSolidColorImages);
            this.groupBoxPostProcess.Controls.Add(this.checkBoxFixStripedImageTransparency);
            this.groupBoxPostProcess.Controls.Add(this.checkBoxProcessWipeoutsTextmasksOLEObj);
            this.groupBoxPostProcess.Controls.Add(this.checkBoxRemoveTextClipping);
            this.groupBoxPostProcess.Controls.Add(this.labelPDFVersion);
            this.groupBoxPostProcess.Controls.Add(this.comboBoxPDFVersion);
            this.groupBoxPostProcess.Name = "groupBoxPostProcess";
            this.groupBoxPostProcess.TabStop = false;
            // 
            // checkBoxSimplifyClippingPaths
            // 
            resources.ApplyResources(this.checkBoxSimplifyClippingPaths, "checkBoxSimplifyClippingPaths");
            this.checkBoxSimplifyClippingPaths.Name = "checkBoxSimplifyClippingPaths";
            this.checkBoxSimplifyClippingPaths.UseVisualStyleBackColor = true;
            this.checkBoxSimplifyClippingPaths.CheckedChanged += new System.EventHandler(this.checkBoxSimplifyClippingPaths_CheckedChanged);
            // 
            // checkBoxCombineAdjacentImages
            // 
            resources.ApplyResources(this.checkBoxCombineAdjacentImages, "checkBoxCombineAdjacentImages");
            this.checkBoxCombineAdjacentImages.Name = "checkBoxCombineAdjacentImages";
            this.checkBoxCombineAdjacentImages.UseVisualStyleBackColor = true;
            this.checkBoxCombineAdjacentImages.CheckedChanged += new System.EventHandler(this.checkBoxCombineAdjacentImages_CheckedChanged);
            // 
            // checkBoxRemoveSolidColorImages
            // 
            resources.ApplyResources(this.checkBoxRemoveSolidColorImages, "checkBoxRemoveSolidColorImages");
            this.checkBoxRemoveSolidColorImages.Name = "checkBoxRemoveSolidColorImages";
            this.checkBoxRemoveSolidColorImages.UseVisualStyleBackColor = true;
            this.checkBoxRemoveSolidColorImages.CheckedChanged += new System.EventHandler(this.checkBoxRemoveSolidColorImages_CheckedChanged);
            // 
            // checkBoxFixStripedImageTransparency
            // 
            resources.ApplyResources(this.checkBoxFixStripedImageTransparency, "checkBoxFixStripedImageTransparency");
            this.checkBoxFixStripedImageTransparency.Name = "checkBoxFixStripedImageTransparency";
            this.checkBoxFixStripedImageTransparency.UseVisualStyleBackColor = true;
            this.checkBoxFixStripedImageTransparency.CheckedChanged += new System.EventHandler(this.checkBoxComineImageStripes_CheckedChanged);
            // 
            // checkBoxProcessWipeoutsTextmasksOLEObj
            // 
            resources.ApplyResources(this.checkBoxProcessWipeoutsTextmasksOLEObj, "checkBoxProcessWipeoutsTextmasksOLEObj");
            this.checkBoxProcessWipeoutsTextmasksOLEObj.Name = "checkBoxProcessWipeoutsTextmasksOLEObj";
            this.checkBoxProcessWipeoutsTextmasksOLEObj.UseVisualStyleBackColor = true;
            this.checkBoxProcessWipeoutsTextmasksOLEObj.CheckedChanged += new System.EventHandler(this.checkBoxProcessWipeoutsTextmasksOLEObj_CheckedChanged);
            // 
            // checkBoxRemoveTextClipping
            // 
            resources.ApplyResources(this.checkBoxRemoveTextClipping, "checkBoxRemoveTextClipping");
            this.checkBoxRemoveTextClipping.Name = "checkBoxRemoveTextClipping";
            this.checkBoxRemoveTextClipping.UseVisualStyleBackColor = true;
            this.checkBoxRemoveTextClipping.CheckedChanged += new System.EventHandler(this.checkBoxRemoveTextClipping_CheckedChanged);
            // 
            // labelPDFVersion
            // 
            resources.ApplyResources(this.labelPDFVersion, "labelPDFVersion");
            this.labelPDFVersion.Name = "labelPDFVersion";
            // 
            // comboBoxPDFVersion
            // 
            this.comboBoxPDFVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPDFVersion.FormattingEnabled = true;
            this.comboBoxPDFVersion.Items.AddRange(new object[] {
            "comboBoxPDFVersion.Items",
            "comboBoxPDFVersion.Items1",
            "comboBoxPDFVersion.Items2",
            "comboBoxPDFVersion.Items3",
            "comboBoxPDFVersion.Items4"});
            resources.ApplyResources(this.comboBoxPDFVersion, "comboBoxPDFVersion");
            this.comboBoxPDFVersion.Name = "comboBoxPDFVersion";
            this.comboBoxPDFVersion.SelectedIndexChanged += new System.EventHandler(this.comboBoxPDFVersion_SelectedIndexChanged);
            // 
            // BBPostProcessDialog
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBoxPostProcess);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BBPostProcessDialog";
            this.ShowInTaskbar = false;
            this.groupBoxPostProcess.ResumeLayout(false);
            this.groupBoxPostProcess.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the components container only when disposing is true; the base Form then
        /// releases the window and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
