/*
 * Represents one row in a SharePoint browse list that can sort itself by the column chosen in the
 * shared static SortBy. CompareTo dispatches on SortBy to one comparer. On a tie it falls back to
 * the name comparison, and then to a per-instance index, so two distinct items never compare
 * equal. Folders come ahead of files in ascending order. Sub-items are read by position: 1 is the
 * modified date, 2 the type, 3 the size and 4 the version.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Framework.DMS.DMSDialogs
{
	internal class SharePointBrowseItem : ListViewItem, IComparable
	{
		public SharePointBrowseItem()
		{
			// Each instance takes the next value of the shared counter, giving CompareTo a
			// tie-break that follows creation order.
			this.index = SharePointBrowseItem.nextIndex++;
		}

		private int CompareName(SharePointBrowseItem pSort)
		{
			// By name, folders always precede files whatever their text; two folders or two files
			// compare by Text.
			if (this.IsFolder && !pSort.IsFolder)
			{
				return -1;
			}
			if (!this.IsFolder && pSort.IsFolder)
			{
				return 1;
			}
            return Text.CompareTo(pSort.Text);
		}

		private int CompareModDate(SharePointBrowseItem pSort)
		{
			int result;
			try
			{
				// Folders compare as DateTime.MinValue, so they come before any file. A date that
				// fails to parse throws, is caught and yields 0, which leaves the order to
				// CompareName.
				DateTime t = DateTime.MinValue;
				DateTime t2 = DateTime.MinValue;
				if (!this.IsFolder)
				{
					t = DateTime.Parse(this.SubItems[1].Text);
				}
				if (!pSort.IsFolder)
				{
					t2 = DateTime.Parse(pSort.SubItems[1].Text);
				}
				result = t.Ticks.CompareTo(t2.Ticks);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		private int CompareType(SharePointBrowseItem pSort)
		{
			int result;
			try
			{
				string strA = "";
				string strB = "";
				if (!this.IsFolder)
				{
					strA = this.SubItems[2].Text;
				}
				if (!pSort.IsFolder)
				{
					strB = pSort.SubItems[2].Text;
				}
				result = strA.CompareTo(strB);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		private int CompareSize(SharePointBrowseItem pSort)
		{
			int result;
			try
			{
				// Folders keep -1. For files, TryParse sets the value to 0 when the text, with
				// commas and " KB" removed, is not a number, so such files sort between folders
				// and real sizes; "4,096 KB" parses to 4096.
				int val = -1;
				int val2 = -1;
				if (!this.IsFolder)
				{
					int.TryParse(this.SubItems[3].Text.Replace(",", "").Replace(" KB", ""), out val);
				}
				if (!pSort.IsFolder)
				{
					int.TryParse(pSort.SubItems[3].Text.Replace(",", "").Replace(" KB", ""), out val2);
				}
				result = val.CompareTo(val2);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		private int CompareVersion(SharePointBrowseItem pSort)
		{
			int result;
			try
			{
				// Works like CompareSize but with decimals: folders stay at -1 and file versions
				// that fail to parse become 0.
				decimal val = new decimal(-1);
				decimal val2 = new decimal(-1);
				if (!this.IsFolder)
				{
					decimal.TryParse(this.SubItems[4].Text, out val);
				}
				if (!pSort.IsFolder)
				{
					decimal.TryParse(pSort.SubItems[4].Text, out val2);
				}
				result = val.CompareTo(val2);
			}
			catch (Exception)
			{
				result = 0;
			}
			return result;
		}

		public int CompareTo(object obj)
		{
			if (!(obj is SharePointBrowseItem))
			{
				// Comparing with anything that is not a SharePointBrowseItem, including null,
				// throws ArgumentException.
				throw new ArgumentException();
			}
			SharePointBrowseItem sharePointBrowseItem = obj as SharePointBrowseItem;
			int comparison = 0;
			// A SortBy value that no case handles leaves comparison at 0.
			switch (SharePointBrowseItem.SortBy)
			{
			case SharePointBrowseItem.SpSortByEnum.Name:
				comparison = this.CompareName(sharePointBrowseItem);
				if (comparison == 0)
				{
					return this.index.CompareTo(sharePointBrowseItem.index);
				}
				break;
			case SharePointBrowseItem.SpSortByEnum.ModDate:
				comparison = this.CompareModDate(sharePointBrowseItem);
				if (comparison == 0)
				{
					comparison = this.CompareName(sharePointBrowseItem);
					if (comparison == 0)
					{
						return this.index.CompareTo(sharePointBrowseItem.index);
					}
				}
				break;
			case SharePointBrowseItem.SpSortByEnum.Type:
				comparison = this.CompareType(sharePointBrowseItem);
				if (comparison == 0)
				{
					comparison = this.CompareName(sharePointBrowseItem);
					if (comparison == 0)
					{
						return this.index.CompareTo(sharePointBrowseItem.index);
					}
				}
				break;
			case SharePointBrowseItem.SpSortByEnum.Size:
				comparison = this.CompareSize(sharePointBrowseItem);
				if (comparison == 0)
				{
					comparison = this.CompareName(sharePointBrowseItem);
					if (comparison == 0)
					{
						return this.index.CompareTo(sharePointBrowseItem.index);
					}
				}
				break;
			case SharePointBrowseItem.SpSortByEnum.Version:
				comparison = this.CompareVersion(sharePointBrowseItem);
				if (comparison == 0)
				{
					comparison = this.CompareName(sharePointBrowseItem);
					if (comparison == 0)
					{
						return this.index.CompareTo(sharePointBrowseItem.index);
					}
				}
				break;
			}
			return comparison;
		}

		public bool IsFolder;

		/// <summary>
		/// Shared by all instances and read on every comparison, so it must be set before sorting.
		/// </summary>
		internal static SharePointBrowseItem.SpSortByEnum SortBy;

		private static int nextIndex;

		private int index;

		public enum SpSortByEnum
		{
			Name,
			ModDate,
			Type,
			Size,
			Version
		}
	}
}
