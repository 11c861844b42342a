/*
 * Converts WPF keyboard data into WinForms key values, for handing WPF input to WinForms-style
 * handlers.
 */
using System.Windows.Input;

namespace Mirilix.Windows.UI.Utilities
{
    public static class KeysToKeyExts
    {
        public static System.Windows.Forms.KeyEventArgs ToWinforms(this KeyEventArgs keyEventArgs)
        {
            // When Alt is held, WPF reports Key.System and puts the real key in SystemKey.
            var wpfKey = keyEventArgs.Key == Key.System ? keyEventArgs.SystemKey : keyEventArgs.Key;
            var modifierKeys = ToWinforms(keyEventArgs.KeyboardDevice.Modifiers);
            // The virtual-key code fills the low bits of Keys, and the modifier flags are OR'd
            // into the high bits.
            return new System.Windows.Forms.KeyEventArgs((System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(wpfKey) | modifierKeys);
        }

        /// <summary>
        /// Only Alt, Control and Shift are carried over; ModifierKeys.Windows has no counterpart
        /// here and is dropped.
        /// </summary>
        public static System.Windows.Forms.Keys ToWinforms(this ModifierKeys modifier)
        {
            var winformsKey = System.Windows.Forms.Keys.None;
            if ((modifier & ModifierKeys.Alt) == ModifierKeys.Alt)
                winformsKey |= System.Windows.Forms.Keys.Alt;
            if ((modifier & ModifierKeys.Control) == ModifierKeys.Control)
                winformsKey |= System.Windows.Forms.Keys.Control;
            if ((modifier & ModifierKeys.Shift) == ModifierKeys.Shift)
                winformsKey |= System.Windows.Forms.Keys.Shift;
            return winformsKey;
        }
    }
}
