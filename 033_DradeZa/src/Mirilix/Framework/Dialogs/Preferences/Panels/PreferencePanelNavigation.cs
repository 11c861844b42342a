/*
 * Shows the navigation and mouse-wheel preferences, copying them between the controls and the
 * static PreferenceKeg settings in LoadSettings and SaveSettings. The sync-mode list holds
 * SyncModeItem objects rather than strings, so the SynchronizationMode property converts between
 * the selected item and the enum. Horizontal mouse-wheel scrolling depends on the horizontal
 * scrollbar box: that box's handler and LoadSettings both keep the wheel option cleared and
 * disabled while the scrollbar is off. The 3D-mouse box is hidden when Input3D.Exists is false,
 * but its value is still loaded and saved.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix;
using DradeZa;
using Mirilix.Properties;
using Redline.Core.InputManager;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public class PreferencePanelNavigation : APreferencePanel
    {
        private IContainer          components;
        private GroupBox            groupBoxNavigationOptions;
        private CheckBox            checkBoxEnableHorizontalScrollbar;
        private CheckBox            checkBoxSynchronizeViews;
        private GroupBox            groupBoxMouseWheel;
        private NumericUpDown       numericUpDownMouseWheelSensitivity;
        private Label               labelMouseWheelSensitivity;
        private CheckBox            checkBoxInvertMouseWheelZoom;
        private Label               labelContinuousMode;
        private Label               labelSinglePageZoom;
        private ComboBox            comboBoxSinglePageZoom;
        private ComboBox            comboBoxContinuousPageZoom;
        private CheckBox            checkBoxEnableHorizontalMouseWheel;
        private CheckBox            checkBoxEnable3DMouse;
        private CheckBox            checkBoxLockPanningInFitWidth;
        private CheckBox            checkBoxShowVScrollbarOnLeft;
        private ComboBox            comboBoxSyncMode;
        private Label               labelSyncMode;
        private CheckBox            checkBoxCrosshair;

        /// <summary>
        /// Wraps one sync-mode enum value so the list can store the value itself and show localized
        /// text through ToString.
        /// </summary>
        private class SyncModeItem
        {
            public SyncModeItem(PreferenceKeg.SynchronizeViewsModeEnum pValue)
            {
                this.Value = pValue;
            }

            public PreferenceKeg.SynchronizeViewsModeEnum Value
            {
                get;
                private set;
            }

            /// <summary>
            /// The list displays this text. Any value other than Page shows the Document string.
            /// </summary>
            public override string ToString()
            {
                switch (this.Value)
                {
                case DradeZa.PreferenceKeg.SynchronizeViewsModeEnum.Page:
                    return Mirilix.Properties.Resources.StrPage;
                case DradeZa.PreferenceKeg.SynchronizeViewsModeEnum.Document:
                default:
                    return Mirilix.Properties.Resources.StrDocument;
                }
            }
        }

        /// <summary>
        /// Items are added here, after InitializeComponent, with Document first and Page second.
        /// Selecting Document right away means SynchronizationMode always has a selected item to
        /// read.
        /// </summary>
        public PreferencePanelNavigation()
        {
            this.InitializeComponent();
            this.comboBoxSyncMode.Items.Add(new SyncModeItem(PreferenceKeg.SynchronizeViewsModeEnum.Document));
            this.comboBoxSyncMode.Items.Add(new SyncModeItem(PreferenceKeg.SynchronizeViewsModeEnum.Page));

            this.SynchronizationMode = PreferenceKeg.SynchronizeViewsModeEnum.Document;
        }

        public override string Category
        {
            get
            {
                return Resources.StrPreferencePanelNavigation;
            }
        }

        private PreferenceKeg.SynchronizeViewsModeEnum SynchronizationMode
        {
            get
            {
                // This relies on an item being selected, which the constructor guarantees. The
                // cast returns null only if something else clears the selection.
                return (comboBoxSyncMode.SelectedItem as SyncModeItem).Value;
            }
            set
            {
                // Searches the items for a matching value. If no item matches, the current
                // selection is left unchanged.
                foreach (SyncModeItem item in comboBoxSyncMode.Items)
                {
                    if (item.Value == value)
                    {
                        this.comboBoxSyncMode.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        public override string Key
        {
            get
            {
                return "Navigation";
            }
        }

        public override void LoadSettings()
        {
            // Each zoom list has two items, so the stored values must be 0, 1 or -1 (no
            // selection). Any other value makes the SelectedIndex setter throw.
            this.comboBoxSinglePageZoom.SelectedIndex = PreferenceKeg.MouseWheelZoomSingle;
            this.comboBoxContinuousPageZoom.SelectedIndex = PreferenceKeg.MouseWheelZoomContinuous;
            this.checkBoxInvertMouseWheelZoom.Checked = PreferenceKeg.MouseWheelInvert;
            // Minimum 1 and Maximum 20 are set in InitializeComponent. A stored sensitivity
            // outside 1..20 throws ArgumentOutOfRangeException.
            this.numericUpDownMouseWheelSensitivity.Value = PreferenceKeg.MouseWheelSensitivity;
            this.checkBoxSynchronizeViews.Checked = PreferenceKeg.SynchronizeViews;
            this.SynchronizationMode = PreferenceKeg.SynchronizeViewsMode;
            this.checkBoxLockPanningInFitWidth.Checked = PreferenceKeg.LockPanningInFitWidth;
            // The scrollbar box is set first, which may fire its handler. The next two lines then
            // set the wheel box explicitly, so the result does not depend on whether the event
            // ran.
            bool hScroll = PreferenceKeg.HorizontalScrollbar;
            this.checkBoxEnableHorizontalScrollbar.Checked = hScroll;
            // For example, stored HorizontalScrollbar false with HorizontalMouseWheel true shows
            // the wheel box unchecked and disabled, and SaveSettings then stores
            // HorizontalMouseWheel as false.
            this.checkBoxEnableHorizontalMouseWheel.Checked = hScroll && PreferenceKeg.HorizontalMouseWheel;
            this.checkBoxEnableHorizontalMouseWheel.Enabled = hScroll;
            this.checkBoxShowVScrollbarOnLeft.Checked = PreferenceKeg.ShowVerticalScrollbarOnLeft;
            this.checkBoxCrosshair.Checked = PreferenceKeg.MouseCrosshairs;

            this.checkBoxEnable3DMouse.Checked = PreferenceKeg.Mouse3D;
            // Hiding the box does not change its Checked value, so the stored 3D-mouse setting is
            // saved back unchanged when no 3D device exists.
            this.checkBoxEnable3DMouse.Visible = Input3D.Exists;
        }

        /// <summary>
        /// Every control is written back, including the hidden 3D-mouse box and the disabled wheel
        /// box.
        /// </summary>
        public override void SaveSettings()
        {
            PreferenceKeg.MouseWheelZoomSingle = this.comboBoxSinglePageZoom.SelectedIndex;
            PreferenceKeg.MouseWheelZoomContinuous = this.comboBoxContinuousPageZoom.SelectedIndex;
            PreferenceKeg.MouseWheelInvert = this.checkBoxInvertMouseWheelZoom.Checked;
            PreferenceKeg.MouseWheelSensitivity = (int)this.numericUpDownMouseWheelSensitivity.Value;
            PreferenceKeg.SynchronizeViews = this.checkBoxSynchronizeViews.Checked;
            PreferenceKeg.SynchronizeViewsMode = this.SynchronizationMode;
            PreferenceKeg.HorizontalScrollbar = this.checkBoxEnableHorizontalScrollbar.Checked;
            PreferenceKeg.ShowVerticalScrollbarOnLeft = this.checkBoxShowVScrollbarOnLeft.Checked;
            PreferenceKeg.HorizontalMouseWheel = this.checkBoxEnableHorizontalMouseWheel.Checked;
            PreferenceKeg.LockPanningInFitWidth = this.checkBoxLockPanningInFitWidth.Checked;
            PreferenceKeg.Mouse3D = this.checkBoxEnable3DMouse.Checked; 
            PreferenceKeg.MouseCrosshairs = this.checkBoxCrosshair.Checked;
        }

        /// <summary>
        /// Unchecking the scrollbar clears and disables the wheel option. Checking it again enables
        /// the option but does not restore the earlier tick.
        /// </summary>
        private void checkBoxEnableHorizontalScrollbar_CheckedChanged(object sender, EventArgs e)
        {
            bool enable = this.checkBoxEnableHorizontalScrollbar.Checked;
            if (!enable) this.checkBoxEnableHorizontalMouseWheel.Checked = false;
            this.checkBoxEnableHorizontalMouseWheel.Enabled = enable;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two group boxes and sets the sensitivity spinner to Minimum 1, Maximum 20, Value
        /// 5. The two zoom lists get two resource strings each, but the sync-mode list gets no
        /// items here. The crosshair box is looked up in resources, and named, as
        /// checkBoxFullscreenCrosshair rather than by its field name.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(PreferencePanelNavigation));
            this.groupBoxNavigationOptions = new GroupBox();
            this.comboBoxSyncMode = new System.Windows.Forms.ComboBox();
            this.labelSyncMode = new System.Windows.Forms.Label();
            this.checkBoxShowVScrollbarOnLeft = new CheckBox();
            this.checkBoxEnable3DMouse = new CheckBox();
            this.checkBoxLockPanningInFitWidth = new CheckBox();
            this.checkBoxEnableHorizontalScrollbar = new CheckBox();
            this.checkBoxSynchronizeViews = new CheckBox();
            this.groupBoxMouseWheel = new GroupBox();
            this.checkBoxEnableHorizontalMouseWheel = new CheckBox();
            this.labelContinuousMode = new Label();
            this.labelSinglePageZoom = new Label();
            this.comboBoxSinglePageZoom = new ComboBox();
            this.comboBoxContinuousPageZoom = new ComboBox();
            this.numericUpDownMouseWheelSensitivity = new NumericUpDown();
            this.labelMouseWheelSensitivity = new Label();
            this.checkBoxInvertMouseWheelZoom = new CheckBox();
            this.checkBoxCrosshair = new System.Windows.Forms.CheckBox();
            this.groupBoxNavigationOptions.SuspendLayout();
            this.groupBoxMouseWheel.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownMouseWheelSensitivity).BeginInit();
            this.SuspendLayout();
            componentResourceManager.ApplyResources(this.groupBoxNavigationOptions, "groupBoxNavigationOptions");
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxCrosshair);
            this.groupBoxNavigationOptions.Controls.Add(this.comboBoxSyncMode);
            this.groupBoxNavigationOptions.Controls.Add(this.labelSyncMode);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxShowVScrollbarOnLeft);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxEnable3DMouse);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxLockPanningInFitWidth);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxEnableHorizontalScrollbar);
            this.groupBoxNavigationOptions.Controls.Add(this.checkBoxSynchronizeViews);
            this.groupBoxNavigationOptions.Name = "groupBoxNavigationOptions";
            this.groupBoxNavigationOptions.TabStop = false;
            
            this.comboBoxSyncMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSyncMode.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.comboBoxSyncMode, "comboBoxSyncMode");
            this.comboBoxSyncMode.Name = "comboBoxSyncMode";

            componentResourceManager.ApplyResources(this.labelSyncMode, "labelSyncMode");
            this.labelSyncMode.Name = "labelSyncMode";

            componentResourceManager.ApplyResources(this.checkBoxShowVScrollbarOnLeft, "checkBoxShowVScrollbarOnLeft");
            this.checkBoxShowVScrollbarOnLeft.Name = "checkBoxShowVScrollbarOnLeft";
            this.checkBoxShowVScrollbarOnLeft.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxEnable3DMouse, "checkBoxEnable3DMouse");
            this.checkBoxEnable3DMouse.Name = "checkBoxEnable3DMouse";
            this.checkBoxEnable3DMouse.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxLockPanningInFitWidth, "checkBoxLockPanningInFitWidth");
            this.checkBoxLockPanningInFitWidth.Name = "checkBoxLockPanningInFitWidth";
            this.checkBoxLockPanningInFitWidth.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxEnableHorizontalScrollbar, "checkBoxEnableHorizontalScrollbar");
            this.checkBoxEnableHorizontalScrollbar.Name = "checkBoxEnableHorizontalScrollbar";
            this.checkBoxEnableHorizontalScrollbar.UseVisualStyleBackColor = true;
            this.checkBoxEnableHorizontalScrollbar.CheckedChanged += new EventHandler(this.checkBoxEnableHorizontalScrollbar_CheckedChanged);
            componentResourceManager.ApplyResources(this.checkBoxSynchronizeViews, "checkBoxSynchronizeViews");
            this.checkBoxSynchronizeViews.Name = "checkBoxSynchronizeViews";
            this.checkBoxSynchronizeViews.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.groupBoxMouseWheel, "groupBoxMouseWheel");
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
            componentResourceManager.ApplyResources(this.checkBoxEnableHorizontalMouseWheel, "checkBoxEnableHorizontalMouseWheel");
            this.checkBoxEnableHorizontalMouseWheel.Name = "checkBoxEnableHorizontalMouseWheel";
            this.checkBoxEnableHorizontalMouseWheel.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.labelContinuousMode, "labelContinuousMode");
            this.labelContinuousMode.Name = "labelContinuousMode";
            componentResourceManager.ApplyResources(this.labelSinglePageZoom, "labelSinglePageZoom");
            this.labelSinglePageZoom.Name = "labelSinglePageZoom";
            this.comboBoxSinglePageZoom.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSinglePageZoom.FormattingEnabled = true;
            this.comboBoxSinglePageZoom.Items.AddRange(new object[2]
            {
                componentResourceManager.GetString("comboBoxSinglePageZoom.Items"),
                componentResourceManager.GetString("comboBoxSinglePageZoom.Items1")
            });
            componentResourceManager.ApplyResources(this.comboBoxSinglePageZoom, "comboBoxSinglePageZoom");
            this.comboBoxSinglePageZoom.Name = "comboBoxSinglePageZoom";
            this.comboBoxContinuousPageZoom.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxContinuousPageZoom.FormattingEnabled = true;
            this.comboBoxContinuousPageZoom.Items.AddRange(new object[2]
            {
                componentResourceManager.GetString("comboBoxContinuousPageZoom.Items"),
                componentResourceManager.GetString("comboBoxContinuousPageZoom.Items1")
            });
            componentResourceManager.ApplyResources(this.comboBoxContinuousPageZoom, "comboBoxContinuousPageZoom");
            this.comboBoxContinuousPageZoom.Name = "comboBoxContinuousPageZoom";
            componentResourceManager.ApplyResources(this.numericUpDownMouseWheelSensitivity, "numericUpDownMouseWheelSensitivity");
            this.numericUpDownMouseWheelSensitivity.Maximum = new decimal(new int[4]
            {
                20,
                0,
                0,
                0
            });
            this.numericUpDownMouseWheelSensitivity.Minimum = new decimal(new int[4]
            {
                1,
                0,
                0,
                0
            });
            this.numericUpDownMouseWheelSensitivity.Name = "numericUpDownMouseWheelSensitivity";
            this.numericUpDownMouseWheelSensitivity.Value = new decimal(new int[4]
            {
                5,
                0,
                0,
                0
            });
            componentResourceManager.ApplyResources(this.labelMouseWheelSensitivity, "labelMouseWheelSensitivity");
            this.labelMouseWheelSensitivity.Name = "labelMouseWheelSensitivity";
            componentResourceManager.ApplyResources(this.checkBoxInvertMouseWheelZoom, "checkBoxInvertMouseWheelZoom");
            this.checkBoxInvertMouseWheelZoom.Name = "checkBoxInvertMouseWheelZoom";
            this.checkBoxInvertMouseWheelZoom.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.checkBoxCrosshair, "checkBoxFullscreenCrosshair");
            this.checkBoxCrosshair.Name = "checkBoxFullscreenCrosshair";
            this.checkBoxCrosshair.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this, "$this");
            this.Controls.Add((Control)this.groupBoxNavigationOptions);
            this.Controls.Add((Control)this.groupBoxMouseWheel);
            this.Name = "PreferencePanelNavigation";
            this.groupBoxNavigationOptions.ResumeLayout(false);
            this.groupBoxNavigationOptions.PerformLayout();
            this.groupBoxMouseWheel.ResumeLayout(false);
            this.groupBoxMouseWheel.PerformLayout();
            ((ISupportInitialize)this.numericUpDownMouseWheelSensitivity).EndInit();
            this.ResumeLayout(false);
        }
    }
}
