/*
 * Edits the grid, unit and snapping preferences held in APreferences.Keg: LoadSettings copies each
 * stored value into its control, and SaveSettings writes the controls back to the same keys. The
 * units combo holds ComboBoxItemUnits wrappers. mAppUnits tracks the unit that the grid spacing
 * box currently shows, so a change of units converts the spacing through points, and
 * SetGridSpacing then sets the box's range for the new unit. Enable keeps the content-snapping
 * controls usable only while snapping to content or to markup is checked.
 */
namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    using System;
    using System.Windows.Forms;

    using Mirilix.Framework.Dependencies;
    using Mirilix.Framework.Dialogs.Preferences;
    using DradeZa;
    using Mirilix.Utilities.GUI.DropDown;


    /// <summary>
    /// Grid and snap preference panel.
    /// </summary>
    public partial class PreferencePanelGridSnap : APreferencePanel
    {
        /// <summary>
        /// The _app units.
        /// </summary>
        private Mirilix.Types.Core.Enums.UnitsEnu mAppUnits;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreferencePanelGridSnap" /> class.
        /// </summary>
        public PreferencePanelGridSnap()
        {
            this.InitializeComponent();

            // The order added here is the display order; LoadSettings and the change handler find
            // items by their Units value or by SelectedItem, never by index.
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(Mirilix.Types.Core.Enums.UnitsEnu.Inches));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(Mirilix.Types.Core.Enums.UnitsEnu.Centimeters));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(Mirilix.Types.Core.Enums.UnitsEnu.Millimeters));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(Mirilix.Types.Core.Enums.UnitsEnu.Points));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(Mirilix.Types.Core.Enums.UnitsEnu.Picas));

            ColorDropDown.AttachButton(this.buttonSnapColor, false, true, false, null);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Sizes the single header-less column to one pixel less than the list's client width
            // so each snap option spans the row.
            this.listViewSnap.Columns[0].Width = listViewSnap.ClientRectangle.Width - 1;
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        public override string Category
        {
            get
            {
                return Properties.Resources.StrPreferencePanelGridAndSnap;
            }
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public override string Key
        {
            get
            {
                return "GridSnap";
            }
        }

        #region Overrides

        /// <summary>
        /// The load settings.
        /// </summary>
        public override void LoadSettings()
        {
            // mAppUnits is set before the combo selection below. Any SelectedIndexChanged that the
            // selection raises then converts the spacing from and to the same unit while applying
            // the loaded unit's range, and SetGridSpacing afterwards applies the stored spacing.
            this.mAppUnits = APreferences.Keg.ApplicationUnits;

            // When no item matches the stored units, the previous selection is left in place.
            foreach (ComboBoxItemUnits unit in this.comboBoxUnits.Items)
            {
                if (unit.Units == this.mAppUnits)
                {
                    this.comboBoxUnits.SelectedItem = unit;
                }
            }

            // Set directly because selecting an item that is already selected raises no
            // SelectedIndexChanged, so the handler's label update cannot be relied on here.
            this.labelGridUnits.Text = this.comboBoxUnits.Text;
            this.checkBoxShowGrid.Checked = APreferences.Keg.ShowGrid;
            this.checkBoxSnapToGrid.Checked = APreferences.Keg.SnapToGrid;

            var spacing = APreferences.Keg.GridSpacing;
            this.SetGridSpacing(spacing);

            this.checkBoxSnapToContent.Checked = APreferences.Keg.SnapToContent;
            this.checkBoxSnapToMarkup.Checked = APreferences.Keg.SnapToMarkup;

            // The indexes follow the seven designer items of listViewSnap and must match the order
            // used in SaveSettings.
            this.listViewSnap.Items[0].Checked = APreferences.Keg.SnapToLines;
            this.listViewSnap.Items[1].Checked = APreferences.Keg.SnapToCurves;
            this.listViewSnap.Items[2].Checked = APreferences.Keg.SnapToMidPoints;
            this.listViewSnap.Items[3].Checked = APreferences.Keg.SnapToEndPoints;
            this.listViewSnap.Items[4].Checked = APreferences.Keg.SnapToIntersections;
            this.listViewSnap.Items[5].Checked = APreferences.Keg.SnapToPageBoundary;
            this.listViewSnap.Items[6].Checked = APreferences.Keg.SnapIgnoreTinyLineSegments;
            // TrackBar.Value throws for anything outside the designer range of 5 to 25, so the
            // stored sensitivity must lie within it.
            this.trackBarSensitivity.Value = APreferences.Keg.SnapSensitivity;

            this.buttonSnapColor.BackColor = APreferences.Keg.SnapColor.ToGDIColor();
            // Called by hand because assigning Checked raises CheckedChanged only when the value
            // actually changes, yet the enabled state must still be refreshed after loading.
            this.checkBoxSnapToContent_CheckedChanged(null, null);

        }

        /// <summary>
        /// The save settings.
        /// </summary>
        public override void SaveSettings()
        {
            APreferences.Keg.ApplicationUnits =(this.comboBoxUnits.SelectedItem as ComboBoxItemUnits).Units;
            APreferences.Keg.ShowGrid = this.checkBoxShowGrid.Checked;
            APreferences.Keg.SnapToGrid = this.checkBoxSnapToGrid.Checked;
            APreferences.Keg.GridSpacing = decimal.ToSingle(this.numericUpDownGridSpacing.Value);

            APreferences.Keg.SnapToContent = this.checkBoxSnapToContent.Checked;
            APreferences.Keg.SnapToMarkup = this.checkBoxSnapToMarkup.Checked;

            APreferences.Keg.SnapToLines = this.listViewSnap.Items[0].Checked;
            APreferences.Keg.SnapToCurves = this.listViewSnap.Items[1].Checked;
            APreferences.Keg.SnapToMidPoints = this.listViewSnap.Items[2].Checked;
            APreferences.Keg.SnapToEndPoints = this.listViewSnap.Items[3].Checked;
            APreferences.Keg.SnapToIntersections = this.listViewSnap.Items[4].Checked;
            APreferences.Keg.SnapToPageBoundary = this.listViewSnap.Items[5].Checked;
            APreferences.Keg.SnapIgnoreTinyLineSegments = this.listViewSnap.Items[6].Checked;
            APreferences.Keg.SnapSensitivity = this.trackBarSensitivity.Value;

            APreferences.Keg.SnapColor = this.buttonSnapColor.BackColor.ToBBColor();
        }

        #endregion

        /// <summary>
        /// The combo box units_ index changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of an EventArgs expected by many event handlers.</param>
        private void comboBoxUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.labelGridUnits.Text = this.comboBoxUnits.Text;

            // lastUnits is the unit the box value is still expressed in. The value is converted to
            // points with it and then back into the newly selected unit, so the spacing keeps its
            // physical size while the number changes.
            var lastUnits = this.mAppUnits;
            var item = this.comboBoxUnits.SelectedItem as ComboBoxItemUnits;
            // With no selected item, mAppUnits stays as it was, and the conversion below
            // round-trips through the same unit.
            if (item != null)
            {
                this.mAppUnits = item.Units;
            }

            float currentValueInPoints = Redline.Core.UnitsManager.ConvertUnitsToPoints(
                lastUnits, decimal.ToSingle(this.numericUpDownGridSpacing.Value));

            float currentValue = Redline.Core.UnitsManager.ConvertPointsToUnits(this.mAppUnits, currentValueInPoints);

            // The converted value is then clamped to the new unit's range; for example, a spacing
            // that converts to 60 millimeters is shown as 50.
            this.SetGridSpacing(currentValue);
        }

        /// <summary>
        /// The set min max inc from unit.
        /// </summary>
        /// <param name="pCurrentGridSpacing">The spacing.</param>
        private void SetGridSpacing(float pCurrentGridSpacing)
        {
            // Parking Value at Minimum first keeps it inside the range while Maximum changes.
            // Maximum is then set before Value, so a value above the old maximum, such as 100
            // points after the inch maximum of 2, is accepted instead of throwing.
            this.numericUpDownGridSpacing.Value = this.numericUpDownGridSpacing.Minimum;
            float maximum;
            float inc;

            // Each unit gets its own upper bound and arrow step, and any unit not listed falls
            // back to the inch settings. Picas step by 12/144, about 0.0833 at the box's four
            // decimal places.
            switch (this.mAppUnits)
            {
                case Mirilix.Types.Core.Enums.UnitsEnu.Inches:
                    maximum = 2;
                    inc = .025f;
                    break;
                case Mirilix.Types.Core.Enums.UnitsEnu.Centimeters:
                    maximum = 5;
                    inc = .1f;
                    break;
                case Mirilix.Types.Core.Enums.UnitsEnu.Millimeters:
                    maximum = 50F;
                    inc = 1f;
                    break;
                case Mirilix.Types.Core.Enums.UnitsEnu.Points:
                    maximum = 144f;
                    inc = 1f;
                    break;
                case Mirilix.Types.Core.Enums.UnitsEnu.Picas:
                    maximum = 12f;
                    inc = 12 / 144f;
                    break;
                default:
                    maximum = 2;
                    inc = .025f;
                    break;
            }

            // Both ends are clamped here; the lower bound is the designer Minimum of 0.01.
            if (pCurrentGridSpacing > maximum)
            {
                pCurrentGridSpacing = maximum;
            }

            // Compared as decimal against the control's own Minimum, so a converted spacing of
            // 0.005 is raised to 0.01.
            if ((decimal)pCurrentGridSpacing < this.numericUpDownGridSpacing.Minimum)
            {
                pCurrentGridSpacing = decimal.ToSingle(this.numericUpDownGridSpacing.Minimum);
            }

            this.numericUpDownGridSpacing.Maximum = (decimal)maximum;
            this.numericUpDownGridSpacing.Value = (decimal)pCurrentGridSpacing;
            this.numericUpDownGridSpacing.Increment = (decimal)inc;
        }

        private void checkBoxSnapToContent_CheckedChanged(object sender, EventArgs e)
        {
            Enable();
        }

        private void checkBoxSnapToMarketup_CheckedChanged(object sender, EventArgs e)
        {
            Enable();
        }

        /// <summary>
        /// Shared by both checkbox handlers and LoadSettings. The list, the sensitivity slider,
        /// their labels and the colour button are enabled when either snap-to-content or
        /// snap-to-markup is checked, and disabled only when both are off.
        /// </summary>
        private void Enable()
        {
            var newValue = this.checkBoxSnapToContent.Checked || this.checkBoxSnapToMarkup.Checked;

            this.listViewSnap.Enabled = newValue;
            this.trackBarSensitivity.Enabled = newValue;
            this.labelHigh.Enabled = newValue;
            this.labelLow.Enabled = newValue;
            this.labelSensitivity.Enabled = newValue;
            this.labelSnapColor.Enabled = newValue;
            this.buttonSnapColor.Enabled = newValue;
        }

        /// <summary>
        /// Combo entry wrapping one unit value. The combo displays ToString, so comboBoxUnits.Text,
        /// which is copied into labelGridUnits, is the string from APreferences.UnitsEnuToString.
        /// </summary>
        internal class ComboBoxItemUnits
        {
            private Mirilix.Types.Core.Enums.UnitsEnu mUnits;

            public ComboBoxItemUnits(Mirilix.Types.Core.Enums.UnitsEnu pUnits)
            {
                this.mUnits = pUnits;
            }

            public Mirilix.Types.Core.Enums.UnitsEnu Units
            {
                get
                {
                    return this.mUnits;
                }
            }

            public override string ToString()
            {
                return APreferences.UnitsEnuToString(this.mUnits);
            }
        }
    }
}
