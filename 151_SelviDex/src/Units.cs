using System;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex
{
    /// <summary>
    /// A class to manage units and their interaction.
    /// </summary>
    public class Units
    {
        /// <summary> Inched to Inched conversion </summary>
        private const double InchesConvert = 1.0;

        /// <summary> Inches to Millimeters conversion </summary>
        private const double MillimetersConvert = 25.4;

        /// <summary> Inches to Pixels conversion </summary>
        private const double PixelsConvert = 72.0;

        /// <summary> Current base unit </summary>
        private BbUnits m_eUnit;

        /// <summary>
        /// Enum to set the current unit within the program.
        /// </summary>
        public enum BbUnits
        {
            /// <summary> </summary>
            Invalid = -1,

            /// <summary> Inches are used for all measurements </summary>
            Inches = 0,

            /// <summary> Millimeters are used for all measurements </summary>
            Millimeters = 1,

            /// <summary> Pixels are used for all measurements </summary>
            Pixels = 2
        }

        /// <summary>
        /// Event handler for a unit change within the program.
        /// </summary>
        public event OnUnitsChangedDelegate OnUnitsChanged;

        /// <summary>
        /// A constructor for a unit class.
        /// </summary>
        /// <param name="pUnits"></param>
        public Units(BbUnits pUnits)
        {
            // No change event is raised for the starting unit.
            m_eUnit = pUnits;
        }

        /// <summary>
        /// Gets or sets current base unit against which all user input will be matched.
        /// </summary>
        public BbUnits Unit
        {
            get { return m_eUnit; }
            set
            {
                if (m_eUnit != value)
                {
                    // The event is raised before the field changes, so handlers still see the old
                    // unit; with no handler attached no event is raised.
                    if (OnUnitsChanged != null) OnUnitsChanged(value);
                    m_eUnit = value;
                }
            }
        }

        /// <summary>
        /// Given a Units enumeration value, returns the English text associated with it.
        /// </summary>
        /// <param name="pUnit">Unit to look up.</param>
        /// <returns>String of the localized text associated with the specified enumeration value.</returns>
        public string UnitText(BbUnits pUnit)
        {
            // Invalid or unknown units give an empty string.
            switch (pUnit)
            {
                case BbUnits.Inches:
                    return CoreLoc.Translated.UtilMsgUnitsInches;
                case BbUnits.Millimeters:
                    return CoreLoc.Translated.UtilMsgUnitsMM;
                case BbUnits.Pixels:
                    return CoreLoc.Translated.UtilMsgUnitsPixels;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Formats a textbox to a specific unit.
        /// </summary>
        /// <param name="pTextBox">Textbox to be modified. This textbox contains double text that may or may not be a decimal.</param>
        /// <param name="pUnit">Unit in which the text is to be formatted.</param>
        public void FormatTextBox(ref TextBox pTextBox, BbUnits pUnit)
        {
            // Empty text is left unchanged; non-numeric text makes double.Parse throw to the
            // caller.
            if (pTextBox.Text != "")
            {
                // Decimal places per unit are 6 for inches, 2 for millimetres and 4 for pixels;
                // Invalid leaves the text as typed but it is still trimmed below.
                switch (pUnit)
                {
                    case BbUnits.Inches:
                        pTextBox.Text = string.Format("{0:0.000000}", double.Parse(pTextBox.Text));
                        break;
                    case BbUnits.Millimeters:
                        pTextBox.Text = string.Format("{0:0.00}", double.Parse(pTextBox.Text));
                        break;
                    case BbUnits.Pixels:
                        pTextBox.Text = string.Format("{0:0.0000}", double.Parse(pTextBox.Text));
                        break;
                }
                // Trailing zeros are trimmed only when a point exists, so "100" is kept;
                // "1.500000" becomes "1.5", and "2.000000" becomes "2".
                if (pTextBox.Text.Contains("."))
                {
                    pTextBox.Text = pTextBox.Text.TrimEnd('0');
                    pTextBox.Text = pTextBox.Text.TrimEnd('.');
                }
                // Trimming cannot leave an empty string from a number, but the check guards the
                // result anyway.
                if (pTextBox.Text.Length == 0)
                {
                    pTextBox.Text = "0";
                }
            }
        }

        /// <summary>
        /// Formats a textbox to the unit set as the current unit.
        /// </summary>
        /// <param name="pTextBox">Textbox to be modified. This textbox contains double text that may or may not be a decimal.</param>
        public void FormatTextBox(ref TextBox pTextBox)
        {
            FormatTextBox(ref pTextBox, m_eUnit);
        }

        /// <summary>
        /// Converts a double from one unit to another.
        /// </summary>
        /// <param name="pInput">Input value being converted.</param>
        /// <param name="pBaseUnit">Unit that is being converted from.</param>
        /// <param name="pTargetUnit">Unit that is being converted to.</param>
        /// <returns></returns>
        public double Convert(double pInput, BbUnits pBaseUnit, BbUnits pTargetUnit)
        {
            // Every conversion passes through inches; an Invalid unit on either side gives 0.
            double inches = 0.0, output = 0.0;

            switch (pBaseUnit)
            {
                case BbUnits.Inches:
                    inches = pInput;
                    break;
                case BbUnits.Millimeters:
                    // 50.8 mm becomes 2 in, and in pixels (points, at 72 per inch) 144.
                    inches = pInput / MillimetersConvert;
                    break;
                case BbUnits.Pixels:
                    inches = pInput / PixelsConvert;
                    break;
            }

            switch (pTargetUnit)
            {
                case BbUnits.Inches:
                    output = inches;
                    break;
                case BbUnits.Millimeters:
                    output = inches * MillimetersConvert;
                    break;
                case BbUnits.Pixels:
                    output = inches * PixelsConvert;
                    break;
            }

            return output;
        }

        /// <summary>
        /// Converts a value from the base unit to the targeted unit.
        /// </summary>
        /// <param name="pInput">Input value to be converted.</param>
        /// <param name="pUnit">Unit that you want to convert to.</param>
        /// <returns></returns>
        public double ConvertFromBaseUnit(double pInput, BbUnits pUnit)
        {
            return Convert(pInput, m_eUnit, pUnit);
        }

        /// <summary>
        /// Converts a value from the base unit to the targeted unit.
        /// </summary>
        /// <param name="pInput">Input value to be converted.</param>
        /// <param name="pUnit">Unit that you want to convert to.</param>
        /// <returns></returns>
        public string ConvertFromBaseUnit(string pInput, BbUnits pUnit)
        {
            try
            {
                if (pInput == "")
                {
                    return "";
                }
                else
                {
                    // The text is parsed and formatted in the current culture, not with NFI, and
                    // any parse failure gives "".
                    return ConvertFromBaseUnit(double.Parse(pInput), pUnit).ToString();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Converts a value from a targeted unit to a base unit.
        /// </summary>
        /// <param name="pInput">Input value to be converted.</param>
        /// <param name="pUnit">Unit that you want to convert from.</param>
        /// <returns></returns>
        public double ConvertToBaseUnit(double pInput, BbUnits pUnit)
        {
            return Convert(pInput, pUnit, m_eUnit);
        }

        /// <summary>
        /// Converts a value from a targeted unit to a base unit.
        /// </summary>
        /// <param name="pInput">Input value to be converted.</param>
        /// <param name="pUnit">Unit that you want to convert from.</param>
        /// <returns></returns>
        public string ConvertToBaseUnit(string pInput, BbUnits pUnit)
        {
            try
            {
                // Unlike the opposite direction there is no empty-string check, but "" fails to
                // parse and also gives "".
                return ConvertToBaseUnit(double.Parse(pInput), pUnit).ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
