using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Windows.Controls.MeasureInput
{
    /// <summary>
    /// A measured value and its unit: a number box (decimals, fractions, feet and inches as the
    /// unit takes them) beside a list of units. A committed value that parses is handed on in
    /// ValueChanged; a unit the user picks in UnitChanged, with the unit it replaces kept in
    /// PreviousUnit.
    /// </summary>
    public class MeasureInput : UserControl
    {
        private readonly NumberBox mNumberBox;
        private readonly ComboBox mComboUnits;

        private List<MeasureUnit> mUnits = new List<MeasureUnit>();
        private MeasureUnit mPreviousUnit;
        private string mLastValidText;
        private bool mSettingUnit;

        public MeasureInput()
        {
            mNumberBox = new NumberBox();
            mComboUnits = new ComboBox();
            SuspendLayout();
            mNumberBox.Dock = DockStyle.Fill;
            mNumberBox.Name = "numberBox";
            mNumberBox.Validating += NumberBox_Validating;
            mNumberBox.KeyDown += NumberBox_KeyDown;
            mComboUnits.Dock = DockStyle.Right;
            mComboUnits.DropDownStyle = ComboBoxStyle.DropDownList;
            mComboUnits.Name = "comboUnits";
            mComboUnits.Width = 64;
            mComboUnits.SelectedIndexChanged += ComboUnits_SelectedIndexChanged;
            Controls.Add(mNumberBox);
            Controls.Add(mComboUnits);
            Height = mComboUnits.Height;
            AllowZero = true;
            mLastValidText = string.Empty;
            ResumeLayout(false);
        }

        /// <summary>
        /// Called with the new unit when the user picks one; the flag says whether the value shown
        /// is to be converted into it (the box held a value and there was a unit before).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<MeasureUnit, bool> UnitChanged { get; set; }

        /// <summary>
        /// Called with the text of a value that is committed (Enter or leaving the box) and valid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Action<string> ValueChanged { get; set; }

        public bool AllowZero { get; set; }

        /// <summary>
        /// Whether an invalid text is replaced by the last valid one when the box is left.
        /// </summary>
        public bool RestoreIfInvalid { get; set; }

        public int DecimalPrecision
        {
            get { return mNumberBox.DecimalPrecision; }
            set { mNumberBox.DecimalPrecision = value; }
        }

        public bool ReadOnly
        {
            get { return mNumberBox.ReadOnly; }
            set
            {
                mNumberBox.ReadOnly = value;
                mComboUnits.Enabled = !value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<MeasureUnit> Units
        {
            get { return mUnits; }
            set
            {
                MeasureUnit selected = SelectedUnit;
                mUnits = value ?? new List<MeasureUnit>();
                try
                {
                    mSettingUnit = true;
                    mComboUnits.BeginUpdate();
                    mComboUnits.Items.Clear();
                    mComboUnits.Items.AddRange(mUnits.ToArray());
                    mComboUnits.EndUpdate();
                    mComboUnits.SelectedItem = selected;
                    if (mComboUnits.SelectedIndex < 0 && mComboUnits.Items.Count > 0)
                    {
                        mComboUnits.SelectedIndex = 0;
                    }
                }
                finally
                {
                    mSettingUnit = false;
                }
                mPreviousUnit = SelectedUnit;
            }
        }

        /// <summary>
        /// The unit shown; setting it selects the unit of the list that equals it without calling
        /// UnitChanged.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MeasureUnit SelectedUnit
        {
            get { return mComboUnits.SelectedItem as MeasureUnit; }
            set
            {
                try
                {
                    mSettingUnit = true;
                    mComboUnits.SelectedItem = value;
                }
                finally
                {
                    mSettingUnit = false;
                }
                mPreviousUnit = SelectedUnit;
            }
        }

        /// <summary>
        /// The unit that was shown before the user picked the current one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MeasureUnit PreviousUnit
        {
            get { return mPreviousUnit ?? SelectedUnit; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TextValue
        {
            get { return mNumberBox.Text; }
            set
            {
                mNumberBox.Text = value ?? string.Empty;
                if (IsValid())
                {
                    mLastValidText = mNumberBox.Text;
                }
            }
        }

        /// <summary>
        /// The value of the text in the selected unit (0 when it does not parse); setting it
        /// writes the value as the unit shows it.
        /// </summary>
        public float NumericValue
        {
            get
            {
                IMeasurementValue value = Parse(mNumberBox.Text);
                return value != null ? value.NumericValue : 0f;
            }
            set
            {
                IMeasurementValue measurementValue = CreateParser().DefaultValue;
                measurementValue.NumericValue = value;
                TextValue = measurementValue.Text;
            }
        }

        /// <summary>
        /// Whether the text parses in the selected unit, and is not zero unless zero is allowed.
        /// </summary>
        public bool IsValid()
        {
            IMeasurementValue value = Parse(mNumberBox.Text);
            if (value == null)
            {
                return false;
            }
            return AllowZero || value.NumericValue != 0f;
        }

        /// <summary>
        /// The value and its unit as one text, "value unit" (e.g. "4 ft"), the form one side of a
        /// scale's ratio is written in: the value in the selected unit as a plain number of the
        /// current culture (feet and inches too), then the unit's name.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FormattedTextValue
        {
            get
            {
                string value = NumericValue.ToString(CultureInfo.CurrentCulture);
                return SelectedUnit == null ? value : value + " " + SelectedUnit;
            }
        }

        /// <summary>
        /// Puts the caret in the value box with its text selected, so typing replaces it.
        /// </summary>
        public void SetFocus()
        {
            mNumberBox.Focus();
            mNumberBox.SelectAll();
        }

        private MeasureParser CreateParser()
        {
            List<MeasureUnit> units = new List<MeasureUnit>();
            if (SelectedUnit != null)
            {
                units.Add(SelectedUnit);
            }
            return new MeasureParser(units, DecimalPrecision);
        }

        private IMeasurementValue Parse(string pText)
        {
            if (string.IsNullOrWhiteSpace(pText))
            {
                return null;
            }
            return CreateParser().Parse(pText.Trim());
        }

        private void Commit()
        {
            if (IsValid())
            {
                mLastValidText = mNumberBox.Text;
                ValueChanged?.Invoke(mNumberBox.Text);
            }
            else if (RestoreIfInvalid)
            {
                mNumberBox.Text = mLastValidText;
            }
        }

        private void NumberBox_Validating(object sender, CancelEventArgs e)
        {
            if (!mNumberBox.ReadOnly)
            {
                Commit();
            }
        }

        private void NumberBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !mNumberBox.ReadOnly)
            {
                Commit();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void ComboUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mSettingUnit)
            {
                return;
            }
            bool convert = mPreviousUnit != null && Parse(mNumberBox.Text) != null;
            UnitChanged?.Invoke(SelectedUnit, convert);
            mPreviousUnit = SelectedUnit;
        }
    }
}
