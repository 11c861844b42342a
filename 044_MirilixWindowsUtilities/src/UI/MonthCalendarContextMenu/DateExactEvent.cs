namespace Mirilix.Windows.Utilities.UI.MonthCalendarContextMenu
{
	/// <summary>
	/// Summary description for DateExactEvent.
	/// </summary>
	public delegate void DateExactEventHandler( object sender, System.DateTime e );
}
