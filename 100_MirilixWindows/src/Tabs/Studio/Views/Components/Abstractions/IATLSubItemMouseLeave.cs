/*
 * Handles mouse-leave on a sub-item; like the enter handler it returns nothing.
 */
using System;
namespace Mirilix.Windows.Tabs.Studio.Views.Components.Abstractions
{
    public interface IATLSubItemMouseLeave
    {
        void MouseLeave(object sender, EventArgs e);
    }
}
