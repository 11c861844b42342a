using System;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Each member is a single bit, so values combine with bitwise OR. For example, Change |
    /// CommitKey | Value is 1 + 4 + 65536 = 65541. The highest bit in use is WillCommit at 131072,
    /// which is 2^17.
    /// </summary>
    [Flags]
    public enum SetValuesEnum : long   //Long because of abs location of some attributes in API, even though they equal less than 32768
    {
        /// <summary>
        /// Entry can be changed (Text and Combo Box fields only)
        /// </summary>
        Change = 1,
        /// <summary>
        /// Bit 2, paired with Change at bit 1.
        /// </summary>
        ChangeEx = 2,

        /// <summary>
        /// Type of action (Text and Combo Box fields only).  Base.JSEvent.commitKey.
        /// </summary>
        CommitKey = 4,

        /// <summary>
        /// Field is full if one more character would exceed the field’s defined limits (Text fields only)
        /// </summary>
        FieldFull = 8,

        /// <summary>
        /// A key has been pressed, producing a character that is not yet committed (a dead key)
        /// </summary>
        KeyDown = 16,

        /// <summary>
        /// Constant indicating keyboard modifiers
        /// </summary>
        Modifier = 32,

        /// <summary>
        /// True if the reason the script is being executed is selected by the user,
        /// as opposed to the document being opened
        /// </summary>
        RC = 64,
        /// <summary>
        /// RichChange and RichChangeEx take bits 128 and 256, between RC and RichValue; every
        /// member keeps a distinct power of two.
        /// </summary>
        RichChange = 128,
        RichChangeEx = 256,

        /// <summary>
        /// String with the new text to add on a WillCommit event (Text and Combo Box fields only).
        /// </summary>
        RichValue = 512,

        /// <summary>
        /// Start of the selection range (Text fields only)
        /// </summary>
        SelEnd = 1024,

        /// <summary>
        /// End of the selection range (Text fields only).
        /// </summary>
        SelStart = 2048,

        /// <summary>
        /// Is the shift key held down?
        /// </summary>
        Shift = 4096,      

        /// <summary>
        /// Source for changed value.  Base.JSEvent.changeEx.
        /// </summary>
        Source = 8192,

        /// <summary>
        /// Target on which the MouseEnter/MouseExit triggered the calculation
        /// </summary>
        Target = 16384,

        /// <summary>
        /// Name of the target on which the MouseEnter/MouseExit triggered the calculation.
        /// </summary>
        /// <remarks>Not implemented in Adobe</remarks>
        TargetName = 32768,

        /// <summary>
        /// Annotation Core.PDF.value
        /// </summary>
        Value = 65536,

        /// <summary>
        /// Can the field's value be committed
        /// </summary>
        WillCommit = 131072
    }
}
