using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using Mirilix.Redline.Properties;
using DradeZa;

namespace Mirilix.Redline.Dialogs.PagesManagement.InsertFiles
{
	/// <summary>
	/// InsertFileItem is a listview item helper class that wraps an InsertFileData object
	/// </summary>
	internal class InsertFileItem : ListViewItem, IComparable
	{
		/// <summary>
		/// Sort keys offered to the list; each is used by CompareTo to choose the first field
		/// compared.
		/// </summary>
		internal enum SortByEnum { Name, Path, Date, StartPage, EndPage }

		/// <summary>
		/// Shared by every item, so changing it changes the order of all lists that sort these
		/// items until it is set again.
		/// </summary>
		internal static SortByEnum			SortBy							= SortByEnum.Name;

		/// <summary>
		/// Counter shared by all items; each new item takes the next value, so items created later
		/// get a higher index.
		/// </summary>
		static									int	sNextIndex					= 0;
		int										mIndex;
		Document								mDocument;
		int										mStartPage					= 0;
		int										mEndPage					= 0;
		List<int>								mSelectedPages;
		int										mActivePage					= 0;

		#region Constructors
		/// <summary>
		/// Build a new instance of a InsertFileItem
		/// </summary>
		/// <param name="pDoc">A PDF document.</param>
		internal InsertFileItem(Document pDoc)
		{
			// The creation index is the last tie-breaker in CompareTo, so two items with equal
			// keys still sort in a fixed order instead of comparing as equal.
			mIndex							= sNextIndex++;
			mDocument						= pDoc;
			mStartPage						= 0;
			// Page numbers are zero-based; a new item covers the whole document, for example pages
			// 0 to 9 of a 10-page file.
			mEndPage						= mDocument.DocCatalog.Pages.Count - 1;
			mSelectedPages					= Enumerable.Range(mStartPage, mEndPage - mStartPage + 1).ToList();

			Text							= Path.GetFileName(mDocument.FileName);

			// Adds columns 1 and 2 so UpdateSubitems can index SubItems[1] and SubItems[2];
			// removing these would make that indexing fail.
			SubItems.Add("");
			SubItems.Add("");

			UpdateSubitems();
		}
		#endregion
		#region Methods - Internal
		/// <summary>
		/// Constructs an InsertFileData object based on this InsertFileItem's state
		/// </summary>
		/// <returns>InsertFileData constructed from this object's state</returns>
		internal InsertFileData ToInsertFileData()
		{
			return new InsertFileData(mDocument, mSelectedPages);
		}
		/// <summary>
		/// Refreshes the three columns from the current state; call it after StartPage or EndPage
		/// change, since the setters do not update the text.
		/// </summary>
		internal void UpdateSubitems()
		{
			Text							= Path.GetFileName(mDocument.FileName);
			SubItems[1].Text				= Path.GetDirectoryName(mDocument.FileName);

			StringBuilder				vStringBuilder
											= new StringBuilder();
			int							vPageCount
											= mDocument.DocCatalog.Pages.Count;
			// The pages form one range when there are as many as the range from the first to the
			// last holds; otherwise they are listed as runs, for example "1-3, 5".
			bool							vOneRange
											= mSelectedPages.Count == mEndPage - mStartPage + 1;
			// The range counts as "all" only when it starts at page 0 and ends at the last page.
			bool							vAll
											= vOneRange && mStartPage == 0 && 
											(mEndPage == vPageCount - 1);
			if (vAll == true)
			{
				vStringBuilder.Append(Resources.frmInsertFiles_All);
				vStringBuilder.Append("(");
			}
			// Shown one-based: a 10-page file with the full range reads as the all text, then "(1
			// to 10 of 10)" using the localized words.
			if (vOneRange == true)
			{
				vStringBuilder.Append(mStartPage + 1);
				vStringBuilder.Append(' ');
				vStringBuilder.Append(Resources.frmInsertFiles_To);
				vStringBuilder.Append(' ');
				vStringBuilder.Append(mEndPage + 1);
			}
			else
			{
				vStringBuilder.Append(PageRangeHelper.ParsePageListToRanges(mSelectedPages));
			}
			vStringBuilder.Append(' ');
			vStringBuilder.Append(Resources.frmInsertFiles_Of);
			vStringBuilder.Append(' ');
			vStringBuilder.Append(vPageCount);
			if (vAll == true)
			{ 
				vStringBuilder.Append(')');
			} 
			SubItems[2].Text				= vStringBuilder.ToString();
		}
		#endregion
		#region Properties - Internal
		/// <summary>
		/// gets the file name of the document to be inserted 
		/// </summary>
		internal string FileName
		{
			get
			{
				return mDocument.FileName;
			}
		}
		/// <summary>
		/// gets the HBDocument source of file to be inserted 
		/// </summary>
		internal Document HBDocument
		{
			get
			{
				return mDocument;
			}
		}
		/// <summary>
		/// gets/sets the integer representing the first page of the document to be inserted
		/// </summary>
		internal int StartPage
		{
			get
			{
				return mStartPage;
			}
			set
			{
				mStartPage					= value;
			}
		}
		/// <summary>
		/// gets/sets the integer representing the last page of the document to be inserted
		/// </summary>
		internal int EndPage
		{
			get
			{
				return mEndPage;
			}
			set
			{
				mEndPage					= value;
			}
		}

