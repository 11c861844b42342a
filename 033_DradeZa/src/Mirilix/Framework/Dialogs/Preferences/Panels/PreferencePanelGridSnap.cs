/*
 * Shows and edits the units, grid and snapping preferences kept in PreferenceKeg. LoadSettings
 * copies the stored values into the controls and SaveSettings writes them back, matching the snap
 * list items to settings by index. m_oldUnits records which unit the grid spacing spinner is in.
 * When the unit combo changes, the spinner value is converted through points from the previous
 * unit to the new one. SetGridSpacingValue then sets the spinner's range and step for that unit.
 * The snap list, sensitivity slider and color controls are enabled only while snap to content or
 * snap to markup is checked.
 */
using System;

using System.Windows.Forms;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Properties;
using Redline.Core;

namespace Mirilix.Framework.Dialogs.Preferences.Panels
{
    public partial class PreferencePanelGridSnap : APreferencePanel
    {
        /// <summary>
        /// Wraps a unit so the combo shows PreferenceKeg's display text through ToString, while
        /// SelectedItem still yields the enum value.
        /// </summary>
        internal class ComboBoxItemUnits
        {
            private PreferenceKeg.UnitsEnu m_units;
            public ComboBoxItemUnits(PreferenceKeg.UnitsEnu pUnits)
            {
                m_units = pUnits;
            }
            public PreferenceKeg.UnitsEnu Units
            {
                get { return m_units; }
            }
            public override string ToString()
            {
                return PreferenceKeg.UnitsEnuToString(m_units);
            }
        }

