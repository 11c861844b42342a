// BBKeyEventArgs (platform independent key event data) holds a key code with modifier bits in one
// value, laid out as System.Windows.Forms.Keys: the low 16 bits the key code, the high bits
// Shift/Control/Alt.
using System;

namespace DradeZa.Dependencies
{
    [Flags]
    public enum BBKeys
    {
        None = 0,
        /// <summary>Mask of the key code bits.</summary>
        KeyCode = 0x0000FFFF,
        /// <summary>Mask of the modifier bits.</summary>
        Modifiers = unchecked((int)0xFFFF0000),
        Shift = 0x00010000,
        Control = 0x00020000,
        Alt = 0x00040000
    }
}
