/*
 * Edits tablet and pen preferences held in PreferenceKeg. The constructor fills the ink cursor
 * combo with InkCursorItem wrappers, and the get and set helpers move between the selected item
 * and the enum. LoadSettings reads the store and uses TabletUtil capability flags to hide or
 * disable options the machine cannot support. SaveSettings writes every control back. The
 * auto-recognize checkbox enables or disables the tolerance controls, both on load and when the
 * user changes it.
 */
using DradeZa;
using DradeZa.Util;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using InkCursorEnum = DradeZa.PreferenceKeg.InkCursorEnum;

namespace Mirilix.Redline.Dialogs.Preferences.Panels
{
    public class PreferencePanelTablet : APreferencePanel
    {
        private IContainer components;
        private GroupBox groupBoxTablet;
        private CheckBox checkBoxEnableTabletZoom;
        private CheckBox checkBoxEnableTextHighlighting;
        private Label labelPenCommitIntervalMS;
        private NumericUpDown numericUpDownPenCommitInterval;
        private Label labelPenCommitInterval;
        private ComboBox comboBoxPenAutoRecognizeTolerance;
        private Label labelPenAutoRecongizeTolerance;
        private CheckBox checkboxPenAutoRecongizeText;
        private CheckBox cbPressureSensitive;
        private CheckBox cbCopyInkForCompatibility;
        private CheckBox cbEnableRightClickLasso;
        private ComboBox comboBoxInkCursor;
        private Label labelInkCursor;

        public PreferencePanelTablet()
        {
            InitializeComponent();
            // The items are added after InitializeComponent. Selecting index 0 ensures
            // GetInkCursor has an item even if LoadSettings never runs or SetInkCursor finds no
            // match.
            comboBoxInkCursor.Items.Add(new InkCursorItem(InkCursorEnum.Dot));
            comboBoxInkCursor.Items.Add(new InkCursorItem(InkCursorEnum.DynamicCirlce));
            comboBoxInkCursor.Items.Add(new InkCursorItem(InkCursorEnum.OriginalCircle));
            comboBoxInkCursor.SelectedIndex = 0;
        }

        public override string Category
        {
            get
            {
                return global::Mirilix.Redline.Properties.Resources._____();
            }
        }

        /// <summary>
        /// If nothing is selected, the as-cast yields null and reading Cursor throws. The
        /// constructor's initial selection prevents this.
        /// </summary>
        private InkCursorEnum GetInkCursor()
        {
            return (comboBoxInkCursor.SelectedItem as InkCursorItem).Cursor;
        }

        /// <summary>
        /// This is a linear search over the three items. If the value matches none, the current
        /// selection is left unchanged.
        /// </summary>
        private void SetInkCursor(InkCursorEnum pCursor)
        {
            foreach (InkCursorItem item in comboBoxInkCursor.Items)
            {
                if (item.Cursor == pCursor)
                {
                    comboBoxInkCursor.SelectedItem = item;
                    break;
                }
            }
        }

        internal override void LoadSettings()
        {
            checkBoxEnableTabletZoom.Checked = PreferenceKeg.TabletEnableZoomFeature;
            // ink cursor
            SetInkCursor(PreferenceKeg.TabletInkCursor);

            checkBoxEnableTextHighlighting.Checked = PreferenceKeg.EnableTextHighlighting;
            // The control's range is 0 to 5000, with Minimum at its default. A stored value
            // outside that range makes this assignment throw.
            numericUpDownPenCommitInterval.Value = PreferenceKeg.PenCommitInterval;
            // Without the tablet SDK the checkbox is cleared and disabled, so SaveSettings then
            // stores false for this option.
            if (TabletUtil.SupportsTabletSDK)
            {
                cbCopyInkForCompatibility.Checked = PreferenceKeg.CopyInkForCompatibility;
            }
            else
            {
                cbCopyInkForCompatibility.Enabled = false;
                cbCopyInkForCompatibility.Checked = false;
            }
            cbEnableRightClickLasso.Checked = PreferenceKeg.EnableRightClickLasso;
            bool tRecognitionExists = TabletUtil.RECOGNIZER_EXISTS;
            // The chained assignment shows or hides all three recognition controls together, based
            // on whether a recognizer exists.
            comboBoxPenAutoRecognizeTolerance.Visible = labelPenAutoRecongizeTolerance.Visible = checkboxPenAutoRecongizeText.Visible = tRecognitionExists;
            // Forced false when no recognizer exists, so SaveSettings stores false in that case
            // too.
            checkboxPenAutoRecongizeText.Checked = tRecognitionExists && PreferenceKeg.PenAutoRecongnizeText;
            // The tolerance combo has three items, so the stored index must be between -1 and 2.
            comboBoxPenAutoRecognizeTolerance.SelectedIndex = PreferenceKeg.PenAutoRecognizeSensitivity;
            // This repeats the handler's logic, because setting Checked to its current value
            // raises no CheckedChanged event.
            comboBoxPenAutoRecognizeTolerance.Enabled = labelPenAutoRecongizeTolerance.Enabled = checkboxPenAutoRecongizeText.Checked;
            // Only the visibility depends on pressure support. The stored value is still loaded
            // and saved even while the checkbox is hidden.
            cbPressureSensitive.Visible = TabletUtil.SUPPORTS_PRESSURE;
            cbPressureSensitive.Checked = PreferenceKeg.PressureSensitive;
        }

