/*
 * Handles mouse-enter on a sub-item and returns nothing, unlike the down, hover and move handlers.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Views.Components.Abstractions
{
    public interface IATLSubItemMouseEnter
    {
        void MouseEnter(object sender, EventArgs e);
    }
}
