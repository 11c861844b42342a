/*
 * Carries one key event as a BBKeys value. KeyCode and Modifiers split that value with masks, and
 * Alt, Control and Shift each test one flag. Handled is the only member that outside code can set.
 */
namespace DradeZa.Dependencies
{
    /// <summary>
    /// Platform independent key event data.
    /// </summary>
    public class BBKeyEventArgs
    {
        public BBKeyEventArgs(BBKeys pKeyData, bool pHandled = false)
        {
            KeyData = pKeyData;
            Handled = pHandled;
        }

        public virtual bool Alt
        {
            get { return KeyData.HasFlag(BBKeys.Alt); }
        }

        public bool Control
        {
            get { return KeyData.HasFlag(BBKeys.Control); }
        }

        public bool Handled { get; set; }

        public BBKeys KeyCode
        {
            get { return KeyData & BBKeys.KeyCode; }
        }

        public BBKeys KeyData { get; private set; }

        public int KeyValue
        {
            // The masked key code from KeyCode, cast to int; modifier bits are not included.
            get { return (int)KeyCode; }
        }

        public BBKeys Modifiers
        {
            get { return KeyData & BBKeys.Modifiers; }
        }

        public virtual bool Shift
        {
            get { return KeyData.HasFlag(BBKeys.Shift); }
        }
    }
}
