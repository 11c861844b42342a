/*
 * Shows one document as a list view row with three columns: the file name, its directory and its
 * size in whole kilobytes, read from the local file. CompareTo orders rows by the static sortBy
 * mode, which all items share, so it must be set before a sort runs. Date and size ties fall back
 * to the full path, and every mode then falls back to creation order.
 */
using System;
using System.Text;
using System.Windows.Forms;

using IO = System.IO;
using PDF = DradeZa;

namespace Mirilix.Windows.Dialogs
{
	public class BatchDocumentItem : ListViewItem, IComparable
	{
		/// <summary>
		/// Shared by every item and starts as Name, the enum's first member; changing it changes
		/// how all items compare.
		/// </summary>
		internal static SortByEnum	sortBy;

		static int			seq				= 0;
		/// <summary>
		/// Each new item takes the next value, so two distinct items never compare as equal once
		/// the chosen key ties.
		/// </summary>
		int					m_seq			= ++seq;
		PDF.Document		m_doc			= null;

		long				m_fileSize		= 0;

		public				BatchDocumentItem(PDF.Document pDoc)
		{
			m_doc		= pDoc;
			Text						= IO.Path.GetFileName(m_doc.FileName);
			SubItems.Add(IO.Path.GetDirectoryName(m_doc.FileName));
			// The size comes from LocalFileName while the shown columns use FileName; without a
			// local file the size is 0.
			if(IO.File.Exists(m_doc.LocalFileName))
			{
				IO.FileInfo		fileInfo	= new System.IO.FileInfo(m_doc.LocalFileName);

				m_fileSize	= fileInfo.Length;
			}
			else
			{
				m_fileSize	= 0;
			}
			SubItems.Add(GenerateFileSize(m_fileSize));
		}

		string			GenerateFileSize(long pSize)
		{
			StringBuilder	sizeText	= new StringBuilder();

			// Anything under 1024 bytes, including 0, is raised so it shows as "1 KB"; larger
			// sizes are truncated, so 1536 bytes also shows "1 KB".
			if(pSize<1024)
			{
				pSize	= 1024;
			}

			// N0 groups digits per the current culture, so 2,097,152 bytes gives "2,048 KB".
			sizeText.AppendFormat("{0:N0} KB", pSize / 1024);

			return sizeText.ToString();
		}

		public PDF.Document Document
		{
			get { return m_doc; }
		}

		public string FileName
		{
			get { return m_doc.FileName; }
		}

		public long Size
		{
			get { return m_fileSize; }
		}

		#region sorting
		int	SortByName(BatchDocumentItem pOther)
		{
			string		thisName	= IO.Path.GetFileName(m_doc.FileName);
			string		otherName	= IO.Path.GetFileName(pOther.m_doc.FileName);

			return thisName.CompareTo(otherName);
		}

		int	SortByFullPath(BatchDocumentItem pOther)
		{
			string		thisName	= m_doc.FileName;
			string		otherName	= pOther.m_doc.FileName;

			return thisName.CompareTo(otherName);
		}

		int	SortByDate(BatchDocumentItem pOther)
		{
			// Each comparison builds a FileInfo for both items and reads their last write times
			// from disk.
			IO.FileInfo		thisFileInfo	= new IO.FileInfo(m_doc.FileName);
			IO.FileInfo		otherFileInfo	= new IO.FileInfo(pOther.m_doc.FileName);

			Int64			thisTick		= thisFileInfo.LastWriteTime.Ticks;
			Int64			otherTick		= otherFileInfo.LastWriteTime.Ticks;
			return thisTick.CompareTo(otherTick);
		}

		int	SortBySize(BatchDocumentItem pOther)
		{
			// Negating reverses the order: 2000 bytes against 500 gives -1, so the larger file
			// sorts first.
			return Size.CompareTo(pOther.Size) * -1;			// large files first!!
		}

		///////////////////////////////////////////////////////////////////////////////////////////

		public int CompareTo(object obj)
		{
			if (obj is BatchDocumentItem)
			{
				BatchDocumentItem other = obj as BatchDocumentItem;
				int iResult = 0;

				switch(sortBy)
				{
				case SortByEnum.Name:
				{
					iResult	= SortByName(other);

					if(iResult==0)
					{
						return m_seq.CompareTo(other.m_seq);
					}
					return iResult;
				}
				case SortByEnum.Path:
				{
					iResult	= SortByFullPath(other);

					if(iResult==0)
					{
						return m_seq.CompareTo(other.m_seq);
					}
					return iResult;
				}
				case SortByEnum.Date:
				{
					iResult	= SortByDate(other);

					if(iResult==0)
					{
						iResult	= SortByFullPath(other);
						if (iResult == 0)
						{
							return m_seq.CompareTo(other.m_seq);
						}
					}
					return iResult;
				}
				case SortByEnum.Size:
				{
					iResult = SortBySize(other);

					if(iResult==0)
					{
						iResult	= SortByFullPath(other);
						if (iResult == 0)
						{
							return m_seq.CompareTo(other.m_seq);
						}
					}
					return iResult;
				}
				default:
					return 0;
				}
			}
			// A null or non-item argument fails the is test and throws.
			throw new ArgumentException();
		}
		#endregion sorting

		public enum SortByEnum
		{
			Name,
			Path,
			Date,
			Size
		};
	}
}
