using System;

namespace Mirilix.Core.Utilities.UI.MonthCalendarContextMenu
{
    /// <summary>
    /// Represents the method that handles a <see cref="MonthCalendarWithContextMenu.DateExact"/> event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="DateTime"/> that contains the date of the day that was clicked.</param>
    public delegate void DateExactEventHandler(object sender, DateTime e);
}
