namespace Mirilix.Windows.Tabs.Studio.Views
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Describes a dialog that is shown after a delay.
    /// </summary>
    public interface IDelayedDialog : IDialog
    {
        #region Instance Methods

        /// <summary>
        /// Waits for the given delay before the dialog appears; returns how it was closed.
        /// </summary>
        DialogResult ShowDialog(IWin32Window owner, TimeSpan delay);

        /// <summary>
        /// Same as the overload above, with no owner window.
        /// </summary>
        DialogResult ShowDialog(TimeSpan delay);

        #endregion Instance Methods
    }
}
