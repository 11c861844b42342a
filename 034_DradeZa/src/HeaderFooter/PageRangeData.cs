/*
 * Public fields pair a selected-pages string with range flags; BuildDefault returns "1" with
 * PageRangeFlags.All.
 */
using System;
using Mirilix.Types.Core.Enums;


namespace DradeZa.HeaderFooter
{
	public class PageRangeData
	{
		public String				SelectedPages;
		public PageRangeFlags		PageRangeInfo;

		public static PageRangeData BuildDefault()
		{
			PageRangeData temp	= new PageRangeData()
			{
				SelectedPages	= "1",
				PageRangeInfo	= PageRangeFlags.All
			};

			return temp;
		}
	}
}
