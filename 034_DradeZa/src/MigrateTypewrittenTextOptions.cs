using DradeZa.Forms;

namespace DradeZa {
  /// <summary>
  /// Class MigrateTypewrittenTextOptions
  /// </summary>
  public class MigrateTypewrittenTextOptions {
    /// <summary>
    /// Migrate text fields
    /// </summary>
    public bool MigrateTextField;
    /// <summary>
    /// Migrate combo boxes
    /// </summary>
    public bool MigrateComboBox;
    /// <summary>
    /// Migrate Checkboxes
    /// </summary>
    public bool MigrateCheckBox;
    /// <summary>
    /// Migrate Radio buttons
    /// </summary>
    public bool MigrateRadioButton;
    
    /// <summary>
    /// Constructor
    /// Default value is true for all migration features
    /// </summary>
    public MigrateTypewrittenTextOptions() {
      MigrateTextField = true;
      MigrateComboBox = true;
      MigrateCheckBox = true;
      MigrateRadioButton = true;
    }

    /// <summary>
    /// Check whether the given annotation should be migrated
    /// </summary>
    /// <param name="pField">The field to check if it should be migrated</param>
    /// <returns>True if the field should be migrated</returns>
    public bool CheckFormField(AcroFormField pField) {
      if (pField == null) {
        return false;
      }
      // Read-only fields are never migrated, whatever the per-type flags say.
      if (pField.ReadOnly) {
        return false;
      }

      if (pField is AcroFormFieldText) {
        return MigrateTextField;
      } else if (pField is AcroFormFieldChoiceComboBox) {
        return MigrateComboBox;
      } else if (pField is AcroFormFieldButtonCheckBox) {
        // Radio buttons are check box fields with Radio set, so they are tested here and follow
        // MigrateRadioButton instead of MigrateCheckBox.
        if ((pField as AcroFormFieldButtonCheckBox).Radio) {
          return MigrateRadioButton;
        }
        return MigrateCheckBox;
      } else {
        return false;
      }
    }
  }
}
