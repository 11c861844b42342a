/*
 * Shows a modal options form with a PDF version list and six check boxes for post-processing. Each
 * public property reads or writes its control directly, so the chosen values live only in the
 * controls and not in fields. The constructor builds the controls, replaces the designer's
 * placeholder texts with translated strings, then selects the first version. Only the OK button
 * sets DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace Mirilix.DistilleryMS
{
    public class PostProcessDialog : Form
    {
        private IContainer components;
        private ComboBox comboBoxVersion;
        private Label labelVersion;
        private CheckBox checkBoxWipeouts;
        private CheckBox checkBoxStriped;
        private CheckBox checkBoxCombineAdjacent;
        private CheckBox checkBoxOptimizeSolid;
        private CheckBox checkBoxRemoveClipping;
        private CheckBox checkBoxSimplifyPaths;
        private Button buttonCancel;
        private Button buttonOK;

        /// <summary>
        /// Casts between the enum and the combo index, so the enum's numeric values must follow the
        /// item order 0 to 4; a value outside that range makes the ComboBox setter throw.
        /// </summary>
        public PDFVersion Version
        {
            get { return (PDFVersion) comboBoxVersion.SelectedIndex; }
            set
            {
                var selectedIndex = (int) value;
                comboBoxVersion.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Each flag below passes straight through to its check box's Checked state.
        /// </summary>
        public bool ProcessWipeouts
        {
            get { return checkBoxWipeouts.Checked; }
            set { checkBoxWipeouts.Checked = value; }
        }

        public bool FixStripedImage
        {
            get { return checkBoxStriped.Checked; }
            set { checkBoxStriped.Checked = value; }
        }

        public bool CombineAdjacentImages
        {
            get { return checkBoxCombineAdjacent.Checked; }
            set { checkBoxCombineAdjacent.Checked = value; }
        }

        public bool OptimizeSolidImage
        {
            get { return checkBoxOptimizeSolid.Checked; }
            set { checkBoxOptimizeSolid.Checked = value; }
        }

        public bool RemoveTextClipping
        {
            get { return checkBoxRemoveClipping.Checked; }
            set { checkBoxRemoveClipping.Checked = value; }
        }

        public bool SimplifyClippingPaths
        {
            get { return checkBoxSimplifyPaths.Checked; }
            set { checkBoxSimplifyPaths.Checked = value; }
        }

        /// <summary>
        /// Localization must follow InitializeComponent, because it overwrites Items[0] to
        /// Items[4], which exist only after the designer's AddRange.
        /// </summary>
        public PostProcessDialog()
        {
            InitializeComponent();
            LocalizeTextContent();
            comboBoxVersion.SelectedIndex = 0;
            // Starts at Cancel; buttonOK_Click is the only place that sets OK.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Writes the items by index so the five entries keep their positions and still line up
        /// with PDFVersion values.
        /// </summary>
        private void LocalizeTextContent()
        {
            Text = CoreLoc.Translated.Text_PostProcessDialog;
            checkBoxCombineAdjacent.Text = CoreLoc.Translated.CheckBoxCombineAdjacentImages;
            checkBoxOptimizeSolid.Text = CoreLoc.Translated.CheckBoxRemoveSolidColorImages;
            checkBoxRemoveClipping.Text = CoreLoc.Translated.CheckBoxRemoveClipping;
            checkBoxSimplifyPaths.Text = CoreLoc.Translated.CheckBoxSimplifyPaths;
            checkBoxStriped.Text = CoreLoc.Translated.CheckBoxStriped;
            checkBoxWipeouts.Text = CoreLoc.Translated.CheckBoxWipeouts;

            comboBoxVersion.Items[0] = CoreLoc.Translated.ComboBoxVersionItems;
            comboBoxVersion.Items[1] = CoreLoc.Translated.ComboBoxVersionItems1;
            comboBoxVersion.Items[2] = CoreLoc.Translated.ComboBoxVersionItems2;
            comboBoxVersion.Items[3] = CoreLoc.Translated.ComboBoxVersionItems3;
            comboBoxVersion.Items[4] = CoreLoc.Translated.ComboBoxVersionItems4;

            labelVersion.Text = CoreLoc.Translated.LabelVersion_PostProcessDialog;
            buttonCancel.Text = CoreLoc.Translated.ButtonCancel;
            buttonOK.Text = CoreLoc.Translated.M_oButtonOK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Releases the components container only on an explicit dispose, then lets Form release
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout comes from the resource file. OptimizeSolid and RemoveClipping start checked
        /// and the other four start unchecked. AcceptButton and CancelButton map Enter and Esc to
        /// the two buttons.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(PostProcessDialog));
            comboBoxVersion = new ComboBox();
            labelVersion = new Label();
            checkBoxWipeouts = new CheckBox();
            checkBoxStriped = new CheckBox();
            checkBoxCombineAdjacent = new CheckBox();
            checkBoxOptimizeSolid = new CheckBox();
            checkBoxRemoveClipping = new CheckBox();
            checkBoxSimplifyPaths = new CheckBox();
            buttonCancel = new Button();
            buttonOK = new Button();
            SuspendLayout();
            // 
            // comboBoxVersion
            // 
            comboBoxVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxVersion.FormattingEnabled = true;
            comboBoxVersion.Items.AddRange(new object[]
            {
                "comboBoxVersion.Items",
                "comboBoxVersion.Items1",
                "comboBoxVersion.Items2",
                "comboBoxVersion.Items3",
                "comboBoxVersion.Items4"
            });
            resources.ApplyResources(comboBoxVersion, "comboBoxVersion");
            comboBoxVersion.Name = "comboBoxVersion";
            // 
            // labelVersion
            // 
            resources.ApplyResources(labelVersion, "labelVersion");
            labelVersion.Name = "labelVersion";
            // 
            // checkBoxWipeouts
            // 
            resources.ApplyResources(checkBoxWipeouts, "checkBoxWipeouts");
            checkBoxWipeouts.Name = "checkBoxWipeouts";
            checkBoxWipeouts.UseVisualStyleBackColor = true;
            // 
            // checkBoxStriped
            // 
            resources.ApplyResources(checkBoxStriped, "checkBoxStriped");
            checkBoxStriped.Name = "checkBoxStriped";
            checkBoxStriped.UseVisualStyleBackColor = true;
            // 
            // checkBoxCombineAdjacent
            // 
            resources.ApplyResources(checkBoxCombineAdjacent, "checkBoxCombineAdjacent");
            checkBoxCombineAdjacent.Name = "checkBoxCombineAdjacent";
            checkBoxCombineAdjacent.UseVisualStyleBackColor = true;
            // 
            // checkBoxOptimizeSolid
            // 
            resources.ApplyResources(checkBoxOptimizeSolid, "checkBoxOptimizeSolid");
            checkBoxOptimizeSolid.Checked = true;
            checkBoxOptimizeSolid.CheckState = CheckState.Checked;
            checkBoxOptimizeSolid.Name = "checkBoxOptimizeSolid";
            checkBoxOptimizeSolid.UseVisualStyleBackColor = true;
            // 
            // checkBoxRemoveClipping
            // 
            resources.ApplyResources(checkBoxRemoveClipping, "checkBoxRemoveClipping");
            checkBoxRemoveClipping.Checked = true;
            checkBoxRemoveClipping.CheckState = CheckState.Checked;
            checkBoxRemoveClipping.Name = "checkBoxRemoveClipping";
            checkBoxRemoveClipping.UseVisualStyleBackColor = true;
            // 
            // checkBoxSimplifyPaths
            // 
            resources.ApplyResources(checkBoxSimplifyPaths, "checkBoxSimplifyPaths");
            checkBoxSimplifyPaths.Name = "checkBoxSimplifyPaths";
            checkBoxSimplifyPaths.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOK
            // 
            resources.ApplyResources(buttonOK, "buttonOK");
            buttonOK.Name = "buttonOK";
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += buttonOK_Click;
            // 
            // PostProcessDialog
            // 
            AcceptButton = buttonOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Controls.Add(checkBoxSimplifyPaths);
            Controls.Add(checkBoxRemoveClipping);
            Controls.Add(checkBoxOptimizeSolid);
            Controls.Add(checkBoxCombineAdjacent);
            Controls.Add(checkBoxStriped);
            Controls.Add(checkBoxWipeouts);
            Controls.Add(labelVersion);
            Controls.Add(comboBoxVersion);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PostProcessDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
