/*
 * Represents one version row in the version history dialog and keeps the DataRow it was built
 * from. CompareTo orders items by the date in sub-item 1, oldest first. It breaks ties by creation
 * index, and that includes dates that fail to parse.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	internal class SharePointVersionItem : ListViewItem, IComparable
	{
		public SharePointVersionItem()
		{
			this.index = SharePointVersionItem.nextIndex++;
		}

		public SharePointVersionItem(DataRow pLinkedData)
		{
			this.index = SharePointVersionItem.nextIndex++;
			this.linkedDataRow = pLinkedData;
		}

		public DataRow LinkedDataRow
		{
			get
			{
				return this.linkedDataRow;
			}
		}

		private int CompareVersion(SharePointVersionItem pSort)
		{
			int result;
			try
			{
				decimal val = new decimal(-1);
				decimal val2 = new decimal(-1);
				// TryParse overwrites the -1 with 0 when the text is not a number.
				decimal.TryParse(this.Text, out val);
				decimal.TryParse(pSort.Text, out val2);
				result = val.CompareTo(val2);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		private int CompareCreated(SharePointVersionItem pSort)
		{
			int result;
			try
			{
				// If either date fails to parse, the exception is caught and 0 is returned, so
				// CompareTo falls back to creation order.
				DateTime t = DateTime.Parse(this.SubItems[1].Text);
				DateTime t2 = DateTime.Parse(pSort.SubItems[1].Text);
				result = t.Ticks.CompareTo(t2.Ticks);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		public int CompareTo(object obj)
		{
			if (!(obj is SharePointVersionItem))
			{
				throw new ArgumentException();
			}
			SharePointVersionItem sharePointVersionItem = obj as SharePointVersionItem;
			int comparison = 0;
			comparison = this.CompareCreated(sharePointVersionItem);
			if (comparison == 0)
			{
				return this.index.CompareTo(sharePointVersionItem.index);
			}
			return comparison;
		}

		public bool IsLatestVersion = false;

		private static int nextIndex = 0;

		private int index;

		private DataRow linkedDataRow;
	}
}