		/// <summary>
		/// gets/sets the zero-based pages of the document to be inserted, in order; setting them
		/// sets the first and last page to the lowest and highest of them
		/// </summary>
		internal List<int> SelectedPages
		{
			get
			{
				return mSelectedPages;
			}
			set
			{
				mSelectedPages				= value;
				mStartPage					= value.Min();
				mEndPage					= value.Max();
			}
		}

		/// <summary>
		/// gets/sets the page shown when the pages of the document are chosen, in the form
		/// DialogInsertPagesSelect takes and gives it
		/// </summary>
		internal int ActivePage
		{
			get
			{
				return mActivePage;
			}
			set
			{
				mActivePage					= value;
			}
		}

		/// <summary>
		/// Reads the file system on each access, so it throws or returns a default when the file is
		/// missing or cannot be read.
		/// </summary>
		internal DateTime LastWriteTime
		{
			get
			{
				FileInfo				vFileInfo
											= new FileInfo(mDocument.FileName);
 
				return vFileInfo.LastWriteTime;  
			}
		}


		#endregion
		#region Methods - Private
		int CompareName(InsertFileItem pInsertFileItem)
		{
			string						vMyName
											= Path.GetFileName(mDocument.FileName);
			string						vOtherName
											= Path.GetFileName(pInsertFileItem.mDocument.FileName);
			return vMyName.CompareTo(vOtherName);
		}
		/// <summary>
		/// Compares the full file name, so the folder decides the order first and the file name
		/// only breaks ties.
		/// </summary>
		int ComparePath(InsertFileItem pInsertFileItem)
		{
			string						vMyDir
											= mDocument.FileName;
			string						vOtherDir
											= pInsertFileItem.mDocument.FileName;
			return vMyDir.CompareTo(vOtherDir);
		}
		/// <summary>
		/// Uses FullFileName, not FileName as the Path and Name comparisons do, and reads each
		/// file's timestamp again on every comparison.
		/// </summary>
		int CompareDate(InsertFileItem pInsertFileItem)
		{
			FileInfo					vMyFileInfo
											= new FileInfo(mDocument.FullFileName);
			FileInfo					vOtherFileInfo
											= new FileInfo(pInsertFileItem.mDocument.FullFileName); 
			return vMyFileInfo.LastWriteTime.Ticks.CompareTo(
											vOtherFileInfo.LastWriteTime.Ticks);
		}
		int CompareStartPage(InsertFileItem pInsertFileItem)
		{
			return mStartPage.CompareTo(pInsertFileItem.mStartPage);
		}
		int CompareEndPage(InsertFileItem pInsertFileItem)
		{
			return mEndPage.CompareTo(pInsertFileItem.mEndPage);
		} 

		#endregion
		#region IComparable Members

		/// <summary>
		/// Each key falls through to the next when equal and ends with the creation index, so a
		/// result of 0 comes only from comparing an item with itself.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is InsertFileItem)
			{
				InsertFileItem				vInsertFileItem
											= obj as InsertFileItem;
				int							vResult
											= 0;
				switch (SortBy)
				{
					case SortByEnum.Name:
					{
						vResult				= CompareName(vInsertFileItem);
						if (vResult == 0)
						{
							vResult			= CompareStartPage(vInsertFileItem);
							if (vResult == 0)
							{
								vResult		= CompareEndPage(vInsertFileItem);
								if (vResult == 0)
								{
									return	this.mIndex.CompareTo(vInsertFileItem.mIndex);  
								} 
							} 
						} 
						break;
					} 
					case SortByEnum.Path:
					{
						vResult				= ComparePath(vInsertFileItem);
						if (vResult == 0)
						{
							vResult			= CompareStartPage(vInsertFileItem);
							if (vResult == 0)
							{
								vResult		= CompareEndPage(vInsertFileItem);
								if (vResult == 0)
								{
									return	this.mIndex.CompareTo(vInsertFileItem.mIndex);  
								} 
							} 
						} 
						break;
					}
					case SortByEnum.Date:
					{
						vResult				= CompareDate(vInsertFileItem);
						if (vResult == 0)
						{
							vResult			= ComparePath(vInsertFileItem);
							if (vResult == 0)
							{
								vResult		= CompareStartPage(vInsertFileItem);
								if (vResult == 0)
								{
									vResult	= CompareEndPage(vInsertFileItem);
									if (vResult == 0)
									{
										return this.mIndex.CompareTo(vInsertFileItem.mIndex);  
									} 
								} 
							} 
						} 
						break;
					}
					case SortByEnum.StartPage:
					{
						vResult				= CompareStartPage(vInsertFileItem);
						if (vResult == 0)
						{
							vResult			= CompareEndPage(vInsertFileItem);
							if (vResult == 0)
							{
								vResult		= CompareName(vInsertFileItem);
								if (vResult == 0)
								{
									return this.mIndex.CompareTo(vInsertFileItem.mIndex);  
								} 
							} 
						} 
						break;
					}
					case SortByEnum.EndPage:
					{
						vResult				= CompareEndPage(vInsertFileItem);
						if (vResult == 0)
						{
							vResult			= CompareStartPage(vInsertFileItem);
							if (vResult == 0)
							{
								vResult		= CompareName(vInsertFileItem);
								if (vResult == 0)
								{
									return this.mIndex.CompareTo(vInsertFileItem.mIndex);  
								} 
							} 
						} 
						break;
					}
				} 
				return vResult;
			}
			else
			{
				// Comparing with anything other than an InsertFileItem, including null, throws.
				throw new ArgumentException();
			} 
		} 
		#endregion
	}
}
