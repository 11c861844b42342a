using System;
using System.IO;
using System.Windows.Forms;

using Mirilix.Redline.Support;
using Mirilix.Redline.Support.Annotations;
using DradeZa;

namespace Mirilix.Redline.Dialogs
{
	/// <summary>
	/// List row for one batch document, sorted by the shared m_eSortBy. Ties always fall back to
	/// creation order, so two distinct items never compare equal.
	/// </summary>
	internal class BatchDocumentItem : ListViewItem, IComparable
	{
		#region Constructors, Destructors
		public BatchDocumentItem(Document pDoc)
		{
			// Each instance takes the next number from a static counter. Because m_iUniqueID is
			// never equal for two items, it serves as the final tie-breaker.
			ms_iInstances = ms_iInstances + 1;
			m_iUniqueID = ms_iInstances;
			
			m_oDocument = pDoc;
			Text = Path.GetFileName(m_oDocument.FileName);
			SubItems.Add(Path.GetDirectoryName(m_oDocument.FileName));
			
			// A missing file gets size 0; FormatFileLength still shows it as 1 KB.
			if(File.Exists(m_oDocument.FullFileName))
			{
				FileInfo lInfo = new FileInfo(m_oDocument.FullFileName);
				m_iSize = lInfo.Length;
			}
			else
			{
				m_iSize = 0;
			}
			
			SubItems.Add(FormatFileLength(m_iSize));
		}
		#endregion
		
		#region Public Methods
		private string FormatFileLength(long pFileSize)
		{
			System.Text.StringBuilder lSizeText = new System.Text.StringBuilder();
			
			// anything below 1 KB will be displayed as 1 KB. We don't want to display 0 KB.
			if(pFileSize < 1024)
			{
				pFileSize = 1024;
			}
			
			// Integer division rounds down: 1536 bytes shows as "1 KB" and 2047 bytes also shows
			// as "1 KB".
			lSizeText.AppendFormat("{0:N0} KB", pFileSize / 1024);
			return lSizeText.ToString();
		}
		#endregion
		
		#region Public Properties
		public Document Document
		{
			get { return m_oDocument;}
		}
		
		public string FileName
		{
			get { return m_oDocument.FileName; }
		}
		
		public long Size
		{
			get { return m_iSize; }
		}
		#endregion
		
		#region IComparable Members

		private int CompareName(BatchDocumentItem pOther)
		{
			string lName1 = Path.GetFileName(m_oDocument.FileName);
			string lName2 = Path.GetFileName(pOther.m_oDocument.FileName);
			
			return lName1.CompareTo(lName2);
		}
		
		private int ComparePath(BatchDocumentItem pOther)
		{
			string lFullPath1 = m_oDocument.FileName;
			string lFullPath2 = pOther.m_oDocument.FileName;
			
			return lFullPath1.CompareTo(lFullPath2);
		}
		
		private int CompareDate(BatchDocumentItem pOther)
		{
			// Dates are read from disk on each comparison, so they can change between compares
			// while a sort is running.
			FileInfo lFileInfo1 = new FileInfo(m_oDocument.FileName);
			FileInfo lFileInfo2 = new FileInfo(pOther.m_oDocument.FileName);
			
			return lFileInfo1.LastWriteTime.Ticks.CompareTo(lFileInfo2.LastWriteTime.Ticks);
		}
		
		private int CompareSize(BatchDocumentItem pOther)
		{
			// Sizes sort in descending order, with the largest file first.
			return Size.CompareTo(pOther.Size) * -1; // reverse the orders for the Size field to make Large files appear at the top when sorting
		}
		
		/// <summary>
		/// Throws ArgumentException for anything other than a BatchDocumentItem, including null.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(obj is BatchDocumentItem)
			{
				BatchDocumentItem lOther = obj as BatchDocumentItem;
				int lReturn = 0;
				
				switch(m_eSortBy)
				{
					case SortByEnum.Name:
						lReturn = CompareName(lOther);
						if(lReturn == 0) // if names are the same, return by the order of item creation
							return m_iUniqueID.CompareTo(lOther.m_iUniqueID);
						else
							return lReturn;
					
					case SortByEnum.Path:
						lReturn = ComparePath(lOther);
						if(lReturn == 0) // if paths are the same, return by the order of item creation
							return m_iUniqueID.CompareTo(lOther.m_iUniqueID);
						else
							return lReturn;
						
					case SortByEnum.Date:
						lReturn = CompareDate(lOther);
						// Date and Size ties fall back to Path and then to creation order, while
						// Name and Path ties go straight to creation order.
						if(lReturn == 0) // if dates are the same, then try again use Path instead
						{
							lReturn = ComparePath(lOther);
							if(lReturn == 0) // and if path are also the same, finally return by the order of item creation
								return m_iUniqueID.CompareTo(lOther.m_iUniqueID);
						}
						return lReturn;
					
					case SortByEnum.Size:
						lReturn = CompareSize(lOther);
						if(lReturn == 0) // if sizes are the same, then try again use Path instead
						{
							lReturn = ComparePath(lOther);
							if(lReturn == 0) // and if paths are also the same, finally return by the order of item creation
								return m_iUniqueID.CompareTo(lOther.m_iUniqueID);
						}
						
						return lReturn;
				}
				return 0;
			}
			
			throw new ArgumentException();
		}
		#endregion
		
		#region Members
		private static int ms_iInstances = 0;
		/// <summary>
		/// This is static, so changing it re-keys the sort for every list of these items at once.
		/// </summary>
		internal static SortByEnum m_eSortBy = SortByEnum.Name;

		private int m_iUniqueID;
		private Document m_oDocument;
		private long m_iSize;
		#endregion
		
		#region SortByEnum

		public enum SortByEnum
		{
			Name,
			Path,
			Date,
			Size
		};
		#endregion
	}
}