        internal override void SaveSettings()
        {
            PreferenceKeg.TabletEnableZoomFeature = checkBoxEnableTabletZoom.Checked;
            PreferenceKeg.TabletInkCursor = GetInkCursor();
            PreferenceKeg.EnableTextHighlighting = checkBoxEnableTextHighlighting.Checked;
            // The cast truncates the decimal. With the designer's increment of 100, values stay
            // whole unless typed otherwise.
            PreferenceKeg.PenCommitInterval = (int)numericUpDownPenCommitInterval.Value;
            PreferenceKeg.CopyInkForCompatibility = cbCopyInkForCompatibility.Checked;
            PreferenceKeg.EnableRightClickLasso = cbEnableRightClickLasso.Checked;
            PreferenceKeg.PenAutoRecongnizeText = checkboxPenAutoRecongizeText.Checked;
            PreferenceKeg.PenAutoRecognizeSensitivity = comboBoxPenAutoRecognizeTolerance.SelectedIndex;
            PreferenceKeg.PressureSensitive = cbPressureSensitive.Checked;
        }

        private void checkboxPenAutoRecongizeText_CheckedChanged(object pSender, EventArgs e)
        {
            comboBoxPenAutoRecognizeTolerance.Enabled = labelPenAutoRecongizeTolerance.Enabled = checkboxPenAutoRecongizeText.Checked;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelTablet));
            this.groupBoxTablet = new System.Windows.Forms.GroupBox();
            this.comboBoxInkCursor = new System.Windows.Forms.ComboBox();
            this.labelInkCursor = new System.Windows.Forms.Label();
            this.cbEnableRightClickLasso = new System.Windows.Forms.CheckBox();
            this.cbCopyInkForCompatibility = new System.Windows.Forms.CheckBox();
            this.cbPressureSensitive = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableTabletZoom = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableTextHighlighting = new System.Windows.Forms.CheckBox();
            this.labelPenCommitIntervalMS = new System.Windows.Forms.Label();
            this.numericUpDownPenCommitInterval = new System.Windows.Forms.NumericUpDown();
            this.labelPenCommitInterval = new System.Windows.Forms.Label();
            this.comboBoxPenAutoRecognizeTolerance = new System.Windows.Forms.ComboBox();
            this.labelPenAutoRecongizeTolerance = new System.Windows.Forms.Label();
            this.checkboxPenAutoRecongizeText = new System.Windows.Forms.CheckBox();
            this.groupBoxTablet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPenCommitInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxTablet
            // 
            this.groupBoxTablet.Controls.Add(this.comboBoxInkCursor);
            this.groupBoxTablet.Controls.Add(this.labelInkCursor);
            this.groupBoxTablet.Controls.Add(this.cbEnableRightClickLasso);
            this.groupBoxTablet.Controls.Add(this.cbCopyInkForCompatibility);
            this.groupBoxTablet.Controls.Add(this.cbPressureSensitive);
            this.groupBoxTablet.Controls.Add(this.checkBoxEnableTabletZoom);
            this.groupBoxTablet.Controls.Add(this.checkBoxEnableTextHighlighting);
            this.groupBoxTablet.Controls.Add(this.labelPenCommitIntervalMS);
            this.groupBoxTablet.Controls.Add(this.numericUpDownPenCommitInterval);
            this.groupBoxTablet.Controls.Add(this.labelPenCommitInterval);
            this.groupBoxTablet.Controls.Add(this.comboBoxPenAutoRecognizeTolerance);
            this.groupBoxTablet.Controls.Add(this.labelPenAutoRecongizeTolerance);
            this.groupBoxTablet.Controls.Add(this.checkboxPenAutoRecongizeText);
            resources.ApplyResources(this.groupBoxTablet, "groupBoxTablet");
            this.groupBoxTablet.Name = "groupBoxTablet";
            this.groupBoxTablet.TabStop = false;
            // 
            // comboBoxInkCursor
            // 
            this.comboBoxInkCursor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxInkCursor.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxInkCursor, "comboBoxInkCursor");
            this.comboBoxInkCursor.Name = "comboBoxInkCursor";
            // 
            // labelInkCursor
            // 
            resources.ApplyResources(this.labelInkCursor, "labelInkCursor");
            this.labelInkCursor.Name = "labelInkCursor";
            // 
            // cbEnableRightClickLasso
            // 
            resources.ApplyResources(this.cbEnableRightClickLasso, "checkBoxEnableRightClickLasso");
            this.cbEnableRightClickLasso.Name = "checkBoxEnableRightClickLasso";
            this.cbEnableRightClickLasso.UseVisualStyleBackColor = true;
            // 
            // cbCopyInkForCompatibility
            // 
            resources.ApplyResources(this.cbCopyInkForCompatibility, "checkBoxCopyInkForCompatibility");
            this.cbCopyInkForCompatibility.Name = "checkBoxCopyInkForCompatibility";
            this.cbCopyInkForCompatibility.UseVisualStyleBackColor = true;
            // 
            // cbPressureSensitive
            // 
            resources.ApplyResources(this.cbPressureSensitive, "checkBoxPressureSensitive");
            this.cbPressureSensitive.Name = "checkBoxPressureSensitive";
            this.cbPressureSensitive.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableTabletZoom
            // 
            resources.ApplyResources(this.checkBoxEnableTabletZoom, "checkBoxEnableTabletZoom");
            this.checkBoxEnableTabletZoom.Name = "checkBoxEnableTabletZoom";
            this.checkBoxEnableTabletZoom.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableTextHighlighting
            // 
            resources.ApplyResources(this.checkBoxEnableTextHighlighting, "checkBoxEnableTextHighlighting");
            this.checkBoxEnableTextHighlighting.Name = "checkBoxEnableTextHighlighting";
            this.checkBoxEnableTextHighlighting.UseVisualStyleBackColor = true;
            // 
            // labelPenCommitIntervalMS
            // 
            resources.ApplyResources(this.labelPenCommitIntervalMS, "labelPenCommitIntervalMS");
            this.labelPenCommitIntervalMS.Name = "labelPenCommitIntervalMS";
            // 
            // numericUpDownPenCommitInterval
            // 
            this.numericUpDownPenCommitInterval.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            resources.ApplyResources(this.numericUpDownPenCommitInterval, "numericUpDownPenCommitInterval");
            this.numericUpDownPenCommitInterval.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.numericUpDownPenCommitInterval.Name = "numericUpDownPenCommitInterval";
            // 
            // labelPenCommitInterval
            // 
            resources.ApplyResources(this.labelPenCommitInterval, "labelPenCommitInterval");
            this.labelPenCommitInterval.Name = "labelPenCommitInterval";
            // 
            // comboBoxPenAutoRecognizeTolerance
            // 
            this.comboBoxPenAutoRecognizeTolerance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPenAutoRecognizeTolerance.FormattingEnabled = true;
            this.comboBoxPenAutoRecognizeTolerance.Items.AddRange(new object[] {
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items1"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items2")});
            resources.ApplyResources(this.comboBoxPenAutoRecognizeTolerance, "comboBoxPenAutoRecognizeTolerance");
            this.comboBoxPenAutoRecognizeTolerance.Name = "comboBoxPenAutoRecognizeTolerance";
            // 
            // labelPenAutoRecongizeTolerance
            // 
            resources.ApplyResources(this.labelPenAutoRecongizeTolerance, "labelPenAutoRecongizeTolerance");
            this.labelPenAutoRecongizeTolerance.Name = "labelPenAutoRecongizeTolerance";
            // 
            // checkboxPenAutoRecongizeText
            // 
            resources.ApplyResources(this.checkboxPenAutoRecongizeText, "checkBoxPenAutoRecongizeText");
            this.checkboxPenAutoRecongizeText.Name = "checkBoxPenAutoRecongizeText";
            this.checkboxPenAutoRecongizeText.UseVisualStyleBackColor = true;
            this.checkboxPenAutoRecongizeText.CheckedChanged += new System.EventHandler(this.checkboxPenAutoRecongizeText_CheckedChanged);
            // 
            // PreferencePanelTablet
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxTablet);
            this.Name = "PreferencePanelTablet";
            this.groupBoxTablet.ResumeLayout(false);
            this.groupBoxTablet.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPenCommitInterval)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Pairs an ink cursor value with its display text. The ComboBox shows items through
        /// ToString, and GetInkCursor reads Cursor back.
        /// </summary>
        private class InkCursorItem
        {
            private InkCursorEnum cursor;

            public InkCursorItem(InkCursorEnum pCursor)
            {
                cursor = pCursor;
            }

            public InkCursorEnum Cursor
            {
                get { return cursor; }
            }

            public override string ToString()
            {
                switch (cursor)
                {
                    case InkCursorEnum.Dot:
                        return global::Mirilix.Redline.Properties.Resources._______();

                    case InkCursorEnum.DynamicCirlce:
                        return global::Mirilix.Redline.Properties.Resources._____________();
                    case InkCursorEnum.OriginalCircle:
                        return global::Mirilix.Redline.Properties.Resources._________();
                }

                // A fallback string for any enum value outside the three cases listed.
                return global::Mirilix.Redline.Properties.Resources._();
            }
        }
    }
}
