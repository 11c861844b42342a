/*
 * Carries wizard page state in an event: enabled by default, forward navigation allowed, and
 * SelectedIndex -1 until it is set.
 */
namespace Mirilix.Windows.Dialogs.Wizard
{
    using System;

    public class WizardEventArgs : EventArgs
    {
        public WizardEventArgs()
        {
            EnabledState = true;
            SelectedIndex = -1;
            DisableForward = false;
        }

        public bool EnabledState { get; set; }

        public int SelectedIndex { get; set; }

        public bool DisableForward { get; set; }
    }
}
