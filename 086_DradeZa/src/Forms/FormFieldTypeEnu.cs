namespace DradeZa.Forms
{
    /// <summary>
    /// The values are implicit, from Pushbutton = 0 to Image = 8. Inserting or reordering a member
    /// changes every later value.
    /// </summary>
    public enum FormFieldTypeEnu
    {
        /// <summary>
        /// Interactive button to trigger event
        /// </summary>
        Pushbutton,
        /// <summary>
        /// Checkbox
        /// </summary>
        Checkbox,
        /// <summary>
        /// Radiobutton
        /// </summary>
        Radiobutton,
        /// <summary>
        /// Text field
        /// </summary>
        Text,
        /// <summary>
        /// Text field with no rendering text based on value
        /// </summary>
        TextPassword,
        /// <summary>
        /// Listbox
        /// </summary>
        Listbox,
        /// <summary>
        /// Combobox
        /// </summary>
        Combobox,
        /// <summary>
        /// Signature
        /// </summary>
        Signature,
        /// <summary>
        /// Image field used for signature scribing with multiple appearances on, off, down, rollover.
        /// </summary>
        Image
    }
}
