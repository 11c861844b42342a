/*
 * Turns one history record into a list view row. Its columns are timestamp, display type, user
 * name, email and comment, and the record itself is kept in the row's Tag.
 */
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Extensions;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
	public static class ProjectItemHistoryRecordExtensions
	{
		public static ListViewItem ToListViewItem( this ProjectItemHistoryDTO pRecord )
		{
			// Timestamp is converted to local time, then formatted with the default ToString
			// format.
			var newItem = new ListViewItem( new string[]
			{
				pRecord.Timestamp.ToLocalTime().ToString(),
				pRecord.Type.ToDisplayString(),
				pRecord.UserName,
				pRecord.UserEmail,
				pRecord.Comment
			} );
			newItem.Tag = pRecord;

			return newItem;
		}
	}
}
