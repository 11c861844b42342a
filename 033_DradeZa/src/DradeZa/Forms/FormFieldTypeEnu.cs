namespace DradeZa.Forms
{
  /// <summary>
  /// Form field types
  /// </summary>
  public enum FormFieldTypeEnu
  {
    /// <summary>
    /// Push button
    /// </summary>
    Pushbutton = 0,

    /// <summary>
    /// Check box
    /// </summary>
    Checkbox = 1,

    /// <summary>
    /// Radio button
    /// </summary>
    Radiobutton = 2,

    /// <summary>
    /// Text field
    /// </summary>
    Text = 3,

    /// <summary>
    /// List box
    /// </summary>
    Listbox = 4,

    /// <summary>
    /// Combo box
    /// </summary>
    Combobox = 5,

    /// <summary>
    /// Signature field
    /// </summary>
    Signature = 6
  }
}
