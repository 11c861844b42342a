/*
 * A settings panel for navigation and mouse-wheel preferences. The constructor builds the
 * controls, fills the sync-mode combo with two SyncModeItem wrappers and selects Document, so
 * SyncMode can be read before LoadSettings runs. LoadSettings copies DradeZa.APreferences.Keg
 * values into the controls, disables the scrollbar options in full screen and hides the 3D-mouse
 * option when no such input exists. SaveSettings writes every control back. The horizontal
 * mouse-wheel option depends on the horizontal-scrollbar option, and both LoadSettings and the
 * scrollbar CheckedChanged handler enforce this.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using Mirilix.Properties;
using Mirilix.Core.Utilities;

namespace Mirilix.Framework.Dialogs.Preferences.Panels {
    public class PreferencePanelNavigation : APreferencePanel {

        /// <summary>
        /// Wraps an enum value so the combo displays localized text through ToString while SyncMode
        /// still reads the enum back from the selected item.
        /// </summary>
        private class SyncModeItem {
            public SyncModeItem(DradeZa.APreferences.SynchronizeViewsModeEnum pValue) {
                Value = pValue;
            }
            public DradeZa.APreferences.SynchronizeViewsModeEnum Value {
                get;
                private set;
            }

            /// <summary>
            /// Any value other than Page or Document falls back to the Document text.
            /// </summary>
            public override string ToString() {
                switch (Value) {
                    case DradeZa.APreferences.SynchronizeViewsModeEnum.Document:
                        return Mirilix.Properties.Resources.StrDocument;
                    case DradeZa.APreferences.SynchronizeViewsModeEnum.Page:
                        return Mirilix.Properties.Resources.StrPage;
                }
                return Mirilix.Properties.Resources.StrDocument;
            }
        }

        public PreferencePanelNavigation() {
            InitializeComponent();
            comboBoxSyncMode.Items.Add(new SyncModeItem(DradeZa.APreferences.SynchronizeViewsModeEnum.Document));
            comboBoxSyncMode.Items.Add(new SyncModeItem(DradeZa.APreferences.SynchronizeViewsModeEnum.Page));

            // Selecting an item here keeps SelectedItem non-null; the SyncMode getter dereferences
            // it without a check.
            SyncMode = DradeZa.APreferences.SynchronizeViewsModeEnum.Document;
        }

        public override string Category {
            get {
                return Resources.StrPreferencePanelNavigation;
            }
        }

        /// <summary>
        /// The getter casts with as and reads Value, so an empty selection would throw
        /// NullReferenceException. The setter leaves the selection unchanged when no item holds the
        /// given value.
        /// </summary>
        private DradeZa.APreferences.SynchronizeViewsModeEnum SyncMode {
            get { return (comboBoxSyncMode.SelectedItem as SyncModeItem).Value; }
            set { 
                foreach(SyncModeItem lItem in comboBoxSyncMode.Items){
                    if(lItem.Value == value){
                        comboBoxSyncMode.SelectedItem = lItem;
                        break;
                    }
                }
            }
        }

        public override string Key {
            get {
                return "Navigation";
            }
        }
        public override void LoadSettings() {
            // The enum's integer value is used as a list index. Each zoom combo gets two resource
            // strings, so valid values are 0 and 1; any other index makes the SelectedIndex setter
            // throw. SaveSettings casts the index back the same way.
            comboBoxSinglePageZoom.SelectedIndex = (int)DradeZa.APreferences.Keg.MouseWheelZoomSingle;
            comboBoxContinuousPageZoom.SelectedIndex = (int)DradeZa.APreferences.Keg.MouseWheelZoomContinuous;
            checkBoxInvertMouseWheelZoom.Checked = DradeZa.APreferences.Keg.MouseWheelInvert;
            // The spinner's Minimum and Maximum are set to 1 and 20 after ApplyResources, so a
            // stored value outside 1..20 throws on assignment.
            numericUpDownMouseWheelSensitivity.Value = DradeZa.APreferences.Keg.MouseWheelSensitivity;
            checkBoxSynchronizeViews.Checked = DradeZa.APreferences.Keg.SynchronizeViews;
            SyncMode = DradeZa.APreferences.Keg.SynchronizeViewsMode;

            checkBoxLockPanningInFitWidth.Checked = DradeZa.APreferences.Keg.LockPanningInFitWidth;

            bool lTempBool = DradeZa.APreferences.Keg.HorizontalScrollbar;
            checkBoxEnableHorizontalScrollbar.Checked = lTempBool;
            checkBoxEnableHorizontalMouseWheel.Checked = lTempBool && DradeZa.APreferences.Keg.HorizontalMouseWheel;
            checkBoxEnableHorizontalMouseWheel.Enabled = lTempBool;
            checkBoxShowVScrollbarOnLeft.Checked = DradeZa.APreferences.Keg.ShowVerticalScrollbarOnLeft;

            // Disable these checkboxes if we the scrollbars aren't enabled in FullScreen mode
            if (Redline.FullScreen) {
                checkBoxEnableHorizontalScrollbar.Enabled = false;
                checkBoxShowVScrollbarOnLeft.Enabled = false;
            } else {
                checkBoxEnableHorizontalScrollbar.Enabled = true;
                checkBoxShowVScrollbarOnLeft.Enabled = true;
            }

            checkBoxFullscreenCrosshair.Checked = DradeZa.APreferences.Keg.MouseCrosshairs;
            checkBox3DMouseActive.Checked = DradeZa.APreferences.Keg.Mouse3D;
            // A hidden 3D-mouse box is still loaded and saved.
            checkBox3DMouseActive.Visible = Redline.Core.InputManager.Input3D.Exists;
        }

        public override void SaveSettings() {
            DradeZa.APreferences.Keg.MouseWheelZoomSingle = (DradeZa.APreferences.MouseWheelZoomEnum)comboBoxSinglePageZoom.SelectedIndex;
            DradeZa.APreferences.Keg.MouseWheelZoomContinuous = (DradeZa.APreferences.MouseWheelZoomEnum)comboBoxContinuousPageZoom.SelectedIndex;
            DradeZa.APreferences.Keg.MouseWheelInvert = checkBoxInvertMouseWheelZoom.Checked;
            // decimal.ToInt32 truncates toward zero.
            DradeZa.APreferences.Keg.MouseWheelSensitivity = decimal.ToInt32(numericUpDownMouseWheelSensitivity.Value);
            DradeZa.APreferences.Keg.SynchronizeViews = checkBoxSynchronizeViews.Checked;
            DradeZa.APreferences.Keg.SynchronizeViewsMode = SyncMode;
            
            DradeZa.APreferences.Keg.HorizontalScrollbar = checkBoxEnableHorizontalScrollbar.Checked;
            DradeZa.APreferences.Keg.ShowVerticalScrollbarOnLeft = checkBoxShowVScrollbarOnLeft.Checked;
            // Cannot be true unless the scrollbar box is checked, because the handler and
            // LoadSettings both clear it otherwise.
            DradeZa.APreferences.Keg.HorizontalMouseWheel = checkBoxEnableHorizontalMouseWheel.Checked;
            DradeZa.APreferences.Keg.LockPanningInFitWidth = checkBoxLockPanningInFitWidth.Checked;

            DradeZa.APreferences.Keg.Mouse3D = checkBox3DMouseActive.Checked;                     
            DradeZa.APreferences.Keg.MouseCrosshairs = checkBoxFullscreenCrosshair.Checked;           
        }

        /// <summary>
        /// Unchecking the scrollbar clears and disables the wheel option. Checking it re-enables
        /// the wheel box without re-checking it.
        /// </summary>
        private void checkBoxEnableHorizontalScrollbar_CheckedChanged(object sender, EventArgs e) {
            bool lCheck = checkBoxEnableHorizontalScrollbar.Checked;
            if (!lCheck) {
                checkBoxEnableHorizontalMouseWheel.Checked = false;
            }
            checkBoxEnableHorizontalMouseWheel.Enabled = lCheck;            
        }

        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }      
        /// <summary>
        /// The sync and zoom combos use DropDownList style, so only listed items can be selected.
        /// Sensitivity starts at 5 within the range 1..20.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new  System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelNavigation));
            this.groupBoxNavigationOptions = new System.Windows.Forms.GroupBox();
            this.comboBoxSyncMode = new System.Windows.Forms.ComboBox();
            this.labelSyncMode = new System.Windows.Forms.Label();
            this.checkBoxShowVScrollbarOnLeft = new System.Windows.Forms.CheckBox();
            this.checkBox3DMouseActive = new System.Windows.Forms.CheckBox();
            this.checkBoxLockPanningInFitWidth = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableHorizontalScrollbar = new System.Windows.Forms.CheckBox();
            this.checkBoxSynchronizeViews = new System.Windows.Forms.CheckBox();
            this.groupBoxMouseWheel = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableHorizontalMouseWheel = new System.Windows.Forms.CheckBox();
            this.labelContinuousMode = new System.Windows.Forms.Label();
            this.labelSinglePageZoom = new System.Windows.Forms.Label();
            this.comboBoxSinglePageZoom = new System.Windows.Forms.ComboBox();
            this.comboBoxContinuousPageZoom = new System.Windows.Forms.ComboBox();
            this.numericUpDownMouseWheelSensitivity = new System.Windows.Forms.NumericUpDown();
            this.labelMouseWheelSensitivity = new System.Windows.Forms.Label();
            this.checkBoxInvertMouseWheelZoom = new System.Windows.Forms.CheckBox();
            this.checkBoxFullscreenCrosshair = new System.Windows.Forms.CheckBox();
            this.groupBoxNavigationOptions.SuspendLayout();
            this.groupBoxMouseWheel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMouseWheelSensitivity)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxNavigationOptions
            // 
            resources.ApplyResources(this.groupBoxNavigationOptions, "groupBoxNavigationOptions");
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxFullscreenCrosshair);
            this.groupBoxNavigationOptions.Controls.Add(this.comboBoxSyncMode);
            this.groupBoxNavigationOptions.Controls.Add(this.labelSyncMode);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxShowVScrollbarOnLeft);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBox3DMouseActive);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxLockPanningInFitWidth);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxEnableHorizontalScrollbar);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxSynchronizeViews);
            this.groupBoxNavigationOptions.Name = "groupBoxNavigationOptions";
            this.groupBoxNavigationOptions.TabStop = false;
            // 
            // comboBoxSyncMode
            // 
            this.comboBoxSyncMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSyncMode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxSyncMode, "comboBoxSyncMode");
            this.comboBoxSyncMode.Name = "comboBoxSyncMode";
            // 
            // labelSyncMode
            // 
            resources.ApplyResources(this.labelSyncMode, "labelSyncMode");
            this.labelSyncMode.Name = "labelSyncMode";
            // 
            // checkBoxShowVScrollbarOnLeft
            // 
            resources.ApplyResources(this.checkBoxShowVScrollbarOnLeft, "checkBoxShowVScrollbarOnLeft");
            this.checkBoxShowVScrollbarOnLeft.Name = "checkBoxShowVScrollbarOnLeft";
            this.checkBoxShowVScrollbarOnLeft.UseVisualStyleBackColor = true;
            // 
            // checkBox3DMouseActive
            // 
            resources.ApplyResources(this.checkBox3DMouseActive, "checkBoxEnable3DMouse");
            this.checkBox3DMouseActive.Name = "checkBoxEnable3DMouse";
            this.checkBox3DMouseActive.UseVisualStyleBackColor = true;
            // 
            // checkBoxLockPanningInFitWidth
            // 
            resources.ApplyResources(this.checkBoxLockPanningInFitWidth, "checkBoxLockPanningInFitWidth");
            this.checkBoxLockPanningInFitWidth.Name = "checkBoxLockPanningInFitWidth";
            this.checkBoxLockPanningInFitWidth.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableHorizontalScrollbar
            // 
            resources.ApplyResources(this.checkBoxEnableHorizontalScrollbar, "checkBoxEnableHorizontalScrollbar");
            this.checkBoxEnableHorizontalScrollbar.Name = "checkBoxEnableHorizontalScrollbar";
            this.checkBoxEnableHorizontalScrollbar.UseVisualStyleBackColor = true;
            this.checkBoxEnableHorizontalScrollbar.CheckedChanged += new System.EventHandler(this.checkBoxEnableHorizontalScrollbar_CheckedChanged);
            // 
            // checkBoxSynchronizeViews
            // 
            resources.ApplyResources(this.checkBoxSynchronizeViews, "checkBoxSynchronizeViews");
            this.checkBoxSynchronizeViews.Name = "checkBoxSynchronizeViews";
            this.checkBoxSynchronizeViews.UseVisualStyleBackColor = true;
            // 
            // groupBoxMouseWheel
            // 
            resources.ApplyResources(this.groupBoxMouseWheel, "groupBoxMouseWheel");
            this.groupBoxMouseWheel.Controls.Add(this.checkBoxEnableHorizontalMouseWheel);
            this.groupBoxMouseWheel.Controls.Add(this.labelContinuousMode);
            this.groupBoxMouseWheel.Controls.Add(this.labelSinglePageZoom);
            this.groupBoxMouseWheel.Controls.Add(this.comboBoxSinglePageZoom);
            this.groupBoxMouseWheel.Controls.Add(this.comboBoxContinuousPageZoom);
            this.groupBoxMouseWheel.Controls.Add(this.numericUpDownMouseWheelSensitivity);
            this.groupBoxMouseWheel.Controls.Add(this.labelMouseWheelSensitivity);
            this.groupBoxMouseWheel.Controls.Add(this.checkBoxInvertMouseWheelZoom);
            this.groupBoxMouseWheel.Name = "groupBoxMouseWheel";
            this.groupBoxMouseWheel.TabStop = false;
            // 
            // checkBoxEnableHorizontalMouseWheel
            // 
            resources.ApplyResources(this.checkBoxEnableHorizontalMouseWheel, "checkBoxEnableHorizontalMouseWheel");
            this.checkBoxEnableHorizontalMouseWheel.Name = "checkBoxEnableHorizontalMouseWheel";
            this.checkBoxEnableHorizontalMouseWheel.UseVisualStyleBackColor = true;
            // 
            // labelContinuousMode
            // 
            resources.ApplyResources(this.labelContinuousMode, "labelContinuousMode");
            this.labelContinuousMode.Name = "labelContinuousMode";
            // 
            // labelSinglePageZoom
            // 
            resources.ApplyResources(this.labelSinglePageZoom, "labelSinglePageZoom");
            this.labelSinglePageZoom.Name = "labelSinglePageZoom";
            // 
            // comboBoxSinglePageZoom
            // 
            this.comboBoxSinglePageZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSinglePageZoom.FormattingEnabled = true;
            this.comboBoxSinglePageZoom.Items.AddRange(new object[] {
            resources.GetString("comboBoxSinglePageZoom.Items"),
            resources.GetString("comboBoxSinglePageZoom.Items1")});
            resources.ApplyResources(this.comboBoxSinglePageZoom, "comboBoxSinglePageZoom");
            this.comboBoxSinglePageZoom.Name = "comboBoxSinglePageZoom";
            // 
            // comboBoxContinuousPageZoom
            // 
            this.comboBoxContinuousPageZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContinuousPageZoom.FormattingEnabled = true;
            this.comboBoxContinuousPageZoom.Items.AddRange(new object[] {
            resources.GetString("comboBoxContinuousPageZoom.Items"),
            resources.GetString("comboBoxContinuousPageZoom.Items1")});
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
            // checkBoxFullscreenCrosshair
            // 
            resources.ApplyResources(this.checkBoxFullscreenCrosshair, "checkBoxFullscreenCrosshair");
            this.checkBoxFullscreenCrosshair.Name = "checkBoxFullscreenCrosshair";
            this.checkBoxFullscreenCrosshair.UseVisualStyleBackColor = true;
            // 
            // PreferencePanelNavigation
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxNavigationOptions);
            this.Controls.Add(this.groupBoxMouseWheel);
            this.Name = "PreferencePanelNavigation";
            this.groupBoxNavigationOptions.ResumeLayout(false);
            this.groupBoxNavigationOptions.PerformLayout();
            this.groupBoxMouseWheel.ResumeLayout(false);
            this.groupBoxMouseWheel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMouseWheelSensitivity)).EndInit();
            this.ResumeLayout(false);

        }

        private IContainer components;
        private GroupBox groupBoxNavigationOptions;
        private CheckBox checkBoxEnableHorizontalScrollbar;
        private CheckBox checkBoxSynchronizeViews;
        private GroupBox groupBoxMouseWheel;
        private Label labelMouseWheelSensitivity;
        private NumericUpDown numericUpDownMouseWheelSensitivity;
        private Label labelContinuousMode;
        private Label labelSinglePageZoom;
        private CheckBox checkBoxInvertMouseWheelZoom;
        private ComboBox comboBoxContinuousPageZoom;
        private ComboBox comboBoxSinglePageZoom;
        private CheckBox checkBoxEnableHorizontalMouseWheel;
        private CheckBox checkBoxLockPanningInFitWidth;
        private CheckBox checkBox3DMouseActive;
        private CheckBox checkBoxShowVScrollbarOnLeft;
        /// <summary>
        /// Unlike the two zoom combos, which hold resource strings, this combo holds SyncModeItem
        /// objects.
        /// </summary>
        private ComboBox comboBoxSyncMode;
        private Label labelSyncMode;
        private CheckBox checkBoxFullscreenCrosshair;
    }
}
