using System;
using System.Windows.Forms;

namespace SelviDex
{
    /// <summary>
    /// Helper class for controls to reflect and represent
    /// a DataHash.
    /// </summary>
    public static class ControlUtilities
    {
        /// <summary>
        /// Updates a <see cref="ComboBox"/> given a particular key that
        /// maps to a specific combo box.
        /// </summary>
        /// <param name="cb">Combo box.</param>
        /// <param name="settings">DataHash.</param>
        /// <param name="key">Key the combo box maps to.</param>
        public static void UpdateComboBox(ComboBox cb, IDataHash data, string key)
        {
            // A neutral key clears the selection, because its value differs across the merged
            // settings.
            if (data.IsNeutral(key))
            {
                cb.SelectedIndex = -1;
            }
            else
            {
                // The stored int is used directly as an index, so a value outside the list's range
                // throws ArgumentOutOfRangeException.
                cb.SelectedIndex = data.GetInt(key);
            }
        }

        /// <summary>
        /// Updates a <see cref="ComboBox"/> given a key and the text needed to
        /// set the combo box. This is used when the combo box is an editable
        /// text box and not a list itself.
        /// </summary>
        /// <param name="cb">Combo box to look up.</param>
        /// <param name="data">DataHash containing the text.</param>
        /// <param name="key">Key to retrieve text.</param>
        public static void UpdateComboBoxText(ComboBox cb, IDataHash data, string key)
        {
            if (data.IsNeutral(key))
            {
                cb.Text = string.Empty;
            }
            else
            {
                cb.Text = data.GetString(key);
            }
        }

        /// <summary>
        /// Updates a <see cref="ComboBox"/> given a key, the text needed to
        /// set the combo box, and a functor to perform transformations given
        /// extern circumstance. This is used when the combo box is an editable
        /// text box and not a list itself. The functor is useful for
        /// transposing data based on the unit of measurement.
        /// </summary>
        /// <param name="cb">Combo box to look up.</param>
        /// <param name="data">DataHash containing the text.</param>
        /// <param name="key">Key to retrieve text.</param>
        /// <param name="functor">Function object to be used to transpose a value.</param>
        public static void UpdateComboBox(ComboBox cb, IDataHash data, string key, Func<int, int> functor)
        {
            if (data.IsNeutral(key))
            {
                cb.SelectedIndex = -1;
            }
            else
            {
                // The functor maps the stored value to a list index, for example to adjust for the
                // unit list order.
                cb.SelectedIndex = functor(data.GetInt(key));
            }
        }

        /// <summary>
        /// Updates a <see cref="CheckBox"/> given a key that maps to a
        /// specific checkbox.
        /// </summary>
        /// <param name="cb">Check box to update.</param>
        /// <param name="data">DataHash containing the boolean.</param>
        /// <param name="key">Key to the boolean.</param>
        public static void UpdateCheckbox(CheckBox cb, IDataHash data, string key)
        {
            if (data.IsNeutral(key))
            {
                // Indeterminate shows that the merged settings disagree on this key.
                cb.CheckState = CheckState.Indeterminate;
            }
            else
            {
                cb.Checked = data.GetBool(key);
            }
        }

        /// <summary>
        /// Updates a textbox given a specified key that maps to some object
        /// in a <see cref="DataHash"/>.
        /// </summary>
        /// <param name="tb">Textbox to be updated.</param>
        /// <param name="data">DataHash to look into.</param>
        /// <param name="key">Key to look up what is being represented.</param>
        public static void UpdateTextbox(TextBox tb, IDataHash data, string key)
        {
            if (data.IsNeutral(key))
            {
                tb.Text = string.Empty;
            }
            else
            {
                tb.Text = data.GetString(key);
            }
        }

        /// <summary>
        /// Updates a textbox given a specified key that maps to some object
        /// in a <see cref="DataHash"/> and an appropriate functor to transmute
        /// the value to useful text.
        /// </summary>
        /// <param name="tb">Textbox to be updated.</param>
        /// <param name="data">DataHash to look into.</param>
        /// <param name="key">Key to look up what is being represented.</param>
        /// <param name="functor">A function object used to manipulate a value
        /// to something useful.</param>
        public static void UpdateTextbox<T>(TextBox tb, IDataHash data, string key, Func<T> functor)
        {
            if (data.IsNeutral(key))
            {
                tb.Text = string.Empty;
            }
            else
            {
                // The functor supplies the text instead of the hash; it runs only for keys that
                // are not neutral.
                tb.Text = functor().ToString();
            }
        }

        /// <summary>
        /// Updates a numeric text spinner based on some key that maps to 
        /// to some numeric value in the <see cref="DataHash"/>.
        /// </summary>
        /// <param name="upDown">Numeric text spinner control.</param>
        /// <param name="settings">DataHash.</param>
        /// <param name="key">Key mapping to some desired value.</param>
        public static void UpdateNumericUpDown(NumericUpDown upDown, IDataHash data, string key)
        {
            if (data.IsNeutral(key))
            {
                // A neutral key shows 0, not blank; this throws if 0 is outside the control's
                // Minimum and Maximum.
                upDown.Value = 0;
            }
            else
            {
                // A value outside Minimum and Maximum throws ArgumentOutOfRangeException.
                upDown.Value = Convert.ToDecimal(data.GetDouble(key));
            }
        }

        /// <summary>
        /// Updates a numeric text spinner based on some key that maps to 
        /// to some numeric value in the <see cref="DataHash"/>. This update
        /// will also allow the user to pass in a generic function that can be used
        /// to transmute data to an appropriate form.
        /// 
        /// The delegate should be a func so values within the object can be converted to a decimal.
        /// </summary>
        /// <param name="upDown">Numeric text spinner control.</param>
        /// <param name="settings">DataHash.</param>
        /// <param name="key">Key mapping to some desired value.</param>
        /// <param name="functor">A Func object, usually a lamba, used to convert a value to a decimal.</param>
        public static void UpdateNumericUpDown(NumericUpDown upDown, IDataHash data, string key, Func<decimal> functor)
        {
            if (data.IsNeutral(key))
            {
                // Here a neutral key shows blank text but keeps the current Value, unlike the
                // overload above.
                upDown.ResetText();
            }
            else
            {
                upDown.Value = functor();
            }
        }
    }
}
