/*
 * Answers two yes-or-no questions about a keyboard shortcut: whether it may not be assigned at
 * all, and whether it is one of a fixed group of reserved shortcuts. Both answers come from two
 * static lookup sets of Windows Forms key values wrapped as KeyboardShortcutWin. The sets are
 * built once, when the class is first used, and the code here never changes them. Instances keep
 * no state of their own, so every instance gives the same answers and the two queries can be
 * called in any order. The checks are independent: a shortcut found in both sets makes both
 * methods return true, and one found in neither makes both return false.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Windows.User;

namespace Mirilix.Windows
{
	/// <summary>
	/// Callers that hold an IShortcutPermissions reference reach both checks through that
	/// interface. The class adds no members beyond the two queries, and both read only the shared
	/// static sets.
	/// </summary>
	public class ShortcutPermissions : IShortcutPermissions
    {
        /// <summary>
        /// Reserved shortcuts, checked by IsShortcutFixed. Each entry is a Keys value whose low
        /// bits carry a key code and whose Shift, Control and Alt flags carry modifiers, so the
        /// same key with different modifiers is a separate entry: Keys.Add, Keys.Add | Keys.Shift
        /// and Keys.Add | Keys.Control are three distinct members. An entry written as a union of
        /// several key names, such as LButton | RButton | Space, is one combined key-code value,
        /// not several keys pressed together. The set also holds the unmodified digits D0 to D9 and
        /// NumPad0 to NumPad9, the arrow keys, Tab, Home, End and Delete. OemQuotes and S | Alt are
        /// each written twice, and HashSet stores items it considers equal only once.
        /// </summary>
        private static HashSet<IKeyboardShortCut> _reservedKeys = new HashSet<IKeyboardShortCut>()
        {
            new KeyboardShortcutWin(Keys.Delete), new KeyboardShortcutWin(Keys.Right), new KeyboardShortcutWin(Keys.Left), new KeyboardShortcutWin(Keys.Up),
            new KeyboardShortcutWin(Keys.Down), new KeyboardShortcutWin(Keys.Tab), new KeyboardShortcutWin(Keys.Home), new KeyboardShortcutWin(Keys.End),
            new KeyboardShortcutWin(Keys.Oemplus), new KeyboardShortcutWin(Keys.Add), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift),
            new KeyboardShortcutWin(Keys.Add | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control),
            new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control),
            new KeyboardShortcutWin(Keys.Add | Keys.Control), new KeyboardShortcutWin(Keys.OemMinus), new KeyboardShortcutWin(Keys.Subtract), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Shift),
            new KeyboardShortcutWin(Keys.Subtract | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control), new KeyboardShortcutWin(Keys.Subtract | Keys.Control),
            new KeyboardShortcutWin(Keys.NumPad8 | Keys.Shift), new KeyboardShortcutWin(Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.D0), new KeyboardShortcutWin(Keys.D1),
            new KeyboardShortcutWin(Keys.D2), new KeyboardShortcutWin(Keys.D3), new KeyboardShortcutWin(Keys.D4), new KeyboardShortcutWin(Keys.D5), new KeyboardShortcutWin(Keys.D6),
            new KeyboardShortcutWin(Keys.D7), new KeyboardShortcutWin(Keys.D8), new KeyboardShortcutWin(Keys.D9), new KeyboardShortcutWin(Keys.NumPad0), new KeyboardShortcutWin(Keys.NumPad1), new KeyboardShortcutWin(Keys.NumPad2),
            new KeyboardShortcutWin(Keys.NumPad3), new KeyboardShortcutWin(Keys.NumPad4), new KeyboardShortcutWin(Keys.NumPad5), new KeyboardShortcutWin(Keys.NumPad6), new KeyboardShortcutWin(Keys.NumPad7),
            new KeyboardShortcutWin(Keys.NumPad8), new KeyboardShortcutWin(Keys.NumPad9), new KeyboardShortcutWin(Keys.ShiftKey | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Shift),
            new KeyboardShortcutWin(Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift),
            new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift),
            new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift),
            new KeyboardShortcutWin(Keys.OemQuestion), new KeyboardShortcutWin(Keys.OemQuotes), new KeyboardShortcutWin(Keys.MButton | Keys.Space | Keys.Control), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Space | Keys.Control),
            new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Control), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Space | Keys.Control), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control),
            new KeyboardShortcutWin(Keys.A | Keys.Control), new KeyboardShortcutWin(Keys.A | Keys.Shift | Keys.Control), new KeyboardShortcutWin(Keys.B | Keys.Shift | Keys.Control), new KeyboardShortcutWin(Keys.F | Keys.Control),
            new KeyboardShortcutWin(Keys.I | Keys.Control), new KeyboardShortcutWin(Keys.U | Keys.Control), new KeyboardShortcutWin(Keys.C | Keys.Control), new KeyboardShortcutWin(Keys.Q | Keys.Control), new KeyboardShortcutWin(Keys.X | Keys.Control),
            new KeyboardShortcutWin(Keys.V | Keys.Control), new KeyboardShortcutWin(Keys.Z | Keys.Control), new KeyboardShortcutWin(Keys.Y | Keys.Control), new KeyboardShortcutWin(Keys.S | Keys.Control), new KeyboardShortcutWin(Keys.F7 | Keys.Control), new KeyboardShortcutWin(Keys.Space | Keys.Shift | Keys.Control), new KeyboardShortcutWin(Keys.J | Keys.Shift | Keys.Control),
            new KeyboardShortcutWin(Keys.Z | Keys.Shift | Keys.Control), new KeyboardShortcutWin(Keys.A | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.O | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.F1 | Keys.Shift), new KeyboardShortcutWin(Keys.F2),
            new KeyboardShortcutWin(Keys.F5), new KeyboardShortcutWin(Keys.F9), new KeyboardShortcutWin(Keys.F10), new KeyboardShortcutWin(Keys.S | Keys.Alt), new KeyboardShortcutWin(Keys.OemQuotes), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Space | Keys.Alt),
            new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt), new KeyboardShortcutWin(Keys.C | Keys.Alt), new KeyboardShortcutWin(Keys.L | Keys.Alt), new KeyboardShortcutWin(Keys.N | Keys.Alt),
            new KeyboardShortcutWin(Keys.P | Keys.Alt), new KeyboardShortcutWin(Keys.Q | Keys.Alt), new KeyboardShortcutWin(Keys.S | Keys.Alt), new KeyboardShortcutWin(Keys.T | Keys.Alt), new KeyboardShortcutWin(Keys.U | Keys.Alt), new KeyboardShortcutWin(Keys.Y | Keys.Alt),
            new KeyboardShortcutWin(Keys.X | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Alt), new KeyboardShortcutWin(Keys.NumPad1 | Keys.Alt), new KeyboardShortcutWin(Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Alt),
            new KeyboardShortcutWin(Keys.NumPad2 | Keys.Alt), new KeyboardShortcutWin(Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Alt), new KeyboardShortcutWin(Keys.NumPad4 | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.Back | Keys.Alt),
            new KeyboardShortcutWin(Keys.RButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.OemQuotes | Keys.Shift),
            new KeyboardShortcutWin(Keys.LButton | Keys.Space | Keys.Alt), new KeyboardShortcutWin(Keys.RButton | Keys.Space | Keys.Alt), new KeyboardShortcutWin(Keys.M | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.Back | Keys.Shift), new KeyboardShortcutWin(Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift),
            new KeyboardShortcutWin(Keys.Back | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift)
        };

        /// <summary>
        /// Shortcuts that may not be assigned, checked by IsShortcutForbidden. The set holds plain
        /// keys such as Space, Return, Escape, the Windows keys, Caps Lock and Num Lock, many
        /// combined key-code values paired with Control, Alt or Shift, and Shift | Alt, which
        /// carries modifier flags and no key code. OemQuotes is listed here and also in the
        /// reserved set, so both queries answer true for that key.
        /// </summary>
        private static HashSet<IKeyboardShortCut> _forbiddenKeys = new HashSet<IKeyboardShortCut>()
        {
            new KeyboardShortcutWin(Keys.Space), new KeyboardShortcutWin(Keys.LWin), new KeyboardShortcutWin(Keys.RWin), new KeyboardShortcutWin(Keys.Return), new KeyboardShortcutWin(Keys.Back), new KeyboardShortcutWin(Keys.Insert), new KeyboardShortcutWin(Keys.Prior), new KeyboardShortcutWin(Keys.Next), new KeyboardShortcutWin(Keys.Escape), new KeyboardShortcutWin(Keys.Divide), new KeyboardShortcutWin(Keys.Multiply), new KeyboardShortcutWin(Keys.Decimal), new KeyboardShortcutWin(Keys.OemPeriod), new KeyboardShortcutWin(Keys.Capital), new KeyboardShortcutWin(Keys.NumLock),
            new KeyboardShortcutWin(Keys.RButton | Keys.Space | Keys.F17 | Keys.Control), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Space | Keys.F17 | Keys.Control), new KeyboardShortcutWin(Keys.MButton | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.RButton | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt),
            new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Space | Keys.F17 | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.Space | Keys.F17 | Keys.Shift | Keys.Control), new KeyboardShortcutWin(Keys.LButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control),
            new KeyboardShortcutWin(Keys.RButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control), new KeyboardShortcutWin(Keys.Space | Keys.F17 | Keys.Shift | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.MButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control | Keys.Alt),
            new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.RButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Control | Keys.Alt), new KeyboardShortcutWin(Keys.RButton | Keys.MButton | Keys.Space | Keys.Control),
            new KeyboardShortcutWin(Keys.Back | Keys.Space | Keys.Control), new KeyboardShortcutWin(Keys.Space | Keys.Control), new KeyboardShortcutWin(Keys.OemQuotes), new KeyboardShortcutWin(Keys.MButton | Keys.Space | Keys.F17 | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Space | Keys.F17 | Keys.Alt),
            new KeyboardShortcutWin(Keys.Shift | Keys.Alt), new KeyboardShortcutWin(Keys.RButton | Keys.MButton | Keys.Space | Keys.Alt), new KeyboardShortcutWin(Keys.Back | Keys.Space | Keys.Alt), new KeyboardShortcutWin(Keys.Space | Keys.F17 | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.Space | Keys.F17 | Keys.Shift),
            new KeyboardShortcutWin(Keys.MButton | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.LButton | Keys.RButton | Keys.Space | Keys.Shift), new KeyboardShortcutWin(Keys.MButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.MButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Alt),
            new KeyboardShortcutWin(Keys.Space | Keys.F17 | Keys.Shift | Keys.Alt), new KeyboardShortcutWin(Keys.LButton | Keys.Space | Keys.F17 | Keys.Shift | Keys.Alt)
        };

        /// <summary>
        /// Returns true only when an equal shortcut is among the forbidden entries. The check is a
        /// hash-set membership test, so its cost does not grow with the number of entries. For
        /// example, a shortcut built from Keys.Escape is found and yields true, while one built
        /// from Keys.Escape | Keys.Shift is a different value and yields false.
        /// </summary>
        public bool IsShortcutForbidden(IKeyboardShortCut pShortcut)
        {
            // HashSet compares items with the default equality comparer of its element type. A
            // caller's shortcut therefore matches an entry only if its Equals and GetHashCode
            // compare key values. If they use reference equality, a newly created shortcut object
            // never equals any entry, and the method returns false.
            return _forbiddenKeys.Contains(pShortcut);
        }

        /// <summary>
        /// Returns true when the shortcut is among the reserved entries. For example, a shortcut
        /// built from Keys.C | Keys.Control is in the reserved set, so the result is true.
        /// IsShortcutForbidden returns false for the same shortcut, because that value is absent
        /// from the forbidden set.
        /// </summary>
        public bool IsShortcutFixed(IKeyboardShortCut pShortcut)
        {
            // Matching follows the same equality rule as the forbidden check, and modifiers are
            // part of the value. Keys.F2 is reserved, but Keys.F2 | Keys.Control is a different
            // value and is not. A result of false means only that the shortcut is not reserved;
            // whether it is forbidden needs a separate IsShortcutForbidden call.
            return _reservedKeys.Contains(pShortcut);
        }
    }

}
