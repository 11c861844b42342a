/*
 * A preferences panel for pen, tablet and touch settings. The constructor fills the ink-cursor and
 * touch pan/zoom combos and selects their first entries. LoadSettings copies values from
 * WinPreferencesBase.Keg into the controls, hiding or disabling controls that TabletUtil reports
 * as unsupported. SaveSettings writes every control back, including hidden ones. The sensitivity
 * and touch combos are read and written by index cast to and from enums, so the order of their
 * items must match the enum values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;

using Mirilix.Utilities.GUI.Support;
using DradeZa.Util;
using Mirilix.Windows.PDF;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public class PreferencePanelTablet : APreferencePanel
    {
        public PreferencePanelTablet()
            : base()
        {
            InitializeComponent();

            // Each entry wraps an enum value, and the combo shows its ToString text. Selecting
            // index 0 gives the InkCursor getter a non-null item before LoadSettings runs.
            mComboBoxInkCursor.Items.Add(new InkCursorItem(WinPreferencesBase.InkCursorEnum.Default));
            mComboBoxInkCursor.Items.Add(new InkCursorItem(WinPreferencesBase.InkCursorEnum.TabletPC));
            mComboBoxInkCursor.Items.Add(new InkCursorItem(WinPreferencesBase.InkCursorEnum.None));
            mComboBoxInkCursor.SelectedIndex = 0;

            // The three strings are matched by index to TabletTouchMode values in LoadSettings and
            // SaveSettings, so the order must follow that enum.
            mComboTouchPanZoom.Items.Add(Properties.Resources.StrAuto);
            mComboTouchPanZoom.Items.Add(Properties.Resources.StrPreferenceTabletTouchPanZoomOff);
            mComboTouchPanZoom.Items.Add(Properties.Resources.StrPreferenceTabletTouchPanZoomOn);
            mComboTouchPanZoom.SelectedIndex = 0;
        }

        #region PreferencePanel Overrides
        public override String Category
        {
            get { return Properties.Resources.StrPreferencePanelTablet; }
        }

        public override String Key
        {
            get { return "Tablet"; }
        }
        #endregion

        #region Private Methods

        // properties
        private WinPreferencesBase.InkCursorEnum InkCursor { get { return (mComboBoxInkCursor.SelectedItem as InkCursorItem).Cursor; } set { foreach (InkCursorItem item in mComboBoxInkCursor.Items) { if (item.Cursor == value) { mComboBoxInkCursor.SelectedItem = item; break; } } } }

        #endregion

        #region Load/Save Methods
        public override void LoadSettings()
        {
            mChkEnableTabletZoom.Checked = WinPreferencesBase.Keg.TabletEnableZoomFeature;
            this.InkCursor = WinPreferencesBase.Keg.TabletInkCursor;

            mCheckEnableTextHighlighting.Checked = WinPreferencesBase.Keg.EnableTextHighlighting;
            // The designer sets a step of 100 and a maximum of 5000, with NumericUpDown's default
            // minimum of 0; assigning a stored value outside that range throws
            // ArgumentOutOfRangeException.
            mPenCommitIntervalUpDown.Value = WinPreferencesBase.Keg.PenCommitInterval;

            if (TabletUtil.SupportsTabletSDK)
            {
                mCheckCopyInkForCompatibility.Checked = WinPreferencesBase.Keg.CopyInkForCompatibility;
            }
            else
            {
                // Without the tablet SDK, the box is disabled and unchecked, so SaveSettings
                // stores false for this setting.
                mCheckCopyInkForCompatibility.Enabled = false;
                mCheckCopyInkForCompatibility.Checked = false;
            }

            mCheckBoxEnableRightClickLasso.Checked = WinPreferencesBase.Keg.EnableRightClickLasso;

            bool recognizerAvailable = TabletUtil.RECOGNIZER_EXISTS;
            mComboBoxPenSensitivity.Visible = mLabelPenAutoRecforizeTolerance.Visible = mCheckBoxPenAutoRecongnize.Visible = recognizerAvailable;
            // Stays unchecked when no recognizer exists, so saving then writes false, whatever was
            // stored before.
            mCheckBoxPenAutoRecongnize.Checked = recognizerAvailable && WinPreferencesBase.Keg.PenAutoRecongnizeText;
            // The stored sensitivity is used as a combo index, so it must be 0, 1 or 2 to match
            // the three resource items.
            mComboBoxPenSensitivity.SelectedIndex = (int)WinPreferencesBase.Keg.PenAutoRecognizeSensitivity;
            // Needed because setting Checked above raises CheckedChanged only when the value
            // actually changes, so the handler alone would not set the initial enabled state.
            mComboBoxPenSensitivity.Enabled = mLabelPenAutoRecforizeTolerance.Enabled = mCheckBoxPenAutoRecongnize.Checked;
            
            // When no tablet is detected, the box is hidden, but its stored value is still loaded
            // here and saved later.
            mCheckBoxUseIntegratedTabletInputPanel.Visible = TabletUtil.HAS_TABLET;
            mCheckBoxUseIntegratedTabletInputPanel.Checked = WinPreferencesBase.Keg.UseIntegratedTIP;
            mCheckBoxPressureSensitive.Visible = TabletUtil.SUPPORTS_PRESSURE;
            mCheckBoxPressureSensitive.Checked = WinPreferencesBase.Keg.PressureSensitive;

            if (TabletUtil.SupportsPointerApi)
            {
                mComboTouchPanZoom.SelectedIndex = (int)WinPreferencesBase.Keg.TabletTouchPanZoom;
            }
            else
            {
                // When hidden, the combo keeps the index 0 set in the constructor, so SaveSettings
                // stores the TabletTouchMode value 0.
                mComboTouchPanZoom.Visible = false;
                mLblTouchPanZoom.Visible = false;
            }

            mCheckBoxScaleEraser.Checked = WinPreferencesBase.Keg.EraserScaleWithZoom;
            
        }

        public override void SaveSettings()
        {
            WinPreferencesBase.Keg.TabletEnableZoomFeature = mChkEnableTabletZoom.Checked;
            WinPreferencesBase.Keg.TabletInkCursor = this.InkCursor;

            WinPreferencesBase.Keg.EnableTextHighlighting = mCheckEnableTextHighlighting.Checked;
            // The decimal value is cast to int, which drops any fractional part.
            WinPreferencesBase.Keg.PenCommitInterval = (int)mPenCommitIntervalUpDown.Value;
            WinPreferencesBase.Keg.CopyInkForCompatibility = mCheckCopyInkForCompatibility.Checked;

            WinPreferencesBase.Keg.EnableRightClickLasso = mCheckBoxEnableRightClickLasso.Checked;
            WinPreferencesBase.Keg.PenAutoRecongnizeText = mCheckBoxPenAutoRecongnize.Checked;
            // The selected index becomes a SensitivityEnu value, so item 0 maps to value 0, and so
            // on.
            WinPreferencesBase.Keg.PenAutoRecognizeSensitivity = (WinPreferencesBase.SensitivityEnu)mComboBoxPenSensitivity.SelectedIndex;

            WinPreferencesBase.Keg.UseIntegratedTIP = mCheckBoxUseIntegratedTabletInputPanel.Checked;
            WinPreferencesBase.Keg.PressureSensitive = mCheckBoxPressureSensitive.Checked;

            // The index is cast directly to TabletTouchMode, in the order of the constructor's
            // three items.
            WinPreferencesBase.Keg.TabletTouchPanZoom = (WinPreferencesBase.TabletTouchMode)mComboTouchPanZoom.SelectedIndex;

            WinPreferencesBase.Keg.EraserScaleWithZoom = mCheckBoxScaleEraser.Checked;
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Keeps the sensitivity combo and its label enabled only while auto-recognition is
        /// checked.
        /// </summary>
        private void mCheckBoxPenAutoRecongnize_CheckedChanged(object sender, EventArgs e)
        {
            mComboBoxPenSensitivity.Enabled = mLabelPenAutoRecforizeTolerance.Enabled = mCheckBoxPenAutoRecongnize.Checked;
        }
        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
 new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelTablet));
            this.mGroupBoxTablet = new System.Windows.Forms.GroupBox();
            this.mComboTouchPanZoom = new System.Windows.Forms.ComboBox();
            this.mLblTouchPanZoom = new System.Windows.Forms.Label();
            this.mCheckBoxUseIntegratedTabletInputPanel = new System.Windows.Forms.CheckBox();
            this.mComboBoxInkCursor = new System.Windows.Forms.ComboBox();
            this.mLabelInkCursor = new System.Windows.Forms.Label();
            this.mCheckBoxEnableRightClickLasso = new System.Windows.Forms.CheckBox();
            this.mCheckCopyInkForCompatibility = new System.Windows.Forms.CheckBox();
            this.mCheckBoxPressureSensitive = new System.Windows.Forms.CheckBox();
            this.mChkEnableTabletZoom = new System.Windows.Forms.CheckBox();
            this.mCheckEnableTextHighlighting = new System.Windows.Forms.CheckBox();
            this.mLabelPenCommitInterval2 = new System.Windows.Forms.Label();
            this.mPenCommitIntervalUpDown = new System.Windows.Forms.NumericUpDown();
            this.mLabelPenCommitInterval = new System.Windows.Forms.Label();
            this.mComboBoxPenSensitivity = new System.Windows.Forms.ComboBox();
            this.mLabelPenAutoRecforizeTolerance = new System.Windows.Forms.Label();
            this.mCheckBoxPenAutoRecongnize = new System.Windows.Forms.CheckBox();
            this.mCheckBoxScaleEraser = new System.Windows.Forms.CheckBox();
            this.mGroupBoxTablet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPenCommitIntervalUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // mGroupBoxTablet
            // 
            this.mGroupBoxTablet.Controls.Add(this.mCheckBoxScaleEraser);
            this.mGroupBoxTablet.Controls.Add(this.mComboTouchPanZoom);
            this.mGroupBoxTablet.Controls.Add(this.mLblTouchPanZoom);
            this.mGroupBoxTablet.Controls.Add(this.mCheckBoxUseIntegratedTabletInputPanel);
            this.mGroupBoxTablet.Controls.Add(this.mComboBoxInkCursor);
            this.mGroupBoxTablet.Controls.Add(this.mLabelInkCursor);
            this.mGroupBoxTablet.Controls.Add(this.mCheckBoxEnableRightClickLasso);
            this.mGroupBoxTablet.Controls.Add(this.mCheckCopyInkForCompatibility);
            this.mGroupBoxTablet.Controls.Add(this.mCheckBoxPressureSensitive);
            this.mGroupBoxTablet.Controls.Add(this.mChkEnableTabletZoom);
            this.mGroupBoxTablet.Controls.Add(this.mCheckEnableTextHighlighting);
            this.mGroupBoxTablet.Controls.Add(this.mLabelPenCommitInterval2);
            this.mGroupBoxTablet.Controls.Add(this.mPenCommitIntervalUpDown);
            this.mGroupBoxTablet.Controls.Add(this.mLabelPenCommitInterval);
            this.mGroupBoxTablet.Controls.Add(this.mComboBoxPenSensitivity);
            this.mGroupBoxTablet.Controls.Add(this.mLabelPenAutoRecforizeTolerance);
            this.mGroupBoxTablet.Controls.Add(this.mCheckBoxPenAutoRecongnize);
            resources.ApplyResources(this.mGroupBoxTablet, "groupBoxTablet");
            this.mGroupBoxTablet.Name = "groupBoxTablet";
            this.mGroupBoxTablet.TabStop = false;
            // 
            // mComboTouchPanZoom
            // 
            this.mComboTouchPanZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mComboTouchPanZoom.FormattingEnabled = true;
            resources.ApplyResources(this.mComboTouchPanZoom, "comboTouchPanZoom");
            this.mComboTouchPanZoom.Name = "comboTouchPanZoom";
            // 
            // mLblTouchPanZoom
            // 
            resources.ApplyResources(this.mLblTouchPanZoom, "lblTouchPanZoom");
            this.mLblTouchPanZoom.Name = "lblTouchPanZoom";
            // 
            // mCheckBoxUseIntegratedTabletInputPanel
            // 
            resources.ApplyResources(this.mCheckBoxUseIntegratedTabletInputPanel, "checkBoxUseIntegratedTabletInputPanel");
            this.mCheckBoxUseIntegratedTabletInputPanel.Name = "checkBoxUseIntegratedTabletInputPanel";
            this.mCheckBoxUseIntegratedTabletInputPanel.UseVisualStyleBackColor = true;
            // 
            // mComboBoxInkCursor
            // 
            this.mComboBoxInkCursor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mComboBoxInkCursor.FormattingEnabled = true;
            resources.ApplyResources(this.mComboBoxInkCursor, "comboBoxInkCursor");
            this.mComboBoxInkCursor.Name = "comboBoxInkCursor";
            // 
            // mLabelInkCursor
            // 
            resources.ApplyResources(this.mLabelInkCursor, "labelInkCursor");
            this.mLabelInkCursor.Name = "labelInkCursor";
            // 
            // mCheckBoxEnableRightClickLasso
            // 
            resources.ApplyResources(this.mCheckBoxEnableRightClickLasso, "checkBoxEnableRightClickLasso");
            this.mCheckBoxEnableRightClickLasso.Name = "checkBoxEnableRightClickLasso";
            this.mCheckBoxEnableRightClickLasso.UseVisualStyleBackColor = true;
            // 
            // mCheckCopyInkForCompatibility
            // 
            resources.ApplyResources(this.mCheckCopyInkForCompatibility, "checkBoxCopyInkForCompatibility");
            this.mCheckCopyInkForCompatibility.Name = "checkBoxCopyInkForCompatibility";
            this.mCheckCopyInkForCompatibility.UseVisualStyleBackColor = true;
            // 
            // mCheckBoxPressureSensitive
            // 
            resources.ApplyResources(this.mCheckBoxPressureSensitive, "checkBoxPressureSensitive");
            this.mCheckBoxPressureSensitive.Name = "checkBoxPressureSensitive";
            this.mCheckBoxPressureSensitive.UseVisualStyleBackColor = true;
            // 
            // mChkEnableTabletZoom
            // 
            resources.ApplyResources(this.mChkEnableTabletZoom, "checkBoxEnableTabletZoom");
            this.mChkEnableTabletZoom.Name = "checkBoxEnableTabletZoom";
            this.mChkEnableTabletZoom.UseVisualStyleBackColor = true;
            // 
            // mCheckEnableTextHighlighting
            // 
            resources.ApplyResources(this.mCheckEnableTextHighlighting, "checkBoxEnableTextHighlighting");
            this.mCheckEnableTextHighlighting.Name = "checkBoxEnableTextHighlighting";
            this.mCheckEnableTextHighlighting.UseVisualStyleBackColor = true;
            // 
            // mLabelPenCommitInterval2
            // 
            resources.ApplyResources(this.mLabelPenCommitInterval2, "labelPenCommitIntervalMS");
            this.mLabelPenCommitInterval2.Name = "labelPenCommitIntervalMS";
            // 
            // mPenCommitIntervalUpDown
            // 
            this.mPenCommitIntervalUpDown.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            resources.ApplyResources(this.mPenCommitIntervalUpDown, "numericUpDownPenCommitInterval");
            this.mPenCommitIntervalUpDown.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.mPenCommitIntervalUpDown.Name = "numericUpDownPenCommitInterval";
            // 
            // mLabelPenCommitInterval
            // 
            resources.ApplyResources(this.mLabelPenCommitInterval, "labelPenCommitInterval");
            this.mLabelPenCommitInterval.Name = "labelPenCommitInterval";
            // 
            // mComboBoxPenSensitivity
            // 
            this.mComboBoxPenSensitivity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mComboBoxPenSensitivity.FormattingEnabled = true;
            this.mComboBoxPenSensitivity.Items.AddRange(new object[] {
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items1"),
            resources.GetString("comboBoxPenAutoRecognizeTolerance.Items2")});
            resources.ApplyResources(this.mComboBoxPenSensitivity, "comboBoxPenAutoRecognizeTolerance");
            this.mComboBoxPenSensitivity.Name = "comboBoxPenAutoRecognizeTolerance";
            // 
            // mLabelPenAutoRecforizeTolerance
            // 
            resources.ApplyResources(this.mLabelPenAutoRecforizeTolerance, "labelPenAutoRecongizeTolerance");
            this.mLabelPenAutoRecforizeTolerance.Name = "labelPenAutoRecongizeTolerance";
            // 
            // mCheckBoxPenAutoRecongnize
            // 
            resources.ApplyResources(this.mCheckBoxPenAutoRecongnize, "checkBoxPenAutoRecongizeText");
            this.mCheckBoxPenAutoRecongnize.Name = "checkBoxPenAutoRecongizeText";
            this.mCheckBoxPenAutoRecongnize.UseVisualStyleBackColor = true;
            this.mCheckBoxPenAutoRecongnize.CheckedChanged += new System.EventHandler(this.mCheckBoxPenAutoRecongnize_CheckedChanged);
            // 
            // mCheckBoxScaleEraser
            // 
            resources.ApplyResources(this.mCheckBoxScaleEraser, "checkBoxScaleEraser");
            this.mCheckBoxScaleEraser.Name = "checkBoxScaleEraser";
            this.mCheckBoxScaleEraser.UseVisualStyleBackColor = true;
            // 
            // PreferencePanelTablet
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mGroupBoxTablet);
            this.Name = "PreferencePanelTablet";
            this.mGroupBoxTablet.ResumeLayout(false);
            this.mGroupBoxTablet.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mPenCommitIntervalUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Wraps an ink-cursor enum value so the combo can show its localized name through ToString
        /// while the InkCursor property reads the value back.
        /// </summary>
        private class InkCursorItem
        {
            // state
            private WinPreferencesBase.InkCursorEnum mInkCursor;

            public InkCursorItem(WinPreferencesBase.InkCursorEnum aCursor)
            {
                mInkCursor = aCursor;
            }

            public WinPreferencesBase.InkCursorEnum Cursor { get { return mInkCursor; } }

            public override string ToString()
            {
                switch (mInkCursor)
                {
                    // Default and any value not listed share the StrDefault label.
                    case WinPreferencesBase.InkCursorEnum.Default:
                        // fall thru
                    default:
                        return Properties.Resources.StrDefault;
                    case WinPreferencesBase.InkCursorEnum.TabletPC:
                        return Properties.Resources.StrTabletPC;
                    case WinPreferencesBase.InkCursorEnum.None:
                        return Properties.Resources.StrNone;
                }
            }
        }

        // panel
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox mGroupBoxTablet;
        private System.Windows.Forms.CheckBox mCheckBoxEnableRightClickLasso;
        private System.Windows.Forms.CheckBox mCheckCopyInkForCompatibility;
        private System.Windows.Forms.Label mLabelPenCommitInterval2;
        private System.Windows.Forms.NumericUpDown mPenCommitIntervalUpDown;
        private System.Windows.Forms.Label mLabelPenCommitInterval;
        private System.Windows.Forms.ComboBox mComboBoxPenSensitivity;
        private System.Windows.Forms.Label mLabelPenAutoRecforizeTolerance;
        private System.Windows.Forms.CheckBox mCheckBoxPenAutoRecongnize;
        private System.Windows.Forms.CheckBox mChkEnableTabletZoom;
        private System.Windows.Forms.CheckBox mCheckEnableTextHighlighting;
        private System.Windows.Forms.ComboBox mComboBoxInkCursor;
        private System.Windows.Forms.Label mLabelInkCursor;
        private System.Windows.Forms.CheckBox mCheckBoxUseIntegratedTabletInputPanel;
        private CheckBox mCheckBoxPressureSensitive;
        private ComboBox mComboTouchPanZoom;
        private Label mLblTouchPanZoom;
        private CheckBox mCheckBoxScaleEraser;
        #endregion
    }
}