        #region Member Variables
        /// <summary>
        /// The unit the grid spacing spinner currently expresses its value in; LoadSettings sets
        /// it, and the units handler updates it before rescaling the spinner.
        /// </summary>
        private PreferenceKeg.UnitsEnu m_oldUnits;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs the PreferencePanelGridSnap panel.
        /// </summary>
        public PreferencePanelGridSnap()
        {
            this.InitializeComponent();

            // This order is only the drop-down order; LoadSettings and SaveSettings find entries
            // by their Units value, not by index.
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(PreferenceKeg.UnitsEnu.Inches));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(PreferenceKeg.UnitsEnu.Centimeters));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(PreferenceKeg.UnitsEnu.Millimeters));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(PreferenceKeg.UnitsEnu.Points));
            this.comboBoxUnits.Items.Add(new ComboBoxItemUnits(PreferenceKeg.UnitsEnu.Picas));

            // The button's BackColor holds the snap color that LoadSettings sets and SaveSettings
            // reads back.
            ColorDropDown.AttachButton(this.buttonSnapColor, false, true, false, null); 
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sizes the only column to the list's client width less one pixel, so the header-less
            // list reads as one full-width column.
            listViewSnap.Columns[0].Width = listViewSnap.ClientRectangle.Width - 1;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Returns the category to which this preferences panel reflects.
        /// </summary>
        public override string Category { get { return Resources.StrPreferencePanelGridAndSnap; } }
        /// <summary>
        /// The Unique "key" of this panel, is used to identify it.
        /// </summary>
        public override string Key { get { return "GridSnap"; } }
        #endregion
        #region Methods
        /// <summary>
        /// Loads the Preferences from PreferenceKeg.
        /// </summary>
        public override void LoadSettings()
        {
            //recall the previously saved settings
            m_oldUnits = PreferenceKeg.ApplicationUnits;
            // There is no break, so every entry is compared; each unit is added once, so at most
            // one matches. Selecting a different entry raises SelectedIndexChanged, and because
            // m_oldUnits was just set to the stored unit, that handler converts from the stored
            // unit into the same unit.
            foreach (ComboBoxItemUnits item in this.comboBoxUnits.Items)
            {
                if (item.Units == m_oldUnits)
                {
                    this.comboBoxUnits.SelectedItem = item;
                }
            }
            // Keeps the label beside the spinner in step with the selected unit's display text.
            this.labelGridUnits.Text = this.comboBoxUnits.Text;

            this.checkBoxShowGrid.Checked = PreferenceKeg.ShowGrid;
            this.checkBoxSnapToGrid.Checked = PreferenceKeg.SnapToGrid;

            //convert the grid spacing from points to the user's target point type
            float pts = PreferenceKeg.GridSpacing;
            SetGridSpacingValue(pts);

            this.checkBoxSnapToContent.Checked = PreferenceKeg.SnapToContent;
            this.checkBoxSnapToMarkup.Checked = PreferenceKeg.SnapToMarkup;

            // Indices 0 to 5 depend on the item order in the designer resources; SaveSettings uses
            // the same indices, so both must change together.
            this.listViewSnap.Items[0].Checked = PreferenceKeg.SnapToLines;
            this.listViewSnap.Items[1].Checked = PreferenceKeg.SnapToCurves;
            this.listViewSnap.Items[2].Checked = PreferenceKeg.SnapToMidPoints;
            this.listViewSnap.Items[3].Checked = PreferenceKeg.SnapToEndPoints;
            this.listViewSnap.Items[4].Checked = PreferenceKeg.SnapToIntersections;
            this.listViewSnap.Items[5].Checked = PreferenceKeg.SnapToPageBoundary;

            // TrackBar throws ArgumentOutOfRangeException for a stored value outside its designer
            // range of 5 to 25.
            this.trackBarSensitivity.Value = PreferenceKeg.SnapSensitivity;

            this.buttonSnapColor.BackColor = PreferenceKeg.SnapColor;

            // Called directly because assigning Checked its current value raises no
            // CheckedChanged, so the enabled state would otherwise not be refreshed after loading.
            this.OnSnapToContentCheckedChanged(null, null);
        }

        /// <summary>
        /// Saves the Preferences to PreferenceKeg.
        /// </summary>
        public override void SaveSettings()
        {
            //recall the grid and snap settings
            PreferenceKeg.ApplicationUnits = (this.comboBoxUnits.SelectedItem as ComboBoxItemUnits).Units;
            PreferenceKeg.ShowGrid = this.checkBoxShowGrid.Checked;
            PreferenceKeg.SnapToGrid = this.checkBoxSnapToGrid.Checked;
            PreferenceKeg.GridSpacing = Decimal.ToSingle(this.numericUpDownGridSpacing.Value);
            PreferenceKeg.SnapToContent = this.checkBoxSnapToContent.Checked;
            PreferenceKeg.SnapToMarkup = this.checkBoxSnapToMarkup.Checked;

            PreferenceKeg.SnapToLines = this.listViewSnap.Items[0].Checked;
            PreferenceKeg.SnapToCurves = this.listViewSnap.Items[1].Checked;
            PreferenceKeg.SnapToMidPoints = this.listViewSnap.Items[2].Checked;
            PreferenceKeg.SnapToEndPoints = this.listViewSnap.Items[3].Checked;
            PreferenceKeg.SnapToIntersections = this.listViewSnap.Items[4].Checked;
            PreferenceKeg.SnapToPageBoundary = this.listViewSnap.Items[5].Checked;

            PreferenceKeg.SnapSensitivity = this.trackBarSensitivity.Value;

            PreferenceKeg.SnapColor = this.buttonSnapColor.BackColor;
        }
        #endregion

        #region Event Handlers
        #region Units And Grid Settings Methods

        /// <summary>
        /// Converts the spinner's value from the previous unit to points, then from points to the
        /// newly selected unit, so the spacing keeps its physical size.
        /// </summary>
        private void OnUnitsComboSelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.labelGridUnits.Text = this.comboBoxUnits.Text;

            //convert the placeholder pts variable to the old units
            PreferenceKeg.UnitsEnu oldUnits = m_oldUnits;
            // A null selection leaves m_oldUnits as it was, and the conversion below becomes a
            // round trip in the same unit.
            ComboBoxItemUnits unitOption = this.comboBoxUnits.SelectedItem as ComboBoxItemUnits;
            if (unitOption != null)
            {
                // This must happen before SetGridSpacingValue, which chooses its range and step
                // from m_oldUnits.
                m_oldUnits = unitOption.Units;
            }
            // Need to convert using old value
            float pts = UnitsManager.ConvertUnitsToPoints( oldUnits, Decimal.ToSingle(this.numericUpDownGridSpacing.Value));

            //convert the placeholder 'pts' value to the new unit value
            float value = UnitsManager.ConvertPointsToUnits(m_oldUnits, pts);

            //set the checkbox with the new units
            SetGridSpacingValue(value);
        }
        /// <summary>
        /// Sets the spinner's range and step for the current unit and caps the value at the
        /// maximum. A value below the 0.01 minimum is raised to it.
        /// </summary>
        private void SetGridSpacingValue(float value)
        {
            // Bug 9993 - Measurement:  Minor discrepancy between Cm/Mm and Picas/Points with Grid Spacing criteria
            this.numericUpDownGridSpacing.Value = this.numericUpDownGridSpacing.Minimum;
            float maxValue;
            float increment;
            // Each unit gets its own cap and step. For example, Centimeters allow up to 5 in steps
            // of 0.1, so a converted 7 cm becomes 5. The default branch covers Inches and any
            // other unit with a cap of 2 and a step of 0.025.
            switch(m_oldUnits)
            {
                case PreferenceKeg.UnitsEnu.Centimeters:
                    maxValue = 5;
                    increment = .1f;
                    break;
                case PreferenceKeg.UnitsEnu.Millimeters:
                    maxValue = 50;
                    increment = 1;
                    break;
                case PreferenceKeg.UnitsEnu.Points:
                    maxValue = 144;
                    increment = 1;
                    break;
                case PreferenceKeg.UnitsEnu.Picas:
                    maxValue = 12;
                    increment = 1.0f / 12.0f;
                    break;
                default:
                    maxValue = 2;
                    increment = .025f;
                    break;
            }
            if (value > maxValue)
            {
                value = maxValue;
            }

            // The designer sets the minimum to 0.01, so a converted value of 0.004 is raised to
            // 0.01.
            if ((decimal)value < this.numericUpDownGridSpacing.Minimum)
            {
                value = decimal.ToSingle(this.numericUpDownGridSpacing.Minimum);
            }

            // Maximum is set before Value because NumericUpDown throws when Value exceeds the
            // current Maximum. For example, 144 points would fail against the inch maximum of 2 if
            // the order were reversed.
            this.numericUpDownGridSpacing.Maximum = (decimal) maxValue;
            this.numericUpDownGridSpacing.Value = (decimal) value;
            this.numericUpDownGridSpacing.Increment = (decimal) increment;
        }
        private void OnSnapToMarkupCheckChanged(object sender, EventArgs e)
        {
            UpdateEnabledProperties();
        }
        private void OnSnapToContentCheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledProperties();
        }
        private void UpdateEnabledProperties()
        {
            // Both snap modes share the list, sensitivity, and color settings, so these controls
            // stay enabled while either box is checked.
            bool enabled = this.checkBoxSnapToContent.Checked || this.checkBoxSnapToMarkup.Checked;
            this.listViewSnap.Enabled = enabled;
            this.trackBarSensitivity.Enabled = enabled;
            this.labelSensitivity.Enabled = enabled;
            this.labelHigh.Enabled = enabled;
            this.labelLow.Enabled = enabled;
            this.labelSnapColor.Enabled = enabled;
            this.buttonSnapColor.Enabled = enabled;
        }
        #endregion
        #endregion
    }
}
