/*
 * Backs a page range picker for one compared file, with range options, current page, page count
 * and custom-entry labels; SetCurrentPageByIndex sets the page from an index.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Mirilix.Revu.Model.Core.Interfaces
{
	public interface ICompareDocsPageRangeViewModel : INotifyPropertyChanged
	{
		string FileName { get; set; }
		IEnumerable<string> PageRangeOptions { get; set; }

		int CurrentPage { get; set; }
		int PageCount { get; }

		string PageRangeSelected { get; set; }
		string PageRangeLabel { get; set; }

		bool CustomHidden { get; set; }
		string CustomLabel { get; set; }
		string CustomPlaceholder { get; }

		void SetCurrentPageByIndex(int pPageIndex);
	}
}
