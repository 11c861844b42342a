/*
 * Copies navigation and mouse-wheel zoom preferences between the shared PreferenceKeg store and
 * this panel's controls: LoadSettings fills the controls from the store, and SaveSettings writes
 * each one back. The horizontal-scrollbar checkbox gates the horizontal mouse-wheel checkbox, both
 * when loading and when the user toggles it. Maximum zoom is kept in the store as a factor but
 * shown as a percentage, so it is scaled by 100 in each direction.
 */
using DradeZa;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    public class PreferencePanelNavigation : APreferencePanel
    {
        private IContainer components;
        private GroupBox groupBoxNavigation;
        private CheckBox checkBoxHorizontalScrollbar;
        private CheckBox checkBoxSynchronizeViews;
        private GroupBox groupBoxMouseWheelZoom;
        private NumericUpDown numericUpDownMouseWheelSensitivity;
        private Label labelMouseWheelSensitivity;
        private CheckBox checkBoxInvertMouseWheelZoom;
        private Label labelContinuous;
        private Label labelSingle;
        private ComboBox comboBoxSinglePageZoom;
        private ComboBox comboBoxContinuousPageZoom;
        private CheckBox checkBoxHorizontalMouseWheel;
        private CheckBox checkBoxLockPan;
        private Label labelMaximumZoomPercent;
        private Label labelMaximumZoom;
        private NumericUpDown numericUpDownMaximumZoom;

        public PreferencePanelNavigation()
        {
            InitializeComponent();
        }

        public override string Category
        {
            get
            {
                return global::Mirilix.Redline.Properties.Resources.____();
            }
        }

        internal override void LoadSettings()
        {
            // Each zoom combo is filled with three resource strings, so the stored index must be
            // between -1 and 2, or setting SelectedIndex throws.
            comboBoxSinglePageZoom.SelectedIndex = PreferenceKeg.MouseWheelZoomSingle;
            comboBoxContinuousPageZoom.SelectedIndex = PreferenceKeg.MouseWheelZoomContinuous;
            checkBoxInvertMouseWheelZoom.Checked = PreferenceKeg.MouseWheelInvert;
            // NumericUpDown throws if Value falls outside its Minimum and Maximum, here 1 to 20 as
            // set in InitializeComponent.
            numericUpDownMouseWheelSensitivity.Value = PreferenceKeg.MouseWheelSensitivity;
            checkBoxSynchronizeViews.Checked = PreferenceKeg.SynchronizeViews;
            checkBoxLockPan.Checked = PreferenceKeg.LockPanningInFitWidth;
            bool hasScrollbar = PreferenceKeg.HorizontalScrollbar;
            checkBoxHorizontalScrollbar.Checked = hasScrollbar;
            checkBoxHorizontalMouseWheel.Checked = hasScrollbar
                && PreferenceKeg.HorizontalMouseWheel;
            checkBoxHorizontalMouseWheel.Enabled = hasScrollbar;
            // A stored factor of 64.0 becomes 6400. The control accepts 6400 to 12800, so a stored
            // factor outside 64 to 128 makes this assignment throw.
            numericUpDownMaximumZoom.Value = new decimal(PreferenceKeg.MaximumZoom * 100.0f);
        }

        internal override void SaveSettings()
        {
            PreferenceKeg.MouseWheelZoomSingle = comboBoxSinglePageZoom.SelectedIndex;
            PreferenceKeg.MouseWheelZoomContinuous = comboBoxContinuousPageZoom.SelectedIndex;
            PreferenceKeg.MouseWheelInvert = checkBoxInvertMouseWheelZoom.Checked;
            PreferenceKeg.MouseWheelSensitivity = decimal.ToInt32(numericUpDownMouseWheelSensitivity.Value);
            PreferenceKeg.SynchronizeViews = checkBoxSynchronizeViews.Checked;
            PreferenceKeg.HorizontalScrollbar = checkBoxHorizontalScrollbar.Checked;
            PreferenceKeg.HorizontalMouseWheel = checkBoxHorizontalMouseWheel.Checked;
            PreferenceKeg.LockPanningInFitWidth = checkBoxLockPan.Checked;
            // This is the inverse of the load scaling: 6400 becomes 64.0.
            PreferenceKeg.MaximumZoom = decimal.ToSingle(numericUpDownMaximumZoom.Value) / 100.0f;
        }

        /// <summary>
        /// Unchecking the scrollbar clears and disables the mouse-wheel option. Rechecking only
        /// re-enables it and leaves it unchecked.
        /// </summary>
        private void checkBoxHorizontalScrollbar_CheckedChanged(object pSender, EventArgs e)
        {
            bool enabled = checkBoxHorizontalScrollbar.Checked;
            if (!enabled)
            {
                checkBoxHorizontalMouseWheel.Checked = false;
            }

            checkBoxHorizontalMouseWheel.Enabled = enabled;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelNavigation));
            this.groupBoxNavigation = new System.Windows.Forms.GroupBox();
            this.labelMaximumZoomPercent = new System.Windows.Forms.Label();
            this.labelMaximumZoom = new System.Windows.Forms.Label();
            this.numericUpDownMaximumZoom = new System.Windows.Forms.NumericUpDown();
            this.checkBoxLockPan = new System.Windows.Forms.CheckBox();
            this.checkBoxHorizontalScrollbar = new System.Windows.Forms.CheckBox();
            this.checkBoxSynchronizeViews = new System.Windows.Forms.CheckBox();
            this.groupBoxMouseWheelZoom = new System.Windows.Forms.GroupBox();
            this.checkBoxHorizontalMouseWheel = new System.Windows.Forms.CheckBox();
            this.labelContinuous = new System.Windows.Forms.Label();
            this.labelSingle = new System.Windows.Forms.Label();
            this.comboBoxSinglePageZoom = new System.Windows.Forms.ComboBox();
            this.comboBoxContinuousPageZoom = new System.Windows.Forms.ComboBox();
            this.numericUpDownMouseWheelSensitivity = new System.Windows.Forms.NumericUpDown();
            this.labelMouseWheelSensitivity = new System.Windows.Forms.Label();
            this.checkBoxInvertMouseWheelZoom = new System.Windows.Forms.CheckBox();
            this.groupBoxNavigation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumZoom)).BeginInit();
            this.groupBoxMouseWheelZoom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMouseWheelSensitivity)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxNavigation
            // 
            resources.ApplyResources(this.groupBoxNavigation, "groupBoxNavigationOptions");
            this.groupBoxNavigation.Controls.Add(this.labelMaximumZoomPercent);
            this.groupBoxNavigation.Controls.Add(this.labelMaximumZoom);
            this.groupBoxNavigation.Controls.Add(this.numericUpDownMaximumZoom);
            this.groupBoxNavigation.Controls.Add(this.checkBoxLockPan);
            this.groupBoxNavigation.Controls.Add(this.checkBoxHorizontalScrollbar);
            this.groupBoxNavigation.Controls.Add(this.checkBoxSynchronizeViews);
            this.groupBoxNavigation.Name = "groupBoxNavigationOptions";
            this.groupBoxNavigation.TabStop = false;
            // 
            // labelMaximumZoomPercent
            // 
            resources.ApplyResources(this.labelMaximumZoomPercent, "labelMaximumZoomPercent");
            this.labelMaximumZoomPercent.Name = "labelMaximumZoomPercent";
            // 
            // labelMaximumZoom
            // 
            resources.ApplyResources(this.labelMaximumZoom, "labelMaximumZoom");
            this.labelMaximumZoom.Name = "labelMaximumZoom";
            // 
            // numericUpDownMaximumZoom
            // 
            this.numericUpDownMaximumZoom.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownMaximumZoom, "numericUpDownMaximumZoom");
            this.numericUpDownMaximumZoom.Maximum = new decimal(new int[] {
            12800,
            0,
            0,
            0});
            this.numericUpDownMaximumZoom.Minimum = new decimal(new int[] {
            6400,
            0,
            0,
            0});
            this.numericUpDownMaximumZoom.Name = "numericUpDownMaximumZoom";
            this.numericUpDownMaximumZoom.Value = new decimal(new int[] {
            6400,
            0,
            0,
            0});
            // 
            // checkBoxLockPan
            // 
            resources.ApplyResources(this.checkBoxLockPan, "checkBoxLockPanningInFitWidth");
            this.checkBoxLockPan.Name = "checkBoxLockPanningInFitWidth";
            this.checkBoxLockPan.UseVisualStyleBackColor = true;
            // 
            // checkBoxHorizontalScrollbar
            // 
            resources.ApplyResources(this.checkBoxHorizontalScrollbar, "checkBoxEnableHorizontalScrollbar");
            this.checkBoxHorizontalScrollbar.Name = "checkBoxEnableHorizontalScrollbar";
            this.checkBoxHorizontalScrollbar.UseVisualStyleBackColor = true;
            this.checkBoxHorizontalScrollbar.CheckedChanged += new System.EventHandler(this.checkBoxHorizontalScrollbar_CheckedChanged);
            // 
            // checkBoxSynchronizeViews
            // 
            resources.ApplyResources(this.checkBoxSynchronizeViews, "checkBoxSynchronizeViews");
            this.checkBoxSynchronizeViews.Name = "checkBoxSynchronizeViews";
            this.checkBoxSynchronizeViews.UseVisualStyleBackColor = true;
            // 
            // groupBoxMouseWheelZoom
            // 
            resources.ApplyResources(this.groupBoxMouseWheelZoom, "groupBoxMouseWheel");
            this.groupBoxMouseWheelZoom.Controls.Add(this.checkBoxHorizontalMouseWheel);
            this.groupBoxMouseWheelZoom.Controls.Add(this.labelContinuous);
            this.groupBoxMouseWheelZoom.Controls.Add(this.labelSingle);
            this.groupBoxMouseWheelZoom.Controls.Add(this.comboBoxSinglePageZoom);
            this.groupBoxMouseWheelZoom.Controls.Add(this.comboBoxContinuousPageZoom);
            this.groupBoxMouseWheelZoom.Controls.Add(this.numericUpDownMouseWheelSensitivity);
            this.groupBoxMouseWheelZoom.Controls.Add(this.labelMouseWheelSensitivity);
            this.groupBoxMouseWheelZoom.Controls.Add(this.checkBoxInvertMouseWheelZoom);
            this.groupBoxMouseWheelZoom.Name = "groupBoxMouseWheel";
            this.groupBoxMouseWheelZoom.TabStop = false;
            // 
            // checkBoxHorizontalMouseWheel
            // 
            resources.ApplyResources(this.checkBoxHorizontalMouseWheel, "checkBoxEnableHorizontalMouseWheel");
            this.checkBoxHorizontalMouseWheel.Name = "checkBoxEnableHorizontalMouseWheel";
            this.checkBoxHorizontalMouseWheel.UseVisualStyleBackColor = true;
            // 
            // labelContinuous
            // 
            resources.ApplyResources(this.labelContinuous, "labelContinuousMode");
            this.labelContinuous.Name = "labelContinuousMode";
            // 
            // labelSingle
            // 
            resources.ApplyResources(this.labelSingle, "labelSinglePageZoom");
            this.labelSingle.Name = "labelSinglePageZoom";
            // 
            // comboBoxSinglePageZoom
            // 
            this.comboBoxSinglePageZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSinglePageZoom.FormattingEnabled = true;
            this.comboBoxSinglePageZoom.Items.AddRange(new object[] {
            resources.GetString("comboBoxSinglePageZoom.Items"),
            resources.GetString("comboBoxSinglePageZoom.Items1"),
            resources.GetString("comboBoxSinglePageZoom.Items2")});
            resources.ApplyResources(this.comboBoxSinglePageZoom, "comboBoxSinglePageZoom");
            this.comboBoxSinglePageZoom.Name = "comboBoxSinglePageZoom";
            // 
            // comboBoxContinuousPageZoom
            // 
            this.comboBoxContinuousPageZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContinuousPageZoom.FormattingEnabled = true;
            this.comboBoxContinuousPageZoom.Items.AddRange(new object[] {
            resources.GetString("comboBoxContinuousPageZoom.Items"),
            resources.GetString("comboBoxContinuousPageZoom.Items1"),
            resources.GetString("comboBoxContinuousPageZoom.Items2")});
            resources.ApplyResources(this.comboBoxContinuousPageZoom, "comboBoxContinuousPageZoom");
            this.comboBoxContinuousPageZoom.Name = "comboBoxContinuousPageZoom";
            // 
            // numericUpDownMouseWheelSensitivity
            // 
            resources.ApplyResources(this.numericUpDownMouseWheelSensitivity, "numericUpDownMouseWheelSensitivity");
            this.numericUpDownMouseWheelSensitivity.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDownMouseWheelSensitivity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMouseWheelSensitivity.Name = "numericUpDownMouseWheelSensitivity";
            this.numericUpDownMouseWheelSensitivity.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // labelMouseWheelSensitivity
            // 
            resources.ApplyResources(this.labelMouseWheelSensitivity, "labelMouseWheelSensitivity");
            this.labelMouseWheelSensitivity.Name = "labelMouseWheelSensitivity";
            // 
            // checkBoxInvertMouseWheelZoom
            // 
            resources.ApplyResources(this.checkBoxInvertMouseWheelZoom, "checkBoxInvertMouseWheelZoom");
            this.checkBoxInvertMouseWheelZoom.Name = "checkBoxInvertMouseWheelZoom";
            this.checkBoxInvertMouseWheelZoom.UseVisualStyleBackColor = true;
            // 
            // PreferencePanelNavigation
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxNavigation);
            this.Controls.Add(this.groupBoxMouseWheelZoom);
            this.Name = "PreferencePanelNavigation";
            this.groupBoxNavigation.ResumeLayout(false);
            this.groupBoxNavigation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaximumZoom)).EndInit();
            this.groupBoxMouseWheelZoom.ResumeLayout(false);
            this.groupBoxMouseWheelZoom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMouseWheelSensitivity)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
