/*
 * Event signature that delivers a DateTime in place of an EventArgs object.
 */
using System;

namespace Mirilix.Utilities.GUI.MonthCalendarContextMenu
{
	public delegate void DateExactEventHandler(object sender, DateTime e);
}
