/*
 * Handles mouse-hover on a sub-item with event-style parameters and returns a bool to its caller.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Views.Components.Abstractions
{
    public interface IATLSubItemMouseHover
    {
        bool MouseHover(object sender, EventArgs e);
    }
}
