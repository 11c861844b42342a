/*
 * Describes a dialog in the shape WinForms exposes: a caption, modeless Show with an owner, and
 * modal ShowDialog with or without one. It also inherits cross-thread invocation, a window handle
 * and disposal.
 */
namespace Mirilix.Windows.Tabs.Studio.Views
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Describes the shape of a dialog window.
    /// </summary>
    public interface IDialog : ISynchronizeInvoke, IWin32Window, IDisposable
    {
        #region Instance Properties

        String Text { get; set; }

        #endregion Instance Properties

        #region Instance Methods

        void Show(IWin32Window owner);

        DialogResult ShowDialog();

        DialogResult ShowDialog(IWin32Window owner);

        #endregion Instance Methods
    }
}
