using DradeZa.Forms;

namespace DradeZa
{
    /// <summary>
    /// Encapsulates options available when converting form fields to redactions.
    /// </summary>
    public class MigrateTypewrittenTextOptions
    {
        /// <summary>
        /// Whether to convert text fields' contents to redaction.
        /// </summary>
        public bool MigrateTextField;

        /// <summary>
        /// Whether to convert combo boxes' contents to redaction.
        /// </summary>
        public bool MigrateComboBox;

        /// <summary>
        /// Whether to convert check boxes' contents to redaction.
        /// </summary>
        public bool MigrateCheckBox;

        /// <summary>
        /// Whether to convert radio buttons' contents to redaction.
        /// </summary>
        public bool MigrateRadioButton;

        /// <summary>
        /// Constructs the default instance of this class.
        /// </summary>
        public MigrateTypewrittenTextOptions() {
            MigrateTextField = true;

            MigrateComboBox = true;

            MigrateCheckBox = true;

            MigrateRadioButton = true;
        }

        /// <summary>
        /// Validates if this form field should be migrated
        /// </summary>
        /// <param name="pField">The form field</param>
        public bool CheckFormField(
            AcroFormField pField)
        {
            // A null field is never migrated.
            if (pField == null)
                return false;

            // Read-only fields are skipped before any type switch is checked.
            if (pField.ReadOnly)
                return false;

            if (pField is AcroFormFieldText)
                return MigrateTextField;

            if (pField is AcroFormFieldChoiceComboBox)
                return MigrateComboBox;

            if (pField is AcroFormFieldButtonCheckBox)
            {
                // Radio buttons share the check-box class and are told apart only by Radio, so
                // each has its own switch.
                if ((pField as AcroFormFieldButtonCheckBox).Radio)
                    return MigrateRadioButton;

                return MigrateCheckBox;
            }

            // Field types not listed here, such as list boxes or push buttons, are never migrated.
            return false;
        }
        
    }
}
