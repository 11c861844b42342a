/*
 * Adds ShowDialog overloads taking a delay, with or without an owner window.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.Views.Abstractions
{
    public interface IExtendedShowDialog
    {
        DialogResult ShowDialog(IWin32Window owner, TimeSpan delay);
        DialogResult ShowDialog(TimeSpan delay);
    }
}
